// Each job run from the example's scene and commands, as a user runs them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine objects, PlayerPrefs and Console output are process-wide, so the assembly turns off
/// parallel test runs and every test rebuilds them in its constructor.
/// </summary>
public class GameTests {
    readonly StringWriter output = new StringWriter();

    public GameTests() {
        // Each test starts with no saved score, tombs or completion flag, and its console output,
        // including the "play" lines, is captured for assertions.
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
        Example.Start(1920, 1080);
    }

    /// <summary>
    /// Commands run in order, and only the status after the last one is returned.
    /// </summary>
    static string Run(params string[] commands) {
        foreach (var command in commands) Example.Run(command);
        return Example.Status();
    }

    /// <summary>
    /// Per SpaceOnTheTitleShakesTurnsToTheGameAndKicksTheWorker, the title turns into the game
    /// between 59 and 89 waits after Space, so 150 leaves margin.
    /// </summary>
    static string StartGame() => Run("wait 500", "press Space", "wait 150");
    static GameCtrl Game => GameObject.Find("System").GetComponent<GameCtrl>();
    static Transform Body => GameObject.Find("Body").transform;
    static string Animation => Body.GetComponent<Animator>().runtimeAnimatorController.name;
    static float Bar(string name) => GameObject.Find(name).GetComponent<Slider>().value;
    static string Message => GameObject.Find("Message").GetComponent<Text>().text;

    [Fact]
    public void IntroTurnsTheBackgroundThenTheLogoFallsToTheTitle() {
        Run("press Space", "wait 250");
        Assert.Equal(0, GameObject.Find("BgSprite").transform.rotation.eulerAngles.z);
        Assert.NotNull(GameObject.Find("Letter"));
        // Main reads its commands from Console.In, and its status line lands in the captured
        // output.
        Console.SetIn(new StringReader("wait 499\n"));
        Example.Main(new string[0]);
        Assert.EndsWith("t=8.32 title life=120 work=0 shop=0 score=0000 msg=\"PRESS SPACE\" player=0.00,-0.75 tombs=0\n", output.ToString());
        Assert.Null(GameObject.Find("Logo"));
        Assert.Contains("play title song", output.ToString());
    }

    [Fact]
    public void SpaceOnTheTitleShakesTurnsToTheGameAndKicksTheWorker() {
        // At 59 waits after Space the status still shows the title, and 30 waits later it shows
        // the game with the starting values.
        Assert.Contains(" title ", Run("wait 500", "press Space", "wait 59"));
        Assert.Contains(" game life=120 work=0 shop=0 score=0000 msg=\"WORK ON THE LEFT\"", Run("wait 30"));
        Assert.True(GameObject.Find("BarGame").activeInHierarchy);
        Assert.True(Body.position.y > -0.75f);
    }

    [Fact]
    public void WorkerWalksJumpsDropsThroughThePlatformAndWraps() {
        StartGame();
        Assert.Equal("Idle", Animation);
        Assert.Contains("player=2.00,-0.75", Run("hold RightArrow 30"));
        Assert.Equal("Move", Animation);
        Run("hold A 15");
        // Facing left is shown by flipping localScale.x to -1, and 15 steps of A bring x from 2
        // back to about 1, half of the 30-step walk.
        Assert.Equal(-1, Body.localScale.x);
        Assert.Equal(1, Body.position.x, 0.1);
        Run("press UpArrow", "wait 10");
        Assert.Equal("Jump", Animation);
        Assert.True(Body.position.y > 1.5f);
        Run("wait 40");
        // The stub physics snaps a landing body to the floor's top plus its own half height, so
        // the y comes out exact.
        Assert.Equal(-0.75f, Body.position.y);
        var platform = GameObject.Find("Platform").GetComponent<PlatformEffector2D>();
        // DownArrow turns the platform's effector to 180, so the stub's Lands skips it and the
        // worker falls to the floor at -4, after which the offset is put back to 0.
        Run("press DownArrow");
        Assert.Equal(180, platform.rotationalOffset);
        Run("wait 60");
        Assert.Equal(-4, Body.position.y);
        Assert.Equal(0, platform.rotationalOffset);
        // Walking right long enough wraps the worker round to the far left, below x -10.
        Run("hold RightArrow 170");
        Assert.True(Body.position.x < -10);
    }

