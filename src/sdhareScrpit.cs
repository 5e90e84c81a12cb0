/*
 * Wraps ShareSDK sharing to Facebook and Appodeal interstitial ads. Ad callbacks only set
 * closeAppodealTrigger, and Update acts on it in a later frame: on the loading screen it calls
 * sence1.goTomain, otherwise it enters firing mode unless isBack shows the ad came from
 * resumeButtonClick. Interstitials are requested by hand, once at start and again after each close
 * or failed load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class sdhareScrpit : MonoBehaviour,IInterstitialAdListener,IPermissionGrantedListener
{
    private const int INTERSTITIAL = 1;
    private const int SHARE_TYPE_LINK = 4;
    private const int SHARE_TYPE_IMAGE = 2;
    private ShareSDK ssdk;
    public string appKey;
    public GameObject slider;
    /// <summary>
    /// Set when an ad closes or none is loaded; Update reads and clears it.
    /// </summary>
    bool closeAppodealTrigger = false;
    public GameObject mainCanvas;
    /// <summary>
    /// Set by gunInfo before showInInterstitial: false after a gun click, true after returning from
    /// the task view.
    /// </summary>
    public bool isBack;
    public GameObject targetCanmera;
    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
        ssdk = GetComponent<ShareSDK>();
        ssdk.shareHandler = ShareResultHandler;
        ssdk.authHandler = AuthResultHandler;
        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize(appKey, INTERSTITIAL);
        Appodeal.setLogging(true);
        Appodeal.setInterstitialCallbacks(this);
        // Automatic caching is off, so each interstitial has to be requested with cache, here and
        // in the callbacks below.
        Appodeal.setAutoCache(INTERSTITIAL, false);
        Appodeal.cache(INTERSTITIAL);
    }

    // Update is called once per frame
    void Update()
    {
        if (closeAppodealTrigger)
        {
            closeAppodealTrigger = false;
            // slider stops comparing as non-null once sence1.goTomain has destroyed its object, so
            // later ads take the gunInfo path.
            if (slider != null)
            {
                sence1 slide = slider.GetComponent<sence1>();
                slide.goTomain();
            }
            else
            {
                if (!isBack)
                {
                    gunInfo info = mainCanvas.GetComponent<gunInfo>();
                    info.readyToFire123();
                }
                else
                {
                    isBack = false;
                }
            }
        }
    }
    void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("share result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("authorize success !");
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }


    public void shareButtonClick()
    {
        // Shares evaluateURL as a link through the ShareSDK editor for Facebook; the outcome
        // arrives in ShareResultHandler.
        ShareContent content = new ShareContent();
        gunInfo info = mainCanvas.GetComponent<gunInfo>();
        content.SetText("I am playing gun simulator, this is a funny app. app link:" + info.evaluateURL);
        content.SetTitle("Gun Simulator");
        content.SetAddress(info.evaluateURL);
        content.SetShareType(SHARE_TYPE_LINK);
        ssdk.ShowShareContentEditor(PlatformType.Facebook, content);
    }

    public void ScoreShareClick()
    {
        // shareScore reads the screenshot from the persistent data path after a 0.5 s wait, giving
        // the capture time to be written.
        Application.CaptureScreenshot("screen.png");
        StartCoroutine(shareScore(0.5f));
    }
    private IEnumerator shareScore(float a)
    {
        yield return new WaitForSeconds(a);
        string imgpath = Application.persistentDataPath;
        imgpath += "/screen.png";
        ShareContent content = new ShareContent();
        content.SetImagePath(imgpath);
        content.SetTitle("Gun Simulator");
        gunInfo info = mainCanvas.GetComponent<gunInfo>();
        content.SetText("I am playing gun simulator, this is a funny app. app link:" + info.evaluateURL);
        content.SetShareType(SHARE_TYPE_IMAGE);
        ssdk.ShowShareContentEditor(PlatformType.Facebook, content);
    }
    public void showInInterstitial()
    {
        // When no ad is ready, another is requested and the trigger is set at once, so the
        // follow-up in Update still runs.
        if (Appodeal.isLoaded(INTERSTITIAL))
        {
            Appodeal.show(INTERSTITIAL);
        }
        else
        {
            Appodeal.cache(INTERSTITIAL);
            closeAppodealTrigger = true;
        }
    }
    public void onInterstitialLoaded()
    {
        Debug.LogError("InterstitialLoaded登陆成功");
    }
    public void onInterstitialFailedToLoad()
    {
        Debug.LogError("InterstitialLoaded登陆失败");
        // Requests again after a failed load, since automatic caching is off.
        Appodeal.cache(INTERSTITIAL);
    }
    public void onInterstitialShown()
    {//弹出
    }
    public void onInterstitialClosed()
    {
        // Requests the next ad and lets Update run the follow-up.
        closeAppodealTrigger = true;
        Appodeal.cache(INTERSTITIAL);
    }
    public void onInterstitialClicked()
    {
        Debug.Log("onInterstitial被点击");
    }

    public void writeExternalStorageResponse(int result)
    {
        Debug.Log("writeExternalStorageResponse读写权限返回");
    }

    public void accessCoarseLocationResponse(int result)
    {
        Debug.Log("writeExternalStorageResponse位置权限返回");
    }
}
