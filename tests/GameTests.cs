/*
 * Tests that drive a gun-browsing app and its shooting range with text commands such as "wait",
 * "click", "tap", "press" and "key", sent to a freshly built scene. They then check UI text,
 * active flags, the names of magazine children and the lines the game prints to the console. The
 * constructor sets up the output capture and the data folder before any scene exists. Browse,
 * Range and ShootAt hold the command sequences that many tests share, and Count and string splits
 * read the captured output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one global scene: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit creates a new instance for each test, so each test gets its own output buffer, data folder
/// and scene. Dispose undoes the global console and culture changes.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Kept so Dispose can hand the console back.
    /// </summary>
    readonly TextWriter stdout = Console.Out;
    /// <summary>
    /// Collects everything the game prints; Count and the share tests search it.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Kept because one test switches CurrentCulture to a comma decimal separator.
    /// </summary>
    readonly CultureInfo culture = CultureInfo.CurrentCulture;
    /// <summary>
    /// Not readonly: the persistence tests rebuild the scene partway through to check that saved
    /// values survive.
    /// </summary>
    Scene scene;

    public GameTests()
    {
        // A unique folder for each test, so files written under it, such as screen.png, can't
        // carry over from another test.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "gun-tests-" + Guid.NewGuid());
        // Set before the scene is built, so output printed during construction is captured too.
        Console.SetOut(output);
        scene = Scene.Build();
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        CultureInfo.CurrentCulture = culture;
    }

    /// <summary>
    /// Runs the commands in order and reads the scene field on each one, so it follows a rebuilt
    /// scene.
    /// </summary>
    void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            scene.Do(command);
        }
    }

    /// <summary>
    /// Counts only whole-line matches, so "sound empty" is not counted inside a longer line; for
    /// output "a\nb\na\n", Count("a") is 2.
    /// </summary>
    int Count(string line) => output.ToString().Split('\n').Count(l => l == line);

    /// <summary>
    /// Lists direct child names in sibling order, which is how the magazine contents are read, for
    /// example 16 "Round" followed by "Casing".
    /// </summary>
    static string[] Children(GameObject go) => Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).name).ToArray();

    string GunName => scene.browse.gunNameText.text;

    /// <summary>Past the loading screen, with the first gun loaded when asked.</summary>
    void Browse(bool loaded = false)
    {
        // 3.5 s covers the loading screen, which the first test shows part-filled at 1.5 s and
        // done by 3.5 s. The tap loads the gun, and the extra second lets the load finish.
        Do("wait 3.5");
        if (loaded)
        {
            Do("tap 640 360", "wait 1");
        }
    }

    void Range()
    {
        Browse();
        // With no gun loaded, 0.1 s is enough for the range to open; the loaded case in
        // TaskUnloadsAndOpensTheRangeWithTheGun needs a full second.
        Do("click Task", "wait 0.1");
    }

    /// <summary>One shot from the range camera, moved sideways by offset and looking straight.</summary>
    void ShootAt(float offset)
    {
        // Zero shake keeps the aim from jittering, so the hit point depends only on offset.
        scene.range.shakeTime = 0;
        scene.camera2.transform.rotation = Quaternion.Euler(new Vector3(10, 0, 0));
        scene.camera2.transform.localPosition = new Vector3(offset, 1.7633f, 0);
        // Releasing at once ends the hold; HeldFireEmptiesTheMagazineLabelThenClicks shows that a
        // held press keeps firing.
        Do("press 1 1000 200", "release 1");
    }

    [Fact]
    public void LoadingScreenFillsThenShowsAnAdAndTheGun()
    {
        Do("wait 1.5");
        Slider slider = scene.loader.GetComponent<Slider>();
        Assert.InRange(slider.value, 1, 99);
        Assert.Equal(slider.value + "%", scene.loader.text.text);
        Assert.False(scene.gun.activeSelf);
        Do("wait 2");
        Assert.Equal("100%", scene.loader.text.text);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the loader
        // was destroyed.
        Assert.True(scene.loader == null);
        Assert.True(scene.gun.activeSelf);
        Assert.Equal(1, Count("interstitial ad shown"));
    }

    [Fact]
    public void SwapEndLoadsTheSelectedGunFromTheJson()
    {
        Browse();
        Assert.Equal("Glock 17", GunName);
        Do("click Right");
        // The name changes only when the swap ends, not on the click.
        Assert.Equal("Glock 17", GunName);
        Do("wait 0.5");
        Assert.Equal("Desert Eagle", GunName);
        Assert.Equal("Desert Eagle", scene.gun.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("Israel", scene.browse.infoText.text);
        // The first wait brings the gap since the Right click to 1.0 s, past the 0.8 s tap window,
        // so Rifle is accepted.
        Do("wait 0.5", "click Rifle", "wait 0.5");
        Assert.Equal("AK-47", GunName);
        Assert.Equal("AK-47", scene.browse.gunName.GetComponentInChildren<Text>().text);
        // The selected type's label turns blue and the others stay white.
        Assert.Equal(Color.blue, scene.browse.typeButton[3].GetComponentInChildren<Text>().color);
        Assert.Equal(Color.white, scene.browse.typeButton[0].GetComponentInChildren<Text>().color);
    }

    [Fact]
    public void TapsWithinPointEightSecondsAreIgnored()
    {
        Browse();
        // Right comes 0.5 s after Shotgun, inside the window, so it is ignored. The next Right,
        // 1.0 s after Shotgun, is taken, which shows the window counts from the last accepted tap.
        Do("click Shotgun", "wait 0.5", "click Right", "wait 0.5");
        Assert.Equal("Remington 870", GunName);
        Do("click Right", "wait 0.5");
        Assert.Equal("Benelli M4", GunName);
    }

    [Fact]
    public void LeftFromTheFirstGunWrapsToTheLast()
    {
        Browse();
        // The one-second wait gets Left past the tap window.
        Do("click Machinegun", "wait 1", "click Left", "wait 0.5");
        Assert.Equal("Uzi", GunName);
    }

    [Fact]
    public void InfoPanelHidesTheGunUntilItsCloseEnds()
    {
        Browse();
        Do("click Info");
        Assert.False(scene.gun.activeSelf);
        Assert.Equal(true, scene.info.GetComponent<Animator>().parameters["show"]);
        // The gun stays hidden 0.1 s after OK and is back by 0.4 s, once the close animation ends.
        Do("wait 1", "click OK", "wait 0.1");
        Assert.False(scene.gun.activeSelf);
        Do("wait 0.3");
        Assert.True(scene.gun.activeSelf);
    }

    [Fact]
    public void TapLoadsTheGunAndTapAgainUnloadsIt()
    {
        Browse(loaded: true);
        Assert.Equal(Enumerable.Repeat("Round", 17), Children(scene.bullets));
        Assert.True(scene.browse.fireButton.gameObject.activeSelf);
        Assert.False(scene.browse.leftButton.gameObject.activeSelf);
        // Still the single ad from the end of loading; loading the gun adds none.
        Assert.Equal(1, Count("interstitial ad shown"));
        // A second tap empties and hides the magazine and brings back the navigation buttons.
        Do("tap 640 360", "wait 1");
        Assert.Empty(Children(scene.bullets));
        Assert.False(scene.bullets.activeSelf);
        Assert.True(scene.browse.leftButton.gameObject.activeSelf);
    }

    [Fact]
    public void AnInterstitialComesFirstOncePopAdSelectionsHaveBuiltUp()
    {
        Browse();
        // Three accepted selections followed by a tap produce a second interstitial, and the load
        // still happens after it.
        Do("click Right", "wait 1", "click Right", "wait 1", "click Right", "wait 1", "tap 640 360");
        Assert.Equal(2, Count("interstitial ad shown"));
        Do("wait 1");
        Assert.Equal(7, scene.bullets.transform.childCount);
    }

    [Fact]
    public void FireSpendsTheLastRoundAndWaitsForTheFireEnd()
    {
        Browse(loaded: true);
        GameObject flash = scene.browse.fire;
        Assert.Equal(new Vector3(-2.5f, 0.4f, 10), flash.transform.position);
        // The second click falls before the fire end and is ignored, so only one sound plays.
        Do("click Fire", "click Fire");
        Assert.Equal(1, Count("sound Glock 17"));
        Assert.Equal(Enumerable.Repeat("Round", 16).Append("Casing"), Children(scene.bullets));
        Do("wait 0.2", "click Fire");
        Assert.Equal(2, Count("sound Glock 17"));
        // With 17 children, Skip(14) leaves the last three, which shows casings fill from the end
        // of the magazine.
        Assert.Equal(new[] { "Round", "Casing", "Casing" }, Children(scene.bullets).Skip(14));
    }

    [Fact]
    public void GunDataReadsTheSameWhereTheDecimalSeparatorIsAComma()
    {
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        Browse(loaded: true);
        // Under the comma culture the flash lands where it does by default, so reading gun data
        // must not depend on CurrentCulture; Dispose restores the culture.
        Assert.Equal(new Vector3(-2.5f, 0.4f, 10), scene.browse.fire.transform.position);
    }

    [Fact]
    public void AnEmptyShotgunDryFires()
    {
        Browse();
        Do("click Shotgun", "wait 1", "tap 640 360", "wait 1");
        Assert.Equal(Enumerable.Repeat("Shell", 4), Children(scene.bullets));
        // Five shots at 0.2 s apart on four shells give four gun sounds and one dry click.
        for (int i = 0; i < 5; i++)
        {
            Do("click Fire", "wait 0.2");
        }
        Assert.Equal(4, Count("sound Remington 870"));
        Assert.Equal(1, Count("sound empty"));
        Assert.Equal(Enumerable.Repeat("ShellCasing", 4), Children(scene.bullets));
    }

    [Fact]
    public void ReloadRefillsTheMagazine()
    {
        Browse(loaded: true);
        // One shot, then Reload brings the magazine back to all 17 rounds.
        Do("click Fire", "wait 0.2", "click Reload");
        Assert.Equal(Enumerable.Repeat("Round", 17), Children(scene.bullets));
        Assert.Equal(1, Count("sound reload"));
    }

    [Fact]
    public void ExitDialogOpensLinksAndQuits()
    {
        Browse();
        // Back opens the exit dialog and hides the gun. Evaluate and RateUs each open one URL
        // once.
        Do("click Evaluate", "click Back");
        Assert.True(scene.dialog.activeSelf);
        Assert.False(scene.gun.activeSelf);
        Do("click RateUs", "click BackToGame");
        Assert.False(scene.dialog.activeSelf);
        Assert.True(scene.gun.activeSelf);
        Assert.Equal(1, Count("open URL https://example.com/app"));
        Assert.Equal(1, Count("open URL https://example.com/rate"));
        // Escape also opens the dialog, and Exit sets Application.quitRequested.
        Do("key Escape");
        Assert.True(scene.dialog.activeSelf);
        Do("click Exit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TaskUnloadsAndOpensTheRangeWithTheGun()
    {
        // Loads the second gun, then opens the range. Right after Task the range camera is still
        // off, and a second later the magazine is empty and the range is open.
        Do("wait 3.5", "click Right", "wait 1", "tap 640 360", "wait 1", "click Task");
        Assert.False(scene.camera2.activeSelf);
        Do("wait 1");
        Assert.Empty(Children(scene.bullets));
        Assert.True(scene.camera2.activeSelf && scene.canvas2.activeSelf);
        Assert.False(scene.mainCanvas.activeSelf);
        // The range takes capacity, velocity, recoil and sound from the selected gun.
        Assert.Equal(new object[] { 7, 20, 4f, "Desert Eagle" }, new object[] { scene.range.Capacity, scene.range.typeVelocity, scene.range.recoil, scene.range.gunSound.name });
        Assert.Equal("7/7", scene.range.bulletText.text);
        Assert.Equal("30", scene.range.timeText.text);
        Assert.Equal("Score:0                  Best:0", scene.range.scoreText.text);
        Assert.Equal(scene.range.tyre[1].transform.position, scene.target.transform.position);
    }

    [Fact]
    public void DragTurnsTheViewWithinBoundsAndAShotKicksIt()
    {
        Range();
        // The drag on touch 2 leaves the view at pitch 15 and yaw 36. After the shot kicks the
        // pitch to 13–14.9, it settles back there by 1 s.
        Do("press 2 300 300", "drag 2 200 -100", "release 2");
        Assert.Equal(new Vector3(15, 36, 0), scene.camera2.transform.eulerAngles);
        Do("press 1 1000 200", "wait 0.1");
        Assert.Equal("16/17", scene.range.bulletText.text);
        Assert.InRange(scene.camera2.transform.eulerAngles.x, 13, 14.9f);
        Do("release 1", "wait 1");
        Assert.Equal(new Vector3(15, 36, 0), scene.camera2.transform.eulerAngles);
        // The shot missed, so the score is unchanged.
        Assert.Equal("Score:0                  Best:0", scene.range.scoreText.text);
    }

    [Fact]
    public void RecoilAcrossTheZeroAngleComesBackTheShortWay()
    {
        Range();
        scene.camera2.transform.rotation = Quaternion.Euler(new Vector3(1, 0, 0));
        // Recoil from pitch 1 crosses zero, so the angle reads 358–360.
        Do("press 1 1000 200", "release 1", "wait 0.2");
        Assert.InRange(scene.camera2.transform.eulerAngles.x, 358, 360);
        // The yaw that the jitter of a long hold leaves just below 0.
        scene.camera2.transform.rotation = Quaternion.Euler(new Vector3(scene.camera2.transform.eulerAngles.x, 359.7f, 0));
        Do("wait 0.2");
        // (y + 1) % 360 lying in 0–2 means the yaw stays within a degree of 0 rather than swinging
        // the long way round.
        Assert.InRange((scene.camera2.transform.eulerAngles.y + 1) % 360, 0, 2);
        Do("wait 0.5");
        Assert.Equal(new Vector3(1, 0, 0), scene.camera2.transform.eulerAngles);
    }

    [Fact]
    public void HeldFireEmptiesTheMagazineLabelThenClicks()
    {
        Do("wait 3.5", "click Right", "wait 1", "click Task", "wait 0.1");
        // Yaw 30 points the view away, so every shot misses and only the counts are tested.
        scene.camera2.transform.rotation = Quaternion.Euler(new Vector3(10, 30, 0));
        // A 3 s hold fires all 7 rounds, then one dry click.
        Do("press 1 1000 200", "wait 3", "release 1");
        Assert.Equal("0/7", scene.range.bulletText.text);
        Assert.Equal(7, Count("sound Desert Eagle"));
        Assert.Equal(1, Count("sound empty"));
    }

    [Fact]
    public void RingsScoreByDistanceFromTheCentre()
    {
        Range();
        // Reads the private currentTargetHit on touchScript by reflection.
        FieldInfo points = typeof(touchScript).GetField("currentTargetHit", BindingFlags.NonPublic | BindingFlags.Instance);
        int PointsAt(float offset)
        {
            // Reset before each shot, so each value is that shot's points alone.
            points.SetValue(scene.range, 0);
            ShootAt(offset);
            return (int)points.GetValue(scene.range);
        }
        // Offsets 0.15 to 0.45 score 5 down to 2, and 0.6 falls outside every ring and scores 0.
        Assert.Equal(new[] { 5, 4, 3, 2, 0 }, new[] { 0.15f, 0.25f, 0.35f, 0.45f, 0.6f }.Select(PointsAt));
    }

    [Fact]
    public void TenTargetPointsScoreAndMoveTheTargetToAnyOtherTyre()
    {
        Range();
        // Seeded with x = 0, which counts as one of the three places.
        HashSet<float> places = new HashSet<float> { 0 };
        int hits = 0;
        // The 20-hit cap bounds the loop if the target keeps landing on places already seen.
        while (places.Count < 3 && hits < 20)
        {
            Vector3 before = scene.target.transform.position;
            ShootAt(before.x);
            hits++;
            Do("wait 0.5");
            // The target stays put for 0.5 s after a hit and has moved by 1.5 s.
            Assert.Equal(before, scene.target.transform.position);
            Do("wait 1");
            Assert.NotEqual(before, scene.target.transform.position);
            places.Add(scene.target.transform.position.x);
        }
        Assert.Equal(3, places.Count);
        // Every loop hit scores one, so score and best both equal hits.
        Assert.Equal($"Score:{hits}                  Best:{hits}", scene.range.scoreText.text);
    }

    [Fact]
    public void RoundEndShowsTheScoreAndKeepsTheBestAcrossARestart()
    {
        // A one-second round, set before the range opens.
        scene.range.time = 1;
        Range();
        ShootAt(0);
        Do("click RangeReload");
        Assert.Equal("17/17", scene.range.bulletText.text);
        // By 2.5 s the round is over and the result panel shows.
        Do("wait 2.5");
        Assert.True(scene.range.panal.activeSelf);
        Assert.Equal("Score:1                  Best:1", scene.range.smallScoreText.text);
        Do("click Redo");
        Assert.False(scene.range.panal.activeSelf);
        // Redo resets the score and time but keeps the best.
        Assert.Equal("Score:0                  Best:1", scene.range.scoreText.text);
        Assert.Equal("1", scene.range.timeText.text);

        // The rebuilt scene still shows best 1, so the best was saved.
        scene = Scene.Build();
        Range();
        Assert.Equal("Score:0                  Best:1", scene.range.scoreText.text);
    }

    [Fact]
    public void ALowerScoreLeavesTheSavedBest()
    {
        // A saved best of 5 that the round's score of 1 must not replace.
        PlayerPrefs.SetInt("best", 5);
        PlayerPrefs.Save();
        scene.range.time = 1;
        Range();
        ShootAt(0);
        Do("wait 2.5");
        Assert.Equal("Score:1                  Best:5", scene.range.smallScoreText.text);
        scene = Scene.Build();
        Assert.Equal(5, PlayerPrefs.GetInt("best"));
    }

    [Fact]
    public void ResumeAndEscapeLeaveTheRangeWithAnAdAndNoLoad()
    {
        Range();
        // Both ways of leaving return to the main canvas with one more ad and image state 0. The
        // range is reopened for the next pass.
        foreach (string leave in new[] { "click Resume", "key Escape" })
        {
            int ads = Count("interstitial ad shown");
            Do(leave, "wait 1");
            Assert.True(scene.mainCanvas.activeSelf);
            Assert.False(scene.camera2.activeSelf || scene.canvas2.activeSelf);
            Assert.Equal(ads + 1, Count("interstitial ad shown"));
            Assert.Equal(0, scene.image.GetComponent<Animator>().GetInteger("state"));
            Do("click Task", "wait 0.1");
        }
    }

    [Fact]
    public void ShareSendsTheAppLinkToFacebook()
    {
        Browse();
        Do("click Share");
        // Takes the text after the first "share result :" line.
        string result = output.ToString().Split("share result :\n")[1];
        Assert.Contains("\"url\":\"https://example.com/app\"", result);
        Assert.Contains("\"shareType\":4", result);
    }

    [Fact]
    public void ScoreShareSharesAScreenshotHalfASecondLater()
    {
        // With zero time the round ends at once, so the score panel and ScoreShare are ready by
        // 1.5 s.
        scene.range.time = 0;
        Range();
        Do("wait 1.5", "click ScoreShare");
        // The screenshot is written right away, but the share only happens 0.5 s later, absent at
        // 0.4 s and present at 0.6 s.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "screen.png")));
        Do("wait 0.4");
        Assert.DoesNotContain("share result", output.ToString());
        Do("wait 0.2");
        string result = output.ToString().Split("share result :\n")[1];
        Assert.Contains("screen.png\"", result);
        Assert.Contains("\"shareType\":2", result);
    }
}