    [Fact]
    public void WorkFillsTheShopInsideTheMarkersAndSellingScores() {
        StartGame();
        // Pushing down away from the markers leaves work at 0.
        Assert.Contains("work=0 shop=0", Run("press DownArrow", "wait 60", "hold DownArrow 60"));
        Run("hold LeftArrow 180", "hold RightArrow 45", "wait 30");
        // 30 steps of pushing inside the markers give work 25.
        Assert.Contains("work=25 shop=0", Run("hold DownArrow 30"));
        Assert.Contains("play push", output.ToString());
        Run("wait 1", "press DownArrow", "wait 1");
        Assert.Contains("work=100", Run("hold DownArrow 120"));
        // Once work stops at 100, waiting turns it into shop stock, so work drops to 0 and shop is
        // no longer 0.
        var filled = Run("wait 120");
        Assert.Contains("work=0 shop=", filled);
        Assert.DoesNotContain("shop=0 ", filled);
        Run("hold RightArrow 210", "wait 30");
        var shop = Bar("Shop");
        Assert.Contains("score=0010", Run("press DownArrow"));
        // One sale raises the score by 10 and takes 250/60, about 4.17, off the shop bar.
        Assert.Equal(shop - 250 / 60f, Bar("Shop"), 0.01);
    }

    [Fact]
    public void DaysCostLifeAndDeathLeavesATombAndANewWorker() {
        StartGame();
        Run("hold RightArrow 30", "wait 500");
        // After 500 waits night_day reads 0 and the global _color is 6/14; 600 waits later life
        // has gone from 120 to 100 and _color has risen by 0.5.
        Assert.Equal(0, GameObject.Find("Main Camera").GetComponent<Dithering>().night_day);
        Assert.Equal(6 / 14f, Shader.GetGlobalFloat("_color"));
        Assert.Contains("life=100", Run("wait 600"));
        Assert.Equal(6 / 14f + 0.5f, Shader.GetGlobalFloat("_color"));
        // At life 0 the worker is gone ("player=-") and one tomb stands; it was placed at x 2,
        // where 30 steps of RightArrow had taken the worker.
        Assert.Contains("game life=0 work=0 shop=0 score=0000 msg=\"WORK ON THE LEFT\" player=- tombs=1", Run("wait 5990"));
        Assert.Contains("title life=120 work=0 shop=0 score=0000 msg=\"PRESS SPACE\" player=0.00,-0.75 tombs=1", Run("wait 120"));
        Assert.Equal(2, GameObject.Find("Tomb").transform.GetChild(0).position.x, 2);
    }

    [Fact]
    public void TitleDayTurnsSetLifeByDayAndNight() {
        // On the title, life reads 140 after 1100 waits and 120 after 600 more.
        Assert.Contains("life=140", Run("wait 1100"));
        Assert.Contains("life=120", Run("wait 600"));
    }

    [Fact]
    public void BestScoreIsSavedOnTheReturnToTheTitle() {
        StartGame();
        Run("hold RightArrow 120", "wait 60", "press DownArrow");
        Assert.Contains("score=0000", Run("hold LeftArrow 240", "press DownArrow", "wait 1", "press DownArrow", "wait 1", "hold DownArrow 120", "hold RightArrow 200"));
        Assert.Contains("score=0010", Run("press DownArrow"));
        Assert.Contains("title life=120 work=0 shop=0 score=0010", Run("wait 8000"));
        // Restarting without deleting PlayerPrefs stands for a new run, so the saved best score of
        // 10 must still show.
        Example.Start(1920, 1080);
        Assert.Contains("score=0010", Run("wait 500"));
    }

