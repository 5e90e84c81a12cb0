/*
 * Shows a simulated loading bar until loadTime seconds after startup, then an interstitial;
 * sdhareScrpit calls goTomain when the ad closes, which removes this screen and shows the gun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class sence1 : MonoBehaviour
{
    public Text text;
    private int ticks = 0;
    public int loadTime;
    public Image backGroud;
    public GameObject gun;
    bool load = false;
    public GameObject plane;
    private void Start()
    {
        if (gun.activeSelf)
        {
            gun.SetActive(false);
        }
    }
    void FixedUpdate()
    {
        Slider slider = GetComponent<Slider>();
        // Random.Range(1, 20) returns 1 to 19, so the bar updates on irregular ticks; with
        // loadTime 5, at 2 s it shows 40%.
        if (Time.realtimeSinceStartup < loadTime && ticks % Random.Range(1, 20) == 0)
        {//计时事件只在加载时间内
            int percent = (int)(Time.realtimeSinceStartup / loadTime * 100);
            slider.value = percent;
            text.text = percent + "%";
        }
        else if (!load && Time.realtimeSinceStartup >= loadTime)
        {
            // load makes the 100% step and the ad request run only once.
            load = true;
            slider.value = 100;
            text.text = "100%";
            StartCoroutine(waitAndShowAd(0.15f));//广告延迟操作
        }
        ticks++;
    }
    IEnumerator waitAndShowAd(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        sdhareScrpit sd =  plane.GetComponent<sdhareScrpit>();
        sd.showInInterstitial();
    }
    public void goTomain()
    {
        Destroy(this.gameObject);
        Destroy(backGroud.gameObject);
        gun.SetActive(true);
    }

}
