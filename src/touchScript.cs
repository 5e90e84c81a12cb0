/*
 * A touch-controlled shooting round: control turns left-half drags into camera aim and right-half
 * presses into fireDown, while FixedUpdate counts down the round, starts fire every typeVelocity
 * steps while fireDown holds and plays the recoil timed by shakeTime. A raycast hit on the object
 * named Cylinder leaves a hole and adds ring points, and each 10 points scores one and moves the
 * target to another tyre position. OnEnable starts a round; showScore ends it and saves a new
 * best.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class touchScript : MonoBehaviour
{
    public GameObject sight;
    public GameObject panal;
    public Text smallScoreText;

    /// <summary>
    /// Time of the last shot or aim drag; control lowers the sight animator 0.4 seconds after it.
    /// </summary>
    float lastTime;
    /// <summary>
    /// Set in OnEnable; FixedUpdate counts the round down from it.
    /// </summary>
    float beginTime;
    int currentScore;

    public int Capacity;
    public int time;
    

    public AudioClip resetSound;

    bool intersLoad = false;
    bool closeAppodealTrigger = false;


    //新增音效音源相关声明
    public AudioClip click;
    public AudioClip gunSound;
    public AudioClip emptySound;

    public GameObject[] tyre;   //用来保存转盘轮胎对象，用来设置子弹击中目标物的位置
    public GameObject target;   //靶子对象，用于使靶子向上和向，并且通过WaitAndMoveTarget函数来设置靶子子弹击中的位置

    int currentTargetHit;       //目标物击中分数
    bool fireDown = false;      //鼠标左键一直按下标志

    public GameObject hole;     //弹孔对象
    ArrayList holes;            //击中目标物后，产生的弹孔集合。目标物变化后，自动销毁弹孔。

    int best;                   //最高分数

    public int typeVelocity;       //决定左键 点击模式或者默认模式 1为默认 

    int fireVelocity;           //用来让开枪的时间间隔均匀（0.09s）

    /// <summary>
    /// Each kick step pitches the view up by recoil / 10 degrees, until the steps add up to 1.5 ×
    /// recoil.
    /// </summary>
    public float recoil;

    float gunDeltaHeight = 0;     //回弹

    Vector3 beginPoint;         //开枪开始的视角角度

    // text 类型的
    public Text scoreText;
    public Text timeText;       //枪 子弹上面 右下 

    public Text bulletText;     //弹夹   剩余 32/32

    /// <summary>
    /// Recoil steps left: each shot sets 30, steps 30 to 20 kick the view and 19 to 1 ease it back
    /// to beginPoint.
    /// </summary>
    public float shakeTime;   //关于 回弹
    

    /// <summary>
    /// Its only yield is at the end, so the shot completes within the StartCoroutine call.
    /// </summary>
    IEnumerator fire()
    {
        // The bullet count lives only in bulletText as "remaining/Capacity", and int.Parse needs
        // that form.
        String[] str = bulletText.text.Split('/');
        int remainBullet = int.Parse(str[0]);

        AudioSource audioSource = GetComponent<AudioSource>();
        // Compares before decrementing: "1/32" fires and becomes "0/32", then the next shot finds
        // 0.
        if(remainBullet-- > 0)
        {
            bulletText.text = remainBullet + "/" + Capacity;
            audioSource.PlayOneShot(gunSound, 1F);

            Animator ani = sight.GetComponent<Animator>();
            if(ani.GetInteger("sight") <= 0)
            {
                ani.SetInteger("sight",1);
            }
            lastTime = Time.time;

            Ray ray = new Ray(transform.position, transform.forward);
            RaycastHit hit;

            if(Physics.Raycast(ray, out hit)) 
            {
                if(hit.collider.name == "Cylinder")
                {
                   
                    // Parented to the hit collider, the hole moves with the target.
                    GameObject holeInstance = Instantiate(hole, hit.collider.transform, true) as GameObject;

                    holeInstance.transform.position = hit.point;

                    holes.Add(holeInstance);

                    MeshCollider mc = (MeshCollider)hit.collider;
                    Vector2 center = new Vector2(mc.bounds.center.x, mc.bounds.center.y);
                    Vector2 point = new Vector2(hit.point.x, hit.point.y);
                    Vector2 temp = point - center;
                    float dis = Mathf.Sqrt(temp.x * temp.x + temp.y * temp.y);
                    // Uses only x and y, scaled so the centre is 10 and the edge at extents.y is
                    // 0: with extents.y 0.5 and dis 0.12, 2.4 floors to 2, giving ring 8 and 4
                    // points; rings below 6 score nothing.
                    int ring = 10 - Mathf.FloorToInt(dis / mc.bounds.extents.y * 10);
                    //弹痕在靶上的位置不同，获取的分数就不同
                    switch (ring)
                    {
                        case 10:
                            currentTargetHit += 10;
                            break;
                        case 9:
                            currentTargetHit += 5;
                            break;
                        case 8:
                            currentTargetHit += 4;
                            break;
                        case 7:
                            currentTargetHit += 3;
                            break;
                        case 6:
                            currentTargetHit += 2;
                            break;
                        default:
                            break;
                    }
                    // Points carry over between shots, so 10 needs one ring-10 hit or sums such as
                    // 5 + 5; any excess is dropped.
                    if (currentTargetHit >= 10)
                    {
                        currentTargetHit = 0;
                        currentScore += 1;
                        if (currentScore > best)
                        {
                            best = currentScore;
                        }
                        scoreText.text = "Score:" + (currentScore) + "                  Best:" + best;
                        StartCoroutine(changeTarget(0.1f));
                        // Stops automatic fire; another right-half press is needed.
                        fireDown = false;
                    }
                }
            }
            // Hits and misses restart the recoil; empty clicks do not.
            shakeTime = 30;
        }
        else
        {
            audioSource.PlayOneShot(emptySound, 1F);
        }
        yield return 1;
    }

    /// <summary>
    /// After waitTime, clears the target's points and holes and lowers it, and a second later
    /// WaitAndMoveTarget moves and raises it.
    /// </summary>
    IEnumerator changeTarget(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        currentTargetHit = 0;
        foreach (GameObject temp in holes)
        {
            Destroy(temp);
        }
       
        Animator ani = target.GetComponent<Animator>();
        ani.SetBool("up", false);

        StartCoroutine(WaitAndMoveTarget(1F));
    }

    IEnumerator WaitAndMoveTarget(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        while (true)
        {
            // The int overload of Random.Range excludes its upper bound, so any tyre entry can be
            // picked; the loop needs at least two distinct positions or it never ends.
            int index = UnityEngine.Random.Range(0, tyre.Length);
            if (target.transform.position != tyre[index].transform.position)
            {   
                target.transform.position = tyre[index].transform.position;
                break;
            }
        }
        Animator ani = target.GetComponent<Animator>();
        ani.SetBool("up", true);
    }

    /// <summary>
    /// Also called by redoButtonClick to restart: resets score, bullets, countdown and holes, and
    /// stores a best of 0 when none is saved.
    /// </summary>
    private void OnEnable()
    {   
        if (panal.activeSelf)
        {
            panal.SetActive(false);
        }
        currentScore = 0;
        if (PlayerPrefs.HasKey("best"))
        {
            best = PlayerPrefs.GetInt("best");
        }
        else
        {
            best = 0;
            PlayerPrefs.SetInt("best", best);
            PlayerPrefs.Save();
        }

    

        
        bulletText.text = Capacity + "/" + Capacity;
        scoreText.text = "Score:" + (currentScore) + "                  Best:" + best;
        timeText.text = time + "";
        beginTime = Time.time;
        if (holes == null)
        {
            holes = new ArrayList();
        }
        else
        {
            foreach (GameObject temp in holes)
            {
                Destroy(temp);
            }
        }

       
        
    
        // Each round starts at tyre[1], so tyre needs at least two entries.
        target.transform.position = tyre[1].transform.position;
        Animator ani = target.GetComponent<Animator>();
        ani.SetBool("up", true);     
        currentTargetHit = 0;
    }

    public void buttonClicked()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.PlayOneShot(click, 1F);
    }
    private void OnDisable()
    {
        foreach (GameObject temp in holes)
        {
            Destroy(temp);
        }
    }

    void FixedUpdate()
    {
        //隐藏界面没有点击done按钮的情况下，左键设置
        if (!this.gameObject.activeSelf || panal.activeSelf)
        {
            // While panal shows, the countdown stops and showScore is not repeated each step.
            return;
        }

        //开枪后回弹
        if( shakeTime > 0)
        {
            float fixedX = transform.eulerAngles.x;
            float fixedY = transform.eulerAngles.y;

            Debug.Log("当前=" + fixedX + "    eulerAnglesy=" + fixedY);

            // A jump of more than 100 degrees is an angle wrapping around 0/360, so it is taken a
            // full turn back to beginPoint's side and the kick and return stay small.
            if(Math.Abs(beginPoint.x - fixedX) > 100)
            {
                fixedX += beginPoint.x > fixedX ? 360 : -360;
            }
            if(Math.Abs(beginPoint.y - fixedY) > 100)
            {
                fixedY += beginPoint.y > fixedY ? 360 : -360;
            }
            // gunDeltaHeight is reset only by a new press, so under continuous fire it keeps
            // growing across shots.
            if (shakeTime >= 20)
            {
                float step = recoil / 10;
                gunDeltaHeight += step;
                Vector3 temp;
                float boundX, boundY;

                // With recoil 10 the step is 1, so 14 kicks happen per press before gunDeltaHeight
                // reaches 15.
                if (gunDeltaHeight < recoil* 1.5)
                {
                    temp = new Vector3(fixedX - step, fixedY, 0);
                    Debug.Log("改变之后=" + temp.x + "    eulerAnglesy=" + fixedY);
                    transform.rotation = Quaternion.Euler(temp);
                }
                else
                {
                    // Past the cap, every eighth fire step sets the view 3 degrees above
                    // beginPoint with random offsets of -0.5 to 0.4 degrees.
                    if (fireVelocity % 8 == 0)
                    {
                        boundX = UnityEngine.Random.Range(-5, 5) / 10f;
                        boundY = UnityEngine.Random.Range(-5, 5) / 10f;
                        temp = new Vector3(beginPoint.x - 3 + boundX, beginPoint.y + boundY, 0);     // 改变顶部的相机视角
                        transform.rotation = Quaternion.Euler(temp);                             //用欧拉角进行旋转
                    }
                }

            }

            else
            {
                // Each step covers the remaining gap divided by the steps left, landing on
                // beginPoint at shakeTime 1; with 6 degrees left at 19, a step is about 0.32.
                float stepX = (beginPoint.x - fixedX) / shakeTime;
                float stepY = (beginPoint.y - fixedY) / shakeTime;
                Vector3 temp = new Vector3(fixedX + stepX, fixedY + stepY, 0);
                transform.rotation = Quaternion.Euler(temp);
            }

            shakeTime -= 1;
            // Angles read back from the rotation can differ slightly, so the last step sets
            // beginPoint exactly.
            if (shakeTime == 0 && transform.eulerAngles != beginPoint)
            {
                transform.rotation = Quaternion.Euler(beginPoint);
            }
        }

        //判断游戏状态
        int currentTimer = time - Mathf.FloorToInt(Time.time - beginTime);
        // With time 60 and 12.7 seconds elapsed this gives 48; the round ends when it turns
        // negative, after time + 1 seconds.
        if (currentTimer >= 0)
        {
            if (string.Empty + currentTimer != timeText.text)
            {
                timeText.text = string.Empty + currentTimer;
            }
        }
        else
        {
            showScore();

            return;
        }
        
        if (fireDown)
        {
            // typeVelocity must be positive; fireVelocity restarts at 0 on each press, so the
            // first shot is immediate, then one follows every typeVelocity fixed steps.
            if(fireVelocity % typeVelocity == 0)
            {
                StartCoroutine(fire());
            }
            fireVelocity += 1;
        }
        
    }

    /// <summary>
    /// Showing panal also halts the round logic in FixedUpdate.
    /// </summary>
    public void showScore()
    {
        smallScoreText.text = scoreText.text;
        panal.SetActive(true);
        // This local holds the saved best; the field may already exceed it from this round.
        int best = PlayerPrefs.GetInt("best");

        if (currentScore > best)
        {
            PlayerPrefs.SetInt("best", currentScore);
            PlayerPrefs.Save();
        }
    }

    public void resetButtonClick()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.PlayOneShot(resetSound, 1F);
        bulletText.text = Capacity + "/" + Capacity;
    }

    //点击分享按钮
    public void shareButtonClick()
    {
        buttonClicked();
    }

    //玩家点击分享之后，点击了done，重新开始游戏
    public void redoButtonClick()
    {
        buttonClicked();
        OnEnable();
    }
   
    void Start()
    {
        Debug.Log("Start被调用");
        
        panal.SetActive(false);
      
        Input.multiTouchEnabled = true;
      
    }

    void Update()
    {
        control();
    }

    /// <summary>
    /// Touch areas: aiming needs a move on the left half below 80% of the height, firing a touch on
    /// the right half below 70%.
    /// </summary>
    void control()
    {
        float offX = 0f;
        float offY = 0f;

        Animator ani = sight.GetComponent<Animator>();
        //开始无触点的时候
        if (Input.touchCount <= 0)
        {
            if (fireDown)
            {
                fireDown = false;
            }
            return;
        }

        //按照单个触点对待
        if (Input.touchCount == 1)
        {
            // A lone firing touch that ends is not handled here; fire stops the next frame, when
            // no touch remains.
            if ((Input.touches[0].position.x < Screen.width / 2) && Input.touches[0].position.y < Screen.height* 0.8 && Input.touches[0].phase == TouchPhase.Moved)
            {
                offX = Input.touches[0].deltaPosition.x / 4;
                offY = Input.touches[0].deltaPosition.y / 4;
            }
            else if((Input.touches[0].position.x > Screen.width / 2) && Input.touches[0].position.y < Screen.height*0.7 && Input.touches[0].phase == TouchPhase.Began)
            {
                fireDown = true;        //鼠标左键一直按下标志
                fireVelocity = 0;
                gunDeltaHeight = 0;
                beginPoint = transform.eulerAngles;  // 如果没有回弹就显示beginPoint，如果回弹 transform.eulerAngles内记录回弹位置，beginPoint不变化。
            }
        }
        else if (Input.touchCount > 1)
        {
            // Only the first two touches are read, and a right-half touch that ends stops firing.
            for (int i = 0; i < 2; i++)
            {
                Touch c = Input.touches[i];
                if (c.position.x < Screen.width / 2 && c.position.y < Screen.height* 0.8 && c.phase == TouchPhase.Moved)
                {
                    offX = c.deltaPosition.x / 4;
                    offY = c.deltaPosition.y / 4;
                    continue;
                }
                if (c.position.x > Screen.width / 2 && c.position.y < Screen.height*0.7)
                {
                    if (c.phase == TouchPhase.Began)
                    {
                        fireDown = true;        //鼠标左键一直按下标志
                        fireVelocity = 0;
                        gunDeltaHeight = 0;
                        beginPoint = transform.eulerAngles;
                    }
                    else if (c.phase == TouchPhase.Ended || c.phase == TouchPhase.Canceled) 
                    {
                        fireDown = false;
                    }
                }
            }
        }

        if(closeAppodealTrigger)
        {
            closeAppodealTrigger = false;
            showScore();
            return;
        }

        //通过上下左右滑动改变视角
        if (offX != 0 || offY != 0)
        {
            float fixedX = transform.eulerAngles.x;
            float fixedY = transform.eulerAngles.y;
            // Dragging up pitches the view up and dragging right turns it right, a quarter degree
            // per pixel.
            Vector3 newPos = new Vector3(fixedX - offY, fixedY + offX, 0);

            //下边界
            if (newPos.y > 36 && newPos.y < 323)
            {
                // Yaw stays within 36 degrees of 0 (up to 36 or from 323), values between going to
                // the nearer limit: 40 becomes 36, 300 becomes 323.
                newPos = new Vector3(newPos.x, newPos.y > 180 ? 323 : 36, 0);
            }

            //上边界
            if (newPos.x < 336 && newPos.x > 15)
            {
                // Pitch likewise stays up to 15 or from 336: 20 becomes 15, 330 becomes 336.
                newPos = new Vector3(newPos.x > 180 ? 336 : 15, newPos.y, 0);
            }
            transform.rotation = Quaternion.Euler(newPos);

            if (ani.GetInteger("sight") <= 0)
            {
                ani.SetInteger("sight", 1);
            }
            lastTime = Time.time;

        }
        else if (Time.time - lastTime > 0.4 && ani.GetInteger("sight") != 0)
        {
            ani.SetInteger("sight", 0);
        }
    }
}
