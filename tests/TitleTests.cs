/*
 * Drives the Title scene through the engine host and checks what a player would see. StartTitle
 * sets the device language, registers and starts the scene, and steps one frame. Each test then
 * taps, presses keys or advances time, and asserts on the fade square, the music, the active
 * scene, the quit flag, the title and choice boxes, their texts and the saved preferences.
 * EngineHost.Reset between phases gives each phase a fresh launch.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 1 and 2 run through the example start's Title scene (play/TitleScene).</summary>
public class TitleTests : EngineTest
{
    static readonly Vector2 ScreenCentre = new Vector2(540, 960);

    static void StartTitle(SystemLanguage language = SystemLanguage.English)
    {
        // The language has to be set before the scene starts, because the detection results are
        // asserted straight after StartTitle returns.
        Application.systemLanguage = language;
        TitleScene.Register();
        EngineHost.StartScene("Title");
        // One step lets the scene's start-up run, so the camera components and the language
        // detection are in place before any test reads them.
        EngineHost.Step();
    }

    static void StepUntilLoaded(string scene)
    {
        // The loop is capped at 120 frames, so a scene that never loads fails at the assert
        // instead of hanging the test.
        for (int i = 0; i < 120 && SceneManager.GetActiveScene().name != scene; i++) EngineHost.Step();
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TapFadesOutStopsTheMusicAndLoadsTheTutorialThenTheCurrentMapAndEscapeQuits()
    {
        StartTitle();
        Renderer square = Camera.main.GetComponent<levelFadeIn>().fadeSquare.GetComponent<Renderer>();
        AudioSource music = GameObject.Find("MusicController").GetComponent<AudioSource>();
        // After one second the fade-in has cleared the square to alpha 0 and the music is playing.
        EngineHost.Run(1f);
        Assert.Equal(0f, square.material.color.a);
        Assert.True(music.isPlaying);

        EngineHost.Tap(ScreenCentre);
        StepUntilLoaded("Tutorial");
        // By the time Tutorial is active, the tap has faded the square fully to opaque; the music
        // stops within two more seconds.
        Assert.Equal(1f, square.material.color.a);
        EngineHost.Run(2f);
        Assert.False(music.isPlaying);

        EngineHost.Reset();
        // With BirdCompleted set, the same tap goes to the map named in currentMap instead of
        // Tutorial.
        PlayerPrefs.SetInt("BirdCompleted", 1);
        PlayerPrefs.SetString("currentMap", "CityMap");
        StartTitle();
        EngineHost.Run(0.5f);
        EngineHost.Tap(ScreenCentre);
        StepUntilLoaded("CityMap");

        EngineHost.Reset();
        StartTitle();
        EngineHost.PressKey(KeyCode.Escape);
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void TheDeviceLanguagePicksTheTitleOrAChoiceThatATapSelectsAndASecondConfirms()
    {
        StartTitle();
        LanguageAutoDetection detection = Camera.main.GetComponent<LanguageAutoDetection>();
        // On an English device the title shows at once, and both the ENDetected flag and the
        // language EN are saved without asking.
        Assert.True(detection.titleBox.activeSelf);
        Assert.False(detection.languageChoiceBox.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("ENDetected"));
        Assert.Equal("EN", PlayerPrefs.GetString("language"));

        EngineHost.Reset();
        StartTitle(SystemLanguage.German);
        detection = Camera.main.GetComponent<LanguageAutoDetection>();
        Assert.False(detection.titleBox.activeSelf);
        Assert.Equal("Wähle deine Sprache", detection.choiceText.text);
        GameObject german = GameObject.Find("LanguageChoiceBox/MainLanguageButton");
        // The first tap only marks the button pressed, and the title stays hidden; the second tap
        // confirms the choice.
        EngineHost.Tap(german);
        Assert.True(german.GetComponent<StartChooseLanguageButton>().pressed);
        Assert.False(detection.titleBox.activeSelf);

        EngineHost.Tap(german);
        EngineHost.Run(1f);
        Assert.True(detection.titleBox.activeSelf);
        Assert.False(detection.languageChoiceBox.activeSelf);
        Assert.Equal("Am besten mit Ton spielen", detection.soundTextTMPro.text);
        Assert.Equal("Tippen, um fortzufahren", detection.tapTextTMPro.text);
        Assert.Equal("DE", PlayerPrefs.GetString("language"));
    }

    [Fact]
    public void AChoiceIsKeptOnTheNextLaunchAndEnglishOnAGermanDeviceIsNotAskedAgain()
    {
        // A unique temporary file is used for this test, and the same path is passed to both Reset
        // calls, so the second launch sees the choice made in the first.
        string file = Path.Combine(Path.GetTempPath(), "TitleTests-" + System.Guid.NewGuid() + ".json");
        EngineHost.Reset(file);
        StartTitle(SystemLanguage.German);
        GameObject german = GameObject.Find("LanguageChoiceBox/MainLanguageButton");
        EngineHost.Tap(german);
        EngineHost.Tap(german);
        EngineHost.Run(1f);

        EngineHost.Reset(file);
        StartTitle(SystemLanguage.German);
        LanguageAutoDetection detection = Camera.main.GetComponent<LanguageAutoDetection>();
        Assert.True(detection.titleBox.activeSelf);
        Assert.False(detection.languageChoiceBox.activeSelf);
        Assert.Equal("Tippen, um fortzufahren", detection.tapTextTMPro.text);

        // Resetting without the file, then deleting it, makes the German device ask again;
        // choosing English there still records DEDetected.
        EngineHost.Reset();
        File.Delete(file);
        StartTitle(SystemLanguage.German);
        GameObject english = GameObject.Find("LanguageChoiceBox/EnglishLanguageButton");
        EngineHost.Tap(english);
        EngineHost.Tap(english);
        EngineHost.Run(1f);
        detection = Camera.main.GetComponent<LanguageAutoDetection>();
        Assert.True(detection.titleBox.activeSelf);
        Assert.Equal("Tap to continue", detection.tapTextTMPro.text);
        Assert.Equal("EN", PlayerPrefs.GetString("language"));
        Assert.Equal(1, PlayerPrefs.GetInt("DEDetected"));
    }
}
