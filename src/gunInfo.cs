/*
 * Drives the gun viewer screen: gun data comes from a JSON resource as a list of types, each a
 * list of guns, and DecodingJson shows the gun picked by currentTypeIndex and currentGunIndex.
 * Selection handlers only change those indices and start a swap animation; the new data reaches
 * the screen when animationenEnd runs. A click on the gun enters or leaves firing mode, whose
 * setup and teardown finish in animation-end callbacks relayed by imagescript and gunscript, and a
 * visible resetButton is the flag for that mode throughout. Shots walk currentBulletIndex down a
 * row of bullet icons, and gotoTask hands the gun's values to touchScript on the second camera.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using AppodealAds.Unity.Api;
public class gunInfo : MonoBehaviour
{
    public Button gunName;
    public Button leftButton;
    public Button rightButton;
    public Button resetButton;
    public Button fireButton;
    public Button[] typeButton;
    public Image image;
    public GameObject panel;
    public GameObject Bullets;
    private int currentGunIndex = 0;
    private int currentCapacity;
    /// <summary>
    /// Child index in Bullets of the next live bullet to fire; -1 means the magazine is empty.
    /// </summary>
    private int currentBulletIndex;
    /// <summary>
    /// Fraction of the sprite's height, measured down from its top, that readyToFire uses to place
    /// the muzzle flash.
    /// </summary>
    private float currentHight;
    private float recoil;
    private string currentType;
    public AudioClip click;
    private JSONObject jsonObject;
    private int currentTypeIndex = 0;
    /// <summary>
    /// Cleared by each shot and set again only by readyTonextFire; it starts false, so no shot
    /// fires before that callback first runs.
    /// </summary>
    private bool canfire;
    public GameObject camera1;
    public GameObject camera2;
    public GameObject canvas2;
    private AudioClip gunSound;
    public AudioClip emptyShoot;
    public AudioClip reloadSound;
    public GameObject currentSprite;
    public GameObject emptyBullet;
    public GameObject normalBullet;
    public GameObject shortgunNormalBullet;
    public GameObject shortgunEmptyBullet;
    public GameObject fire;
    public Image bulletImage;
    public Sprite normalBulletImage;
    public Sprite shotBulletImage;
    public Text gunNameText;
    public GameObject gun_Info;
    public string RateusURL;
    /// <summary>
    /// Counts accepted gun and type selections; GunClick compares it with popAd to decide when to
    /// show an interstitial.
    /// </summary>
    private int selectTimes = 0;
    /// <summary>
    /// With the default 0, the test selectTimes &gt;= popAd in GunClick always passes.
    /// </summary>
    public int popAd = 0;
    public string evaluateURL;
    public GameObject dialoge;
    public GameObject plane;
    /// <summary>
    /// Set when the task button is pressed in firing mode, so smallAnimationEnd performs the switch
    /// once the gun view has closed.
    /// </summary>
    private bool goToTask = false;
    public Text infoText;

    void Awake()
    {
        TextAsset txtAsset = Resources.Load("Json/gunJson") as TextAsset;
        // Without the JSON resource the method stops here, so none of the panels below are hidden
        // and jsonObject stays null.
        if (!txtAsset)
        {
            Debug.Log("没有读到文件");
            return;
        }
        jsonObject = new JSONObject(txtAsset.text);
        resetButton.gameObject.SetActive(false);
        fireButton.gameObject.SetActive(false);
        Bullets.SetActive(false);
        fire.SetActive(false);
        dialoge.SetActive(false);
        // Shows type 0, gun 0, the initial index values.
        DecodingJson(jsonObject);
        camera2.SetActive(false);
        canvas2.SetActive(false);
    }
    /// <summary>
    /// Time of the last accepted input, shared by the selection, gun and info handlers: a press
    /// within 0.8 s of it is dropped. For example, after a press accepted at 5.0 s, one at 5.5 s is
    /// ignored and one at 5.9 s is taken.
    /// </summary>
    private float lastIsDownTime = 0.0f;

    /// <summary>
    /// Reads the gun at [currentTypeIndex][currentGunIndex]. capacity, Hight and Recoil are stored
    /// as strings and parsed with a dot for decimals, so a bad value throws here. Name doubles as
    /// the Audio/ and GunImage/ resource path, and a missing resource gives a null clip or sprite.
    /// </summary>
    void DecodingJson(JSONObject obj)
    {
        // The button whose position equals currentTypeIndex turns blue and the rest white, so the
        // order of typeButton has to match the order of types in the JSON.
        for (int i = 0; i < typeButton.Length; i++)
        {
            Text target = typeButton[i].GetComponentInChildren<Text>();
            if (i == currentTypeIndex)
            {
                target.color = Color.blue;
            }
            else
            {
                target.color = Color.white;
            }
        }
        JSONObject typeObj = obj.list[currentTypeIndex];
        JSONObject gunObj = typeObj.list[currentGunIndex];
        currentType = gunObj.GetField("Type").str;
        currentCapacity = int.Parse(gunObj.GetField("capacity").str);
        currentHight = float.Parse(gunObj.GetField("Hight").str, CultureInfo.InvariantCulture);
        recoil = float.Parse(gunObj.GetField("Recoil").str, CultureInfo.InvariantCulture);
        string name = gunObj.GetField("Name").str;
        string infotext = "Type:<color=red>" + currentType + "</color>        Place of origin:<color=red>"
            + gunObj.GetField("Place of origin").str + " </color>        Capacity:<color=red> " + currentCapacity + " </color>         Cartridge:<color=red> "
            + gunObj.GetField("Cartridge").str +
            " </color>         Muzzle velocity:<color=red> " + gunObj.GetField("Muzzle velocity").str + " </color>      Weight: <color=red> " + gunObj.GetField("Weight").str + " </color>         Others:<color=red> " +
            gunObj.GetField("Others").str + " </color> ";
        infoText.text = infotext;
        ((Text)gunName.GetComponentInChildren(typeof(Text))).text = name;
        gunNameText.text = name;
        gunSound = (AudioClip)Resources.Load("Audio/" + name, typeof(AudioClip));
        SpriteRenderer sr = currentSprite.GetComponent<SpriteRenderer>();
        sr.sprite = Resources.Load<Sprite>("GunImage/" + name);
    }
    public void buttonClicked()
    {
        AudioSource audioSource = currentSprite.GetComponent<AudioSource>();
        audioSource.PlayOneShot(click, 1.0f);
    }
    public void backButtonClick()
    {
        buttonClicked();
        currentSprite.SetActive(false);
        dialoge.SetActive(true);
    }
    public void backToGameClick()
    {
        buttonClicked();
        dialoge.SetActive(false);
        currentSprite.SetActive(true);
        if (resetButton.gameObject.activeSelf)
        {
            Animator anim = currentSprite.GetComponent<Animator>();
            anim.SetBool("ready_fire", true);
        }
    }
    public void exitGameClick()
    {
        buttonClicked();
        Application.Quit();
    }
    public void RateusButtonClick()
    {
        buttonClicked();
        Application.OpenURL(RateusURL);
    }
    public void evaluateButtonClick()
    {
        buttonClicked();
        Application.OpenURL(evaluateURL);
    }
    public void PistolButtonClick()
    {
        // Acts only when the type actually changes; the gun index restarts at 0 and state 1 starts
        // the swap animation, while the new data is loaded later in animationenEnd.
        if (currentTypeIndex != 0 && (Time.time - lastIsDownTime > 0.8))
        {
            buttonClicked();
            currentTypeIndex = 0;
            currentGunIndex = 0;
            Animator anim = currentSprite.GetComponent<Animator>();
            anim.SetInteger("state", 1);
            lastIsDownTime = Time.time;
            selectTimes++;
        }
    }
    public void ShotgunButtonClick()
    {
        // Same pattern as PistolButtonClick, for type 1.
        if (currentTypeIndex != 1 && (Time.time - lastIsDownTime > 0.8))
        {
            buttonClicked();
            currentTypeIndex = 1;
            currentGunIndex = 0;
            Animator anim = currentSprite.GetComponent<Animator>();
            anim.SetInteger("state", 1);
            lastIsDownTime = Time.time;
            selectTimes++;
        }
    }
    public void MachinegunButtonClick()
    {
        // Same pattern as PistolButtonClick, for type 2.
        if (currentTypeIndex != 2 && (Time.time - lastIsDownTime > 0.8))
        {
            buttonClicked();
            currentTypeIndex = 2;
            currentGunIndex = 0;
            Animator anim = currentSprite.GetComponent<Animator>();
            anim.SetInteger("state", 1);
            lastIsDownTime = Time.time;
            selectTimes++;
        }
    }
    public void RifleButtonClick()
    {
        // Same pattern as PistolButtonClick, for type 3.
        if (currentTypeIndex != 3 && (Time.time - lastIsDownTime > 0.8))
        {
            buttonClicked();
            currentTypeIndex = 3;
            currentGunIndex = 0;
            Animator anim = currentSprite.GetComponent<Animator>();
            anim.SetInteger("state", 1);
            lastIsDownTime = Time.time;
            selectTimes++;
        }
    }
    public void GunClick()
    {//枪点击触发这里
        if (Time.time - lastIsDownTime > 0.8)
        {
            buttonClicked();
            Animator imageAnim = image.GetComponent<Animator>();
            // resetButton is visible only after bigAnimationEnd, so here the click leaves firing
            // mode: the icons are removed, the firing buttons are hidden and both animators are
            // sent back.
            if (resetButton.gameObject.activeSelf == true)
            {//表示换弹被点击过，并且已经触发
                int childrenNumber = Bullets.transform.childCount;
                // Destroy takes effect at the end of the frame, so childCount stays valid for the
                // whole loop.
                for (int i = childrenNumber - 1; i >= 0; i--)
                {
                    Destroy(Bullets.transform.GetChild(i).gameObject);
                }
                Bullets.SetActive(false);
                resetButton.gameObject.SetActive(false);
                fireButton.gameObject.SetActive(false);
                imageAnim.SetInteger("state", 0);
                Animator anim = currentSprite.GetComponent<Animator>();
                anim.SetBool("ready_fire", false);
            }
            else
            {
                // Once selectTimes reaches popAd the count restarts and an interstitial is shown
                // with isBack false, so sdhareScrpit calls readyToFire123 when the ad closes or is
                // not loaded. For example, with popAd 3 the click after three selections shows the
                // ad.
                if (selectTimes >= popAd)
                {
                    selectTimes = 0;
                    sdhareScrpit sd = plane.GetComponent<sdhareScrpit>();
                    sd.isBack = false;
                    sd.showInInterstitial();
                }
                else
                {
                    readyToFire123();
                }
            }
            lastIsDownTime = Time.time;
        }
        
    }
    public void  readyToFire123()
    {
        // Hides gun switching while firing and sets the image animator to state 1;
        // bigAnimationEnd, reached through imagescript, then fills the magazine.
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
        panel.SetActive(false);
        Animator imageAnim = image.GetComponent<Animator>();
        imageAnim.SetInteger("state", 1);
    }
    private void gotoTask()
    {
        // Passes capacity, sound and recoil to touchScript on camera2, then swaps to camera2 and
        // canvas2 and deactivates this object; resumeButtonClick reverses the swap.
        if (currentType == "Shotgun")
        {
            bulletImage.sprite = shotBulletImage;
        }
        else
        {
            bulletImage.sprite = normalBulletImage;
        }
        touchScript ts = camera2.GetComponent<touchScript>();
        ts.Capacity = currentCapacity;
        ts.gunSound = gunSound;
        ts.recoil = recoil;
        camera1.SetActive(false);
        camera2.SetActive(true);
        this.gameObject.SetActive(false);
        canvas2.SetActive(true);
        // Rifle and Machinegun get typeVelocity 10, and every other type gets 20.
        if (currentType == "Rifle" || currentType == "Machinegun")
        {
            ts.typeVelocity = 10;
        }
        else
        {
            ts.typeVelocity = 20;
        }
    }
    public void taskButtonClick()
    {
        buttonClicked();
        // In firing mode the view is torn down as in GunClick, and goToTask leaves the switch to
        // smallAnimationEnd; otherwise the switch happens now.
        if (resetButton.gameObject.activeSelf == true)
        {
            Animator imageAnim = image.GetComponent<Animator>();
            int childrenNumber = Bullets.transform.childCount;
            for (int i = childrenNumber - 1; i >= 0; i--)
            {
                Destroy(Bullets.transform.GetChild(i).gameObject);
            }
            Bullets.SetActive(false);
            resetButton.gameObject.SetActive(false);
            fireButton.gameObject.SetActive(false);
            imageAnim.SetInteger("state", 0);
            Animator anim = currentSprite.GetComponent<Animator>();
            anim.SetBool("ready_fire", false);
            goToTask = true;
        }
        else
        {
            gotoTask();
        }
    }
    public void resumeButtonClick()
    {
        buttonClicked();
        camera1.SetActive(true);
        camera2.SetActive(false);
        canvas2.SetActive(false);
        this.gameObject.SetActive(true);
        // Restarts the ad count and shows an interstitial with isBack true, so when it closes
        // sdhareScrpit only clears isBack instead of entering firing mode.
        selectTimes = 0;
        sdhareScrpit sd = plane.GetComponent<sdhareScrpit>();
        sd.isBack = true;
        sd.showInInterstitial();
    }
    public void bigAnimationEnd()
    {
        // Places currentCapacity icons 10 units apart starting at x = -130; for example, capacity
        // 7 gives x = -130, -120 … -70.
        Bullets.SetActive(true);
        if (currentType == "Shotgun")
        {
            for (int i = 0; i < currentCapacity; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(shortgunNormalBullet, Bullets.transform, false) as GameObject;
                go.transform.localPosition = new Vector3(i * 10 - 130, 0);
            }
        }
        else
        {
            for (int i = 0; i < currentCapacity; i++)
            {
                GameObject go2 = UnityEngine.Object.Instantiate(normalBullet, Bullets.transform, false) as GameObject;
                go2.transform.localPosition = new Vector3(i * 10 - 130, 0);
            }
        }
        // The last icon is fired first, so the index starts at capacity - 1, which is 6 for
        // capacity 7.
        currentBulletIndex = currentCapacity - 1;
        Animator anim = currentSprite.GetComponent<Animator>();
        anim.SetBool("ready_fire", true);
        // A visible resetButton marks firing mode for GunClick, taskButtonClick, showGun and
        // backToGameClick.
        resetButton.gameObject.SetActive(true);
        fireButton.gameObject.SetActive(true);
    }
    public void readyToFire()
    {
        // Called through gunscript.readyToFireEnd. It puts the flash's right edge on the sprite's
        // left edge, currentHight of the height down from the top: for a sprite spanning y -2 to 2
        // with currentHight 0.25, y = 4 × 0.75 − 2 = 1.
        SpriteRenderer sr = currentSprite.GetComponent<SpriteRenderer>();
        SpriteRenderer fr = fire.GetComponent<SpriteRenderer>();
        float fwidth = fr.bounds.size.x;
        float y = sr.bounds.size.y * (1 - currentHight) + sr.bounds.min.y;
        fire.transform.position = new Vector3(sr.bounds.min.x - fwidth / 2, y, 10);
    }
    public void smallAnimationEnd()
    {
        // Runs through imagescript when the image animator has closed; it restores gun switching
        // and finishes a task switch deferred by taskButtonClick.
        leftButton.gameObject.SetActive(true);
        rightButton.gameObject.SetActive(true);
        panel.SetActive(true);
        if (goToTask == true)
        {
            goToTask = false;
            gotoTask();
        }
    }
    public void fireButtonClick()
    {//开枪按钮
        // The shot clears canfire, and only readyTonextFire, relayed by gunscript, sets it again,
        // so shots cannot overlap.
        if (canfire == true)
        {
            if (currentBulletIndex >= 0)
            {
                canfire = false;
                Animator anim = currentSprite.GetComponent<Animator>();
                // The fired icon is destroyed and an empty one is placed at its x. New icons are
                // appended after all others, so the live bullets keep child indices 0 to
                // currentBulletIndex.
                if (currentType == "Shotgun")
                {
                    Destroy(Bullets.transform.GetChild(currentBulletIndex).gameObject);
                    GameObject go2 = UnityEngine.Object.Instantiate(shortgunEmptyBullet, Bullets.transform, false) as GameObject;
                    go2.transform.localPosition = new Vector3(currentBulletIndex * 10 - 130, 0);
                    anim.SetTrigger("shot_gun_fire");
                }
                else
                {
                    Destroy(Bullets.transform.GetChild(currentBulletIndex).gameObject);
                    GameObject go = UnityEngine.Object.Instantiate(emptyBullet, Bullets.transform, false) as GameObject;
                    go.transform.localPosition = new Vector3(currentBulletIndex * 10 - 130, 0);
                    if (currentType == "Pistol")
                    {
                        anim.SetTrigger("fire");
                    }
                    else
                    {
                        anim.SetTrigger("sub_gun_fire");
                    }

                }
                AudioSource audioSource = currentSprite.GetComponent<AudioSource>();
                audioSource.PlayOneShot(gunSound, 1.0f);
                currentBulletIndex--;
            }
            else
            {
                // With no bullets left only the empty click plays and canfire ends true, so
                // repeated presses keep clicking without waiting for readyTonextFire.
                canfire = false;
                AudioSource audioSource = currentSprite.GetComponent<AudioSource>();
                audioSource.PlayOneShot(emptyShoot, 1.0f);
                canfire = true;
            }
        }
    }
    public void leftButtonClick()
    {
        if (Time.time - lastIsDownTime > 0.8)
        {
            buttonClicked();
            // Wraps to the last gun of the current type: with 4 guns, index 0 becomes -1 and then
            // 3.
            if ((currentGunIndex = (currentGunIndex - 1)) < 0)
            {
                JSONObject typeObj = jsonObject.list[currentTypeIndex];
                currentGunIndex = typeObj.list.Count - 1;
            }
            Animator anim = currentSprite.GetComponent<Animator>();
            anim.SetInteger("state", 1);
            lastIsDownTime = Time.time;
            selectTimes++;
        }
    }
    public void resetBullets()
    {
        // Rebuilds the whole row with full icons and resets the index, however many shots were
        // fired; canfire is left as it is.
        AudioSource audioSource = currentSprite.GetComponent<AudioSource>();
        audioSource.PlayOneShot(reloadSound, 1.0f);
        int childrenNumber = Bullets.transform.childCount;
        for (int i = childrenNumber - 1; i >= 0; i--)
        {
            Destroy(Bullets.transform.GetChild(i).gameObject);
        }
        if (currentType == "Shotgun")
        {
            for (int i = 0; i < currentCapacity; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(shortgunNormalBullet, Bullets.transform, false) as GameObject;
                go.transform.localPosition = new Vector3(i * 10 - 130, 0);
            }
        }
        else
        {
            for (int i = 0; i < currentCapacity; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(normalBullet, Bullets.transform, false) as GameObject;
                go.transform.localPosition = new Vector3(i * 10 - 130, 0);
            }
        }
        currentBulletIndex = currentCapacity - 1;
    }
    public void readyTonextFire()
    {
        canfire = true;
    }
    public void rightButtonClick()
    {
        if (Time.time - lastIsDownTime > 0.8)
        {
            buttonClicked();
            JSONObject typeObj = jsonObject.list[currentTypeIndex];
            // Wraps forward: with 4 guns, index 3 becomes 0.
            currentGunIndex = (currentGunIndex + 1) % typeObj.list.Count;
            Animator anim = currentSprite.GetComponent<Animator>();
            anim.SetInteger("state", 1);
            lastIsDownTime = Time.time;
            selectTimes++;
        }
    }
    public void infoButtonClick()
    {
        if (Time.time - lastIsDownTime > 0.8)
        {
            // okButtonClick hides the panel again, and showGun, called by infoGon, brings the
            // sprite back.
            Animator infoAnim = gun_Info.GetComponent<Animator>();
            infoAnim.SetBool("show", true);
            currentSprite.SetActive(false);
            lastIsDownTime = Time.time;
        }
    }
    public void okButtonClick()
    {
        if (Time.time - lastIsDownTime > 0.8)
        {
            Animator infoAnim = gun_Info.GetComponent<Animator>();
            infoAnim.SetBool("show", false);
            lastIsDownTime = Time.time;
        }
    }
    public void showGun()
    {
        // In firing mode ready_fire is set again, so the re-enabled sprite returns in its firing
        // pose.
        currentSprite.SetActive(true);
        if (resetButton.gameObject.activeSelf)
        {
            Animator anim = currentSprite.GetComponent<Animator>();
            anim.SetBool("ready_fire", true);
        }
    }
    public void animationenEnd()
    {
        // Reached through gunscript.smallAnimationend after the swap animation; only here does a
        // new selection's data reach the screen, and state 0 ends the swap.
        DecodingJson(jsonObject);
        Animator anim = currentSprite.GetComponent<Animator>();
        anim.SetInteger("state", 0);
    }
    
}
