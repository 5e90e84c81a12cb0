/*
 * Relays the end of the image animator's open and close animations to the matching gunInfo
 * handlers on obj, and does nothing when obj is unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class imagescript : MonoBehaviour {
    public GameObject obj;

    public void bigAnimationEnd()
    {
        if (obj != null)
        {
            gunInfo pi = obj.GetComponent<gunInfo>();
            pi.bigAnimationEnd();
        }
    }

    public void smallAnimationEnd()
    {
        if (obj != null)
        {
            gunInfo pi = obj.GetComponent<gunInfo>();
            pi.smallAnimationEnd();
        }
    }
}
