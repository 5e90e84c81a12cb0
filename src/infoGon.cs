/*
 * Passes the end of the info panel animation to gunInfo.showGun on obj.
 */
using UnityEngine;
using UnityEngine.UI;

public class infoGon : MonoBehaviour
{
    public GameObject obj;
    void AnimationEnd()
    {
        if (obj != null)
        {
            gunInfo pi = obj.GetComponent<gunInfo>();
            pi.showGun();
        }
    }
}
