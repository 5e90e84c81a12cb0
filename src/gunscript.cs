/*
 * Handles input on the gun sprite and relays its animation-end callbacks to the gunInfo on obj. A
 * mouse release inside the sprite's BoxCollider2D calls GunClick. Escape opens the exit dialog
 * when the gun screen is active, or returns from the task view when it is not.
 */
using UnityEngine;

public class gunscript : MonoBehaviour
{
    public GameObject obj;
    public void smallAnimationend()
    {
        if (obj != null)
        {
            gunInfo pi = obj.GetComponent<gunInfo>();
            pi.animationenEnd();
        }
    }
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {//枪支点击监听
            // The release point is converted to world space with the main camera so it can be
            // tested against the 2D collider.
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            BoxCollider2D col = GetComponent<BoxCollider2D>();
            if (obj != null && this.gameObject.activeSelf && col.OverlapPoint(mousePos))
            { //点击到枪的区域
                Debug.Log("枪支被点击被点击");
                gunInfo pi = obj.GetComponent<gunInfo>();
                pi.GunClick();
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {//监听back键
            Debug.Log("返回键被点击");
            if (obj!=null)
            {
                gunInfo pi = obj.GetComponent<gunInfo>();
                if(obj.activeSelf)
                pi.backButtonClick();
                else
                pi.resumeButtonClick();
            }
            else
            {
                // When obj is not set, Escape quits the app.
                Application.Quit();
            }
        }
    }

    public void readyToFireEnd()
    {//准备开枪之前
        if (obj != null)
        {
            gunInfo pi = obj.GetComponent<gunInfo>();
            pi.readyToFire();
        }
    }
    public void readyTonextFire()
    { //字面意思
        if (obj != null)
        {
            gunInfo pi = obj.GetComponent<gunInfo>();
            pi.readyTonextFire();
        }
    }
    
}
