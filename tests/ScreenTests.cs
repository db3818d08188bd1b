/*
 * Exercises menu, pause, loading, countdown, cutscene, splash, credits, title card, scene-loading
 * and tutorial components by building them on blank objects, feeding keys through Host.Hold and
 * stepping frames. Scene changes are read back through the active scene's name. The constructor
 * registers a fixed build list whose order gives the build indices, from MainMenu at 0 through Win
 * at 5. Press is the common input step: one frame with the key down, then the key released for as
 * many frames as the caller asks. Sounds are checked through AudioSource.heard, and quitting
 * through Application.QuitRequested.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>Menus and pause, scene screens and the tutorial.</summary>
public class ScreenTests
{
    public ScreenTests()
    {
        Host.Clear();
        // This order fixes the build indices, which the Win check relies on: Win is sixth, so its
        // index is 5.
        SceneManager.SetBuildScenes("MainMenu", "Level1", "Level2", "Loading", "Credits", "Win");
    }

    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Holding for exactly one frame gives the component a single key-down. The extra frames after
    /// release let scene loads and fades settle.
    /// </summary>
    static void Press(KeyCode key, int frames = 1)
    {
        Host.Hold(key);
        Level.Run(1);
        Host.Hold();
        Level.Run(frames);
    }

    /// <summary>
    /// Creates a named object at the origin with any extra component types first, so T can find
    /// them when it is added, and returns the new T.
    /// </summary>
    static T Make<T>(string name, params System.Type[] with) where T : Component
    {
        return Level.Make(name, Vector2.zero, with).AddComponent<T>();
    }

    [Fact]
    public void MenusOpenAndCloseTheirPanelsPauseStopsTimeAndExitsToTheMainMenu()
    {
        GameObject panel = null, other = null, background = null;
        MenuSelector menu = null;
        Pause pause = null;
        Host.Build(() =>
        {
            menu = Make<MenuSelector>("Menu");
            panel = Level.Make("Panel", Vector2.zero);
            other = Level.Make("Other", Vector2.zero);
            other.SetActive(false);
            panel.AddComponent<closer>().gameObjectsToOpen = new[] { other };
            Make<ModifyAlphaThreshold>("Button", typeof(Image)).minimum = 0.5f;
            background = Level.Make("Background Image", Vector2.zero);
            pause = Make<Pause>("Pause");
            pause.audioManager = Audio("CameraOn");
            pause.pauseUI = Level.Make("PauseUI", Vector2.zero);
        });
        // One frame lets the built components run their start-up. That start-up turns vSync off
        // with a 60 fps target and sets the button image's hit-test threshold from minimum.
        Level.Run(1);
        Assert.Equal((0, 60), (QualitySettings.vSyncCount, Application.targetFrameRate));
        Assert.Equal(0.5f, GameObject.Find("Button").GetComponent<Image>().alphaHitTestMinimumThreshold);
        // Confirmation followed by UnConfirmation must leave the target closed.
        menu.Confirmation(other);
        menu.UnConfirmation(other);
        Assert.False(other.activeSelf);
        // Escape closes the panel holding closer and opens each object in gameObjectsToOpen.
        Press(KeyCode.Escape);
        Assert.False(panel.activeSelf);
        Assert.True(other.activeSelf);

        // While an object named Background Image is active, P does not pause. Only after it is
        // hidden does P show the pause UI, stop time and play CameraOn.
        Press(KeyCode.P);
        Assert.False(pause.pauseUI.activeSelf);
        background.SetActive(false);
        Press(KeyCode.P);
        Assert.True(pause.pauseUI.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "CameraOn" }, AudioSource.heard);
        pause.Resume();
        Assert.False(pause.pauseUI.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Time is stopped again to prove that ExitToMainMenu restores timeScale to 1 as it loads
        // MainMenu.
        Time.timeScale = 0f;
        pause.ExitToMainMenu();
        Level.Run(1);
        Assert.Equal(("MainMenu", 1f), (Scene, Time.timeScale));
        pause.QuitGame();
        Assert.True(Application.QuitRequested);
        // The menu loads a scene by name, and the load lands after the next frame.
        menu.LoadLevel("Level2");
        Level.Run(1);
        Assert.Equal("Level2", Scene);
    }

    [Fact]
    public void TheLoadingScreenFillsItsBarAndStartsTheNextSceneAfterTheFade()
    {
        LoadScreen screen = null;
        Host.Build(() =>
        {
            screen = Make<LoadScreen>("Bar", typeof(Slider));
            (screen.fade, screen.nextScene, screen.minLoadSpd, screen.fadeSpd) = (Make<Image>("Fade"), "Level2", 1f, 2f);
        });
        // After 20 frames the fade image's alpha is about 0.2, compared to one decimal place.
        Level.Run(20);
        Assert.Equal(0.2f, screen.fade.color.a, 1);
        // The bar can pass halfway while no scene is active yet, so the next scene is not loaded
        // before the fade.
        Assert.True(RunUntil(() => screen.GetComponent<Slider>().value > 0.5f, 60));
        Assert.Null(Scene);
        Assert.True(RunUntil(() => screen.fade.color.a > 0.9f, 60));
        // The scene switch happens only once the fade image is nearly opaque.
        Assert.True(RunUntil(() => Scene == "Level2", 30));
    }

    [Fact]
    public void CountdownCutsceneAndSplashMoveOnByTimeOrKey()
    {
        Countdown countdown = null;
        Host.Build(() => (countdown = Make<Countdown>("Countdown")).level = "Level1");
        // Without countdown set, E alone loads the level at once.
        Press(KeyCode.E);
        Assert.Equal("Level1", Scene);
        Host.Build(() => (countdown = Make<Countdown>("Countdown")).level = "Level2");
        (countdown.countdownTime, countdown.countdown) = (0.5f, true);
        // The load must not happen within 24 frames, yet it must land within three more, pinning
        // the point where the 0.5-second countdown runs out.
        Level.Run(24);
        Assert.Equal("Level1", Scene);
        Assert.True(RunUntil(() => Scene == "Level2", 3));

        Cutscene comic = null;
        Host.Build(() =>
        {
            comic = Make<Cutscene>("Comic", typeof(Animator));
            (comic.pages, comic.nextScene) = (new List<string> { "Page1", "Page2" }, "Level1");
        });
        Level.Run(1);
        // The first page plays on start. Each E press advances one page, and E on the last page
        // loads nextScene.
        Assert.Equal("Page1", comic.GetComponent<Animator>().State(0));
        Press(KeyCode.E);
        Assert.Equal("Page2", comic.GetComponent<Animator>().State(0));
        Press(KeyCode.E);
        Assert.Equal("Level1", Scene);

        Splash splash = null;
        Host.Build(() =>
        {
            splash = Make<Splash>("Splash");
            (splash.one, splash.black) = (Make<Image>("One"), Make<Image>("Black"));
            splash.two = Make<Image>("Two", typeof(Animator));
            (splash.fadeSpd, splash.delay, splash.nextScene) = (2f, 1f, "Credits");
        });
        // After 53 frames the first image is hidden and the second shows, with its animator in ASC
        // State.
        Level.Run(53);
        Assert.False(splash.one.enabled);
        Assert.True(splash.two.enabled);
        Assert.Equal("ASC State", splash.two.GetComponent<Animator>().State(0));
        // Space skips ahead: 20 frames later the black image is mostly opaque, and Credits
        // follows.
        Press(KeyCode.Space, 20);
        Assert.True(splash.black.color.a > 0.8f);
        Assert.True(RunUntil(() => Scene == "Credits", 30));
    }

    [Fact]
    public void CreditsScrollFadeTheLogoAndReturnTitleCardsPopAndTransitionsFollowTheCamera()
    {
        CreditScroll credits = null;
        Transform card = null, fol = null;
        Host.Build(() =>
        {
            credits = Make<CreditScroll>("Credits", typeof(RectTransform), typeof(Image));
            (credits.logo, credits.endPosition, credits.spd, credits.fadeSpd, credits.end) = (Make<Image>("Logo"), 100f, 500f, 1f, true);
            credits.logo.color = new Color(1f, 1f, 1f, 0f);
            var title = Make<TitleCard>("Title");
            (title.ydisplacement, title.multiplier, title.stallTime) = (10f, 2f, 1f);
            card = title.transform;
            var cam = Level.Make("Main Camera", new Vector2(3f, 4f));
            cam.tag = "MainCamera";
            fol = Make<TransitionFol>("Transition").transform;
            fol.GetComponent<TransitionFol>().offset = new Vector3(0f, 0f, 5f);
        });
        // The follower sits at the main camera's position plus offset: (3, 4, 0) plus (0, 0, 5)
        // gives (3, 4, 5).
        Level.Run(2);
        Assert.Equal(new Vector3(3f, 4f, 5f), fol.position);
        // At speed 500 the credits must reach endPosition 100 within 15 frames.
        Assert.True(RunUntil(() => credits.transform.localPosition.y >= 100f, 15));
        // The title card rises to its ydisplacement of 10, and by then the logo has begun fading
        // in.
        Assert.True(RunUntil(() => card.localPosition.y == 10f, 30));
        Assert.True(credits.logo.color.a > 0f);
        // Forty frames later the card still holds at 10 through its stall, and the logo is fully
        // opaque.
        Level.Run(40);
        Assert.Equal(10f, card.localPosition.y);
        Assert.Equal(1f, credits.logo.color.a);
        // The card then drops back to 0, and with end set the credits return to MainMenu.
        Assert.True(RunUntil(() => card.localPosition.y == 0f, 60));
        Assert.True(RunUntil(() => Scene == "MainMenu", 30));
    }

    [Fact]
    public void TheLoadSceneAssetLoadsByNameAndByBuildIndex()
    {
        // LoadScene is a ScriptableObject, so it is created as an instance rather than added to an
        // object.
        var loader = ScriptableObject.CreateInstance<LoadScene>();
        loader.LoadSpecifiedScene("Level2");
        Level.Run(1);
        // Reloading must keep the current scene, Level2.
        loader.ReloadScene();
        Level.Run(1);
        Assert.Equal("Level2", Scene);
        loader.Win();
        Level.Run(1);
        // Win loads the scene at build index 5, which is named Win.
        Assert.Equal(("Win", 5), (Scene, SceneManager.GetActiveScene().buildIndex));
        loader.StartGame();
        Level.Run(1);
        Assert.Equal("Level1", Scene);
        loader.MainMenu();
        Level.Run(1);
        Assert.Equal("MainMenu", Scene);
        loader.QuitButton();
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void TutorialPointsShowTheirTextsUntilTheTimerHidesThem()
    {
        TutorialInstructions tutorial = null;
        GameObject player = null, attack = null;
        Host.Build(() =>
        {
            // The player is a trigger box with gravity off, so it slides sideways at a steady
            // speed into the points.
            player = Level.Box("Player", Vector2.zero, Vector2.one, "Player", 7, true);
            player.AddComponent<Rigidbody2D>().gravityScale = 0f;
            tutorial = player.AddComponent<TutorialInstructions>();
            (tutorial.customTag, tutorial.texts, tutorial.audioManager) = ("Instruction", new List<string> { "Jump", "Hook" }, Audio("Speaker"));
            (tutorial.canvas, tutorial.textUI) = (Make<Canvas>("Canvas"), Make<TextMeshProUGUI>("Text"));
            // A 1-second timer named Instructions calls OffCanvas when it ends, which is what
            // hides the text again.
            Level.AddTimer(player, "Instructions", 1f, 0, tutorial.OffCanvas);
            Level.Box("Point", new Vector2(3f, 0f), Vector2.one, "Instruction", 0, false);
            attack = Level.Box("Attack", new Vector2(6f, 0f), Vector2.one, "Untagged", 0, false);
            attack.AddComponent<Animator>();
            attack.AddComponent<AttackTutorial>();
        });
        // Before any point is touched the canvas stays off, and the attack hint is already playing
        // its AttackTutorial state.
        Level.Run(2);
        Assert.False(tutorial.canvas.enabled);
        Assert.Equal("AttackTutorial", attack.GetComponent<Animator>().State(0));
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(10f, 0f);
        Assert.True(RunUntil(() => tutorial.canvas.enabled, 30));
        // With random unset, the first touch shows the first text, destroys the point and plays
        // Speaker.
        Assert.Equal("Jump", tutorial.textUI.text);
        Assert.False(GameObject.Find("Point"));
        Assert.Equal(new[] { "Speaker" }, AudioSource.heard);
        Assert.True(RunUntil(() => !tutorial.canvas.enabled, 60));
        // Once Idle is played from outside, the animator stays in Idle and is not forced back.
        attack.GetComponent<Animator>().Play("Idle");
        Level.Run(1);
        Assert.Equal("Idle", attack.GetComponent<Animator>().State(0));

        // With random set, the point survives the touch and the text may be any entry in texts.
        tutorial.random = true;
        Host.Build(() => Level.Box("Point", player.transform.position + new Vector3(3f, 0f), Vector2.one, "Instruction", 0, false));
        Assert.True(RunUntil(() => tutorial.canvas.enabled, 30));
        Assert.True(GameObject.Find("Point"));
        Assert.Contains(tutorial.textUI.text, tutorial.texts);
    }
}
