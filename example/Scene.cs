/*
 * Build resets the engine, and Wire then creates every object of the game's scene, attaches the
 * game's scripts, fills their public fields and registers animator clips whose messages reach
 * script methods by name after a delay. Each button made through Button goes into a name-keyed
 * table, so Click can call its handler only while that button is active in the hierarchy. Do
 * splits a typed line into words: input commands set Input state and then run one Engine.Tick,
 * wait runs frames for the given seconds, and show prints the active tree with what each component
 * shows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the objects that the game's scene holds, wires the scripts'
/// public fields and animation events, and runs typed commands against it.
/// </summary>
public class Scene
{
    public sence1 loader;
    public GameObject gun, mainCanvas, bullets, image, info, dialog, camera2, canvas2, target;
    public gunInfo browse;
    public sdhareScrpit share;
    public touchScript range;
    /// <summary>
    /// Maps each button name to its component and handler; a second Button call with the same name
    /// would replace the first entry.
    /// </summary>
    readonly Dictionary<string, (Button button, Action onClick)> buttons = new Dictionary<string, (Button, Action)>();

    public static Scene Build()
    {
        // Clears the engine's roots, clock, input and cached PlayerPrefs first, because every new
        // GameObject joins Engine.roots and a second Build would otherwise keep the old scene
        // beside the new one.
        Engine.Reset();
        Scene s = new Scene();
        s.Wire();
        return s;
    }

    void Wire()
    {
        // Made before Camera2, so Camera.main, the first camera found walking the roots in order,
        // is this one while it stays active.
        GameObject camera1 = new GameObject("Main Camera");
        camera1.AddComponent<Camera>();
        camera1.transform.localPosition = new Vector3(0, 0, -10);

        gun = new GameObject("Gun");
        gun.AddComponent<SpriteRenderer>().size = new Vector3(4, 2);
        gun.AddComponent<AudioSource>();
        // Matches the 4 by 2 sprite about the origin: with the default camera size 5 on a 720
        // pixel high screen a pixel is 10/720 units, so a tap at (640, 360) maps to (0, 0),
        // inside, and one at (800, 360) maps to x ≈ 2.22, outside.
        gun.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
        gunscript gs = gun.AddComponent<gunscript>();
        Animator gunAnimator = gun.AddComponent<Animator>();
        // A script's SetInteger of state to 1 queues this message for every script on Gun 0.3 s
        // later; values match by Equals, so only an int 1 fires it, and message names match
        // case-sensitively.
        gunAnimator.On("state", 1, 0.3, "smallAnimationend");
        gunAnimator.On("ready_fire", true, 0.3, "readyToFireEnd");
        // Both ready_fire clips fire from one SetBool or SetTrigger and fall due on the same
        // frame, running in the order registered here.
        gunAnimator.On("ready_fire", true, 0.3, "readyTonextFire");
        foreach (string trigger in new[] { "fire", "shot_gun_fire", "sub_gun_fire" })
        {
            // Each firing trigger calls readyTonextFire 0.1 s later; if it was set with
            // SetTrigger, it reads false again after that.
            gunAnimator.On(trigger, true, 0.1, "readyTonextFire");
        }
        GameObject flash = Child("MuzzleFlash", gun);
        flash.AddComponent<SpriteRenderer>().size = new Vector3(1, 0.6f);

        mainCanvas = new GameObject("Canvas");
        browse = mainCanvas.AddComponent<gunInfo>();
        gs.obj = mainCanvas;
        // With a null handler Click reports this button as not active; the empty label still gives
        // it a Text child.
        browse.gunName = Button("GunName", mainCanvas, null, "");
        browse.gunNameText = Child("GunLabel", mainCanvas).AddComponent<Text>();
        browse.leftButton = Button("Left", mainCanvas, browse.leftButtonClick);
        browse.rightButton = Button("Right", mainCanvas, browse.rightButtonClick);
        browse.panel = Child("Panel", mainCanvas);
        browse.typeButton = new[]
        {
            Button("Pistol", browse.panel, browse.PistolButtonClick, "Pistol"),
            Button("Shotgun", browse.panel, browse.ShotgunButtonClick, "Shotgun"),
            Button("Machinegun", browse.panel, browse.MachinegunButtonClick, "Machinegun"),
            Button("Rifle", browse.panel, browse.RifleButtonClick, "Rifle"),
        };
        // The returned button is dropped; Click finds it by name in the table.
        Button("Info", browse.panel, browse.infoButtonClick);
        Button("Task", mainCanvas, browse.taskButtonClick);
        Button("Evaluate", browse.panel, browse.evaluateButtonClick);
        Button("Back", browse.panel, browse.backButtonClick);
        image = Child("Image", mainCanvas);
        browse.image = image.AddComponent<Image>();
        image.AddComponent<imagescript>().obj = mainCanvas;
        Animator imageAnimator = image.AddComponent<Animator>();
        imageAnimator.On("state", 1, 0.5, "bigAnimationEnd");
        imageAnimator.On("state", 0, 0.5, "smallAnimationEnd");
        // One object fills both the scene's field and the script's field, as on the lines below.
        bullets = browse.Bullets = Child("Bullets", mainCanvas);
        browse.resetButton = Button("Reload", mainCanvas, browse.resetBullets);
        browse.fireButton = Button("Fire", mainCanvas, browse.fireButtonClick);
        info = browse.gun_Info = Child("GunInfo", mainCanvas);
        info.AddComponent<infoGon>().obj = mainCanvas;
        // Here the clip fires when show is set to false, not true.
        info.AddComponent<Animator>().On("show", false, 0.3, "AnimationEnd");
        browse.infoText = Child("InfoText", info).AddComponent<Text>();
        Button("OK", info, browse.okButtonClick);
        dialog = browse.dialoge = Child("Dialog", mainCanvas);
        Button("BackToGame", dialog, browse.backToGameClick);
        Button("Exit", dialog, browse.exitGameClick);
        Button("RateUs", dialog, browse.RateusButtonClick);

        GameObject background = new GameObject("Background");
        GameObject slider = new GameObject("Loader");
        slider.AddComponent<Slider>();
        loader = slider.AddComponent<sence1>();
        loader.text = Child("Percent", slider).AddComponent<Text>();
        loader.loadTime = 3;
        loader.backGroud = background.AddComponent<Image>();
        loader.gun = gun;

        GameObject plane = new GameObject("Plane");
        plane.AddComponent<ShareSDK>();
        share = plane.AddComponent<sdhareScrpit>();
        share.appKey = "example-app-key";
        share.slider = slider;
        share.mainCanvas = mainCanvas;
        loader.plane = browse.plane = plane;
        Button("Share", browse.panel, share.shareButtonClick);

        camera2 = new GameObject("Camera2");
        camera2.AddComponent<Camera>();
        camera2.AddComponent<AudioSource>();
        // Pitched down 10 degrees, Transform.forward is (0, -0.174, 0.985); from height 1.7633
        // that line reaches y = 0 after about 10.15 units, at z ≈ 10, the depth given to the tyres
        // below.
        camera2.transform.localPosition = new Vector3(0, 1.7633f, 0);
        camera2.transform.rotation = Quaternion.Euler(new Vector3(10, 0, 0));
        range = camera2.AddComponent<touchScript>();
        canvas2 = new GameObject("Canvas2");
        range.scoreText = Child("Score", canvas2).AddComponent<Text>();
        range.timeText = Child("Time", canvas2).AddComponent<Text>();
        range.bulletText = Child("Magazine", canvas2).AddComponent<Text>();
        browse.bulletImage = Child("BulletImage", canvas2).AddComponent<Image>();
        range.sight = Child("Sight", canvas2);
        range.sight.AddComponent<Animator>();
        Button("Resume", canvas2, browse.resumeButtonClick);
        Button("RangeReload", canvas2, range.resetButtonClick);
        range.panal = Child("ScorePanel", canvas2);
        range.smallScoreText = Child("SmallScore", range.panal).AddComponent<Text>();
        Button("Redo", range.panal, range.redoButtonClick);
        // ScoreShare runs the range's handler first and then the sharing script's, both within one
        // Click.
        Button("ScoreShare", range.panal, () => { range.shareButtonClick(); share.ScoreShareClick(); });
        range.time = 30;

        target = new GameObject("Cylinder");
        // Physics.Raycast treats this as a 2 by 2 by 0.02 box centred on the target's position,
        // which is the origin because it is never moved.
        target.AddComponent<MeshCollider>().size = new Vector3(2, 2, 0.02f);
        target.AddComponent<Animator>();
        range.target = target;
        range.tyre = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            range.tyre[i] = new GameObject("Tyre" + i);
            // x = 3i - 3 spreads the three tyres to -3, 0 and 3 at depth 10.
            range.tyre[i].transform.localPosition = new Vector3(3 * i - 3, 0, 10);
        }

        GameObject prefabs = new GameObject("Prefabs");
        // Inactive, so its children get no Start or Update and are not printed by show; copies
        // made from them under an active parent keep their own activeSelf of true and come to
        // life.
        prefabs.SetActive(false);
        browse.normalBullet = Prefab("Round", prefabs);
        browse.emptyBullet = Prefab("Casing", prefabs);
        browse.shortgunNormalBullet = Prefab("Shell", prefabs);
        browse.shortgunEmptyBullet = Prefab("ShellCasing", prefabs);
        range.hole = Child("Hole", prefabs);
        browse.normalBulletImage = new Sprite { name = "Round" };
        browse.shotBulletImage = new Sprite { name = "Shell" };

        browse.click = range.click = new AudioClip { name = "click" };
        browse.emptyShoot = range.emptySound = new AudioClip { name = "empty" };
        browse.reloadSound = range.resetSound = new AudioClip { name = "reload" };
        browse.camera1 = camera1;
        browse.camera2 = share.targetCanmera = camera2;
        browse.canvas2 = canvas2;
        browse.currentSprite = gun;
        browse.fire = flash;
        browse.RateusURL = "https://example.com/rate";
        browse.evaluateURL = "https://example.com/app";
        browse.popAd = 3;
    }

    static GameObject Child(string name, GameObject parent)
    {
        // The new object starts as a root; setting its parent moves it from Engine.roots into the
        // parent's children and refreshes it, which does nothing before the first Tick.
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static GameObject Prefab(string name, GameObject parent)
    {
        GameObject go = Child(name, parent);
        // The sprite carries the object's name, so show prints sprite=NAME for it.
        go.AddComponent<Image>().sprite = new Sprite { name = name };
        return go;
    }

    /// <summary>A named button under parent; with a label it holds a Text child.</summary>
    Button Button(string name, GameObject parent, Action onClick, string label = null)
    {
        Button button = Child(name, parent).AddComponent<Button>();
        if (label != null)
        {
            Child("Text", button.gameObject).AddComponent<Text>().text = label;
        }
        buttons[name] = (button, onClick);
        return button;
    }

    /// <summary>Presses a button, while it is active, as the UI would.</summary>
    public void Click(string name)
    {
        // An unknown name, a null handler and a button that is not active in the hierarchy all
        // give the same message; the handler runs at once, with no frame advanced.
        if (buttons.TryGetValue(name, out var b) && b.onClick != null && b.button.gameObject.activeInHierarchy)
        {
            b.onClick();
        }
        else
        {
            Console.WriteLine("no active button " + name);
        }
    }

    /// <summary>One typed command; input commands run one frame so that the scripts see it.</summary>
    public void Do(string line)
    {
        // A blank line yields no words and returns at case null; a missing argument throws
        // IndexOutOfRangeException, which Main prints before it reads the next line. Numbers parse
        // with the invariant culture, so 0.5 always takes a dot.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case null:
                return;
            case "click":
                Click(w[1]);
                return;
            case "tap":
                Input.Tap(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(w[1]));
                break;
            case "press":
                Input.BeginTouch(int.Parse(w[1]), float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture));
                break;
            case "drag":
                // Adds the deltas to the held finger's position: press 1 100 200 and then drag 1
                // 10 -5 leaves it at (110, 195); an unknown id changes nothing.
                Input.MoveTouch(int.Parse(w[1]), float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture));
                break;
            case "release":
                Input.EndTouch(int.Parse(w[1]));
                break;
            case "wait":
                // Runs round(seconds / 0.02) frames, so wait 0.3 runs 15 and wait 1 runs 50, and
                // then returns without the extra Tick below.
                Engine.Run(double.Parse(w[1], CultureInfo.InvariantCulture));
                return;
            case "show":
                foreach (GameObject root in Engine.roots)
                {
                    Show(root, "");
                }
                // show also returns before the Tick, so printing never advances time.
                return;
            default:
                Console.WriteLine("commands: click NAME, tap X Y, key Escape, press ID X Y, drag ID DX DY, release ID, wait SECONDS, show");
                return;
        }
        // Only input commands reach here: the frame lets scripts read the new input, and its end
        // clears taps and keys, so each is seen in exactly this frame while held touches go on as
        // Stationary.
        Engine.Tick();
    }

    /// <summary>Prints an active object and its active children, each with what it shows.</summary>
    static void Show(GameObject go, string indent)
    {
        if (!go.activeSelf)
        {
            return;
        }
        string line = indent + go.name;
        foreach (Component c in go.GetComponents<Component>())
        {
            // Arms are tried in order; a MeshCollider matches Collider, and an unmatched
            // component, an Image without a sprite or an Animator with no parameters adds nothing.
            // A Text's colour appears only when alpha is above 0, so the default all-zero colour
            // is left out.
            line += c switch
            {
                Text t => $" \"{t.text}\"" + (t.color.a > 0 ? " " + t.color : ""),
                Slider s => " value=" + s.value,
                Image i when i.sprite != null => " sprite=" + i.sprite.name,
                SpriteRenderer r => " sprite=" + (r.sprite != null ? r.sprite.name : "none"),
                Animator a when a.parameters.Count > 0 => " [" + string.Join(" ", a.parameters.Select(p => p.Key + "=" + p.Value)) + "]",
                Camera => " view=" + go.transform.eulerAngles,
                Collider => " at=" + go.transform.position,
                _ => "",
            };
        }
        Console.WriteLine(line);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Show(go.transform.GetChild(i).gameObject, indent + "  ");
        }
    }
}