    [Fact]
    public void TombsAreRebuiltOnTheNextRunAndTheirIndexWraps() {
        // 100 saved zero positions with index 99 make the next death fill the last slot.
        PlayerPrefsX.SetFloatArray("TombPosition", new float[100]);
        PlayerPrefs.SetInt("TombIndex", 99);
        Example.Start(1920, 1080);
        StartGame();
        // The count stays at 100 after the death, and the new tomb's x of 2 is in slot 99.
        Assert.Contains("tombs=100", Run("hold RightArrow 30", "wait 8000"));
        Example.Start(1920, 1080);
        Assert.Contains("tombs=100", Run("wait 500"));
        Assert.Equal(2, PlayerPrefsX.GetFloatArray("TombPosition")[^1], 2);
        // The next tomb wraps the index from 99 round to 0, so 3 lands in the first slot.
        GameObject.Find("Tomb").GetComponent<Tomb>().TombInstantiate(3);
        Assert.Equal(3, PlayerPrefsX.GetFloatArray("TombPosition")[0]);
    }

    [Fact]
    public void JumpingFarOutBreaksTheChainAndEndsTheGameForGood() {
        StartGame();
        Run("hold RightArrow 120", "press UpArrow", "wait 5");
        // Jumping from far right first shows the warning, and walking back left brings the usual
        // message back.
        Assert.Equal("THE CHAIN PULLS", Message);
        Run("wait 40", "hold LeftArrow 90");
        Assert.Equal("WORK ON THE LEFT", Message);
        Run("hold RightArrow 90");
        var link = GameObject.Find("Link");
        // Jumps repeat until SaveLoad.complete is set, at most 30 times, so the test cannot loop
        // forever.
        for (int jump = 0; jump < 30 && !SaveLoad.complete; jump++) Run("press UpArrow", "wait 40");
        Assert.True(PlayerPrefsX.GetBool("Complete"));
        Assert.Equal("FREE AT LAST", Message);
        Assert.Equal("Complete title", Game.title.sprite.name);
        Assert.Null(Body.GetComponent<HingeJoint2D>());
        Assert.Null(GameObject.Find("Origin"));
        // On completion the hinge and the Origin object are gone and the chain link floats with
        // gravityScale 0.
        Assert.Equal(0, link.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Contains("title", Run("wait 300"));
        // The variable still holds the reference, so == null relies on the Unity-style comparison
        // that reports a destroyed object as null.
        Assert.True(link == null);
        Assert.Null(GameObject.Find("Pole"));
        Assert.Contains("play complete song", output.ToString());
        Example.Start(1920, 1080);
        // After a restart the completed save keeps the ending message and title sprite and builds
        // no chain.
        Assert.Contains("title life=120 work=0 shop=0 score=0000 msg=\"FREE AT LAST\" player=0.00,-0.75", Run("wait 500", "press Space", "wait 150"));
        Assert.Null(GameObject.Find("Link"));
        Assert.Equal("Complete title", Game.title.sprite.name);
    }

    [Fact]
    public void TypingTheResetWordAfterTheEndingClearsTheSave() {
        // Without a completed save, typing reset does nothing, and a misspelt word does nothing
        // either.
        Run("wait 500", "type reset");
        Assert.Null(GameObject.Find("Letter"));
        PlayerPrefsX.SetBool("Complete", true);
        PlayerPrefs.SetInt("MaxScore", 30);
        Example.Start(1920, 1080);
        Run("wait 500", "type rexset");
        Assert.Null(GameObject.Find("Letter"));
        Run("type reset");
        // Letter shows again once the intro restarts, and the status then shows score 0000 and
        // tombs 0, so MaxScore 30 and the completion flag are gone.
        Assert.NotNull(GameObject.Find("Letter"));
        Assert.Contains("title life=120 work=0 shop=0 score=0000 msg=\"PRESS SPACE\" player=0.00,-0.75 tombs=0", Run("wait 500"));
    }

    [Fact]
    public void MessagesCycleByTheirLength() {
        Run("wait 400");
        var shown = new List<(string text, float time)>();
        for (int frame = 0; frame < 380; frame++) {
            Engine.Step();
            // A message is recorded only when it differs from the last one, together with the time
            // it appeared.
            if (shown.Count == 0 || shown[^1].text != Message) shown.Add((Message, Time.time));
        }
        Assert.Equal(new[] { "PRESS SPACE", "TO GO TO WORK", "PRESS SPACE", "TO GO TO WORK" }, shown.ConvertAll(s => s.text));
        // Each message lasts 0.125 s per character plus 0.5 s, to within 0.03 s: "TO GO TO WORK"
        // has 13 characters, giving 2.125 s, and "PRESS SPACE" has 11, giving 1.875 s.
        Assert.Equal(13 * 0.125f + 0.5f, shown[2].time - shown[1].time, 0.03);
        Assert.Equal(11 * 0.125f + 0.5f, shown[3].time - shown[2].time, 0.03);
    }

    [Fact]
    public void TurnsShakeTheCameraAndWideScreensStretchTheScene() {
        // A 2560x1080 screen is 4/3 wider than 16:9 (2.370 / 1.778), so the background is
        // stretched by 4/3 and WorkCheck moves to -7 × 4/3 = -28/3.
        Example.Start(2560, 1080);
        Run("wait 500");
        Assert.False(Cursor.visible);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(4 / 3f, GameObject.Find("Background").transform.localScale.x, 2);
        Assert.Equal(-28 / 3f, GameObject.Find("WorkCheck").transform.position.x, 2);
        // The 60-step walk is stretched by the same 4/3, giving 5.33.
        Assert.Contains("player=5.33,", Run("hold RightArrow 60"));
        Run("press Space", "wait 20");
        var camera = Camera.main;
        // During the turn's shake the size stays near 6 but off it, and it is exactly 6 again
        // after 60 waits.
        Assert.InRange(camera.orthographicSize, 5.95f, 6.05f);
        Assert.NotEqual(6, camera.orthographicSize);
        var shake = camera.GetComponent<CamShake>();
        // StartShake(1, 0.01f, 1) is asserted to give a shakeAmount of 0.05.
        shake.StartShake(1, 0.01f, 1);
        Assert.Equal(0.05f, shake.shakeAmount);
        Run("wait 60");
        Assert.Equal(6, camera.orthographicSize);
        Application.targetFrameRate = 30;
        // Tab puts the frame rate back to 60 and leaves fullscreen with the cursor shown; a second
        // Tab goes back, and the background keeps its 4/3 by 1 scale.
        Run("press Tab");
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(Cursor.visible);
        Assert.False(Screen.fullScreen);
        Run("wait 1", "press Tab");
        Assert.False(Cursor.visible);
        Assert.True(Screen.fullScreen);
        Assert.Equal(4 / 3f, GameObject.Find("Background").transform.localScale.x, 2);
        Assert.Equal(1, GameObject.Find("Background").transform.localScale.y);
    }

    [Fact]
    public void EscapeReloadsInAGameAndQuitsOnTheTitle() {
        StartGame();
        Run("press Escape");
        Assert.NotNull(GameObject.Find("Letter"));
        Assert.Contains(" title ", Run("wait 500"));
        // Escape on the title ends Main, which prints "quit" after the last status line.
        Console.SetIn(new StringReader("wait 500\npress Escape\nwait 1\n"));
        Example.Main(new string[0]);
        Assert.EndsWith("tombs=0\nquit\n", output.ToString());
    }

    [Fact]
    public void ReturnDrivesTheGlitchAndEveryEffectRenders() {
        var glitch = GameObject.Find("Main Camera").GetComponent<Glitch>();
        Run("hold Return 2");
        // Return alone sets the vertical jump and the shake; with RightArrow it sets the jitter
        // and the colour drift instead; one step after release all four are 0.
        Assert.Equal((0f, 0.025f, 0.01f, 0f), (glitch.scanLineJitter, glitch.verticalJump, glitch.horizontalShake, glitch.colorDrift));
        Run("hold Return+RightArrow 2");
        Assert.Equal((0.25f, 0f, 0f, 0.05f), (glitch.scanLineJitter, glitch.verticalJump, glitch.horizontalShake, glitch.colorDrift));
        Run("wait 1");
        Assert.Equal((0f, 0f, 0f, 0f), (glitch.scanLineJitter, glitch.verticalJump, glitch.horizontalShake, glitch.colorDrift));
        Assert.Equal(DepthTextureMode.DepthNormals, Camera.main.depthTextureMode);
        Assert.Equal(1f, Shader.GetGlobalFloat("_gamma"));
    }
}
