using System;
using System.IO;
using System.Linq;
using character;
using common;
using Core;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game's scene as the example does, with a PlayerPrefs file of its own, and plays
/// commands on it.
/// </summary>
internal static class Play
{
    public static readonly string[] Unlocked =
    {
        "press e", "choose 1", "choose 3", "choose 1", "press escape", "look 900 0", "press e", "wait 1",
    };

    public static GameScene Start(bool passIntro = true)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt"));
        var game = GameScene.Load();
        return passIntro ? game.Do("press space", "press space") : game;
    }

    public static GameScene Do(this GameScene game, params string[] commands)
    {
        foreach (var command in commands)
        {
            string report = game.Run(command);
            Assert.False(report.StartsWith("unknown") || report.StartsWith("bad"), report);
        }

        return game;
    }

    public static string[] Choices(this GameScene game) =>
        game.ShownChoices().Select(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>().text).ToArray();

    public static float Facing(this GameScene game) =>
        MathF.Round(MathF.Atan2(game.Player.transform.forward.x, game.Player.transform.forward.z) * 180f / MathF.PI, 1);
}

public class JobTests
{
    [Fact]
    public void IntroHoldsOffInteractionAndPauseUntilItsLastSlide()
    {
        var game = Play.Start(passIntro: false);
        Assert.True(IntroSlides.IsIntroPlaying);
        Assert.True(game.Slides[0].activeSelf);
        Assert.False(game.Slides[1].activeSelf);

        game.Do("press e", "press escape", "press space");
        Assert.False(DialogueManager.Instance.IsDialogueActive);
        Assert.False(SettingsMenu.Instance.IsPaused);
        Assert.True(game.Slides[1].activeSelf);

        game.Do("click 10 10", "press e");
        Assert.False(IntroSlides.IsIntroPlaying);
        Assert.All(game.Slides, s => Assert.False(s.activeSelf));
        Assert.True(DialogueManager.Instance.IsDialogueActive);
    }

    [Fact]
    public void WalkStopsAtTheCharacterAndLookKeepsPitchWithinLimits()
    {
        var game = Play.Start().Do("hold w 0.1");
        Assert.Equal(0.8f, game.Player.transform.position.z, 2);

        game.Do("hold w 2");
        Assert.InRange(game.Player.transform.position.z, 2.5f, 3f);

        game.Do("look 900 0", "hold w 0.25");
        Assert.Equal(90f, game.Facing());
        Assert.Equal(2f, game.Player.transform.position.x, 2);
        Assert.Equal(1f, game.Player.transform.position.y, 2);

        var eyes = game.Player.GetComponentInChildren<Camera>().transform;
        game.Do("look 0 -5000");
        Assert.Equal(-1f, eyes.forward.y, 3);
        game.Do("look 0 9000");
        Assert.Equal(1f, eyes.forward.y, 3);
    }

    [Fact]
    public void CrosshairShowsTheHintOnTheCharacterAndTheDotElsewhere()
    {
        var game = Play.Start();
        Assert.True(game.Hint.gameObject.activeSelf);
        Assert.False(game.Dot.gameObject.activeSelf);

        game.Do("look 1800 0", "wait 0.1");
        Assert.False(game.Hint.gameObject.activeSelf);
        Assert.True(game.Dot.gameObject.activeSelf);
    }

    [Fact]
    public void TalkShowsTheNodeAppliesAChoiceAndEscapeGivesTheControlsBack()
    {
        GameFlags.Remove("got_key");
        var game = Play.Start().Do("press e");
        Assert.Equal("Привет. Чем помочь?", game.NodeText.text);
        Assert.Equal(new[] { "Дай ключ", "Спать", "Пока" }, game.Choices());
        Assert.False(game.Player.GetComponent<Move>().canMove);
        Assert.False(game.Hint.gameObject.activeSelf || game.Dot.gameObject.activeSelf);

        game.Do("choose 1");
        Assert.True(GameFlags.Has("got_key"));
        Assert.Equal("Привет. Чем помочь?", game.NodeText.text);

        game.Do("press escape");
        Assert.False(DialogueManager.Instance.IsDialogueActive);
        Assert.False(SettingsMenu.Instance.IsPaused);
        Assert.True(game.Player.GetComponentInChildren<MouseLook>().canLook);
        game.Do("hold w 0.1");
        Assert.Equal(0.8f, game.Player.transform.position.z, 2);
    }

    [Fact]
    public void TakingTheKeyHidesItsChoiceAndShowsTheItemChoice()
    {
        var game = Play.Start().Do("press e", "choose 1");
        Assert.True(Inventory.Instance.HasItem(GameScene.KeyItem));
        Assert.Equal(new[] { "Спать", "Пока", "Открой дверь ключом" }, game.Choices());
    }

    [Fact]
    public void TheItemChoiceOpensTheDoorAndTheNextEClearsTheLock()
    {
        var game = Play.Start().Do("press e", "choose 1", "choose 3");
        Assert.True(game.Door.GetComponent<OpenDoor>().enabled);
        Assert.True(game.Door.GetComponent<Collider>().enabled);
        Assert.False(Inventory.Instance.HasItem(GameScene.KeyItem));
        Assert.Equal("Дверь открыта. Снимешь замок сам.", game.NodeText.text);
        Assert.Equal("voice_door", game.Effects.LastOneShot.name);
        Assert.Equal(0.8f, game.Effects.LastOneShotVolume, 3);

        game.Do("choose 1", "press escape", "look 900 0");
        Assert.True(game.Lock.GetComponent<Collider>().enabled);
        game.Do("press e", "wait 1");
        Assert.False(game.Lock.GetComponent<Collider>().enabled);
        Assert.True(game.Hint.gameObject.activeSelf);
    }

    [Fact]
    public void TheDoorTakesThePlayerIntoTheRoomOrBackWithEscape()
    {
        var game = Play.Start().Do(Play.Unlocked).Do("press e");
        Assert.True(game.Room.activeSelf);
        Assert.Equal(new Vector3(4.5f, 1f, 0f).ToString(), game.Player.transform.position.ToString());
        Assert.True(OpenDoor.IsChoosingAnyDoor);

        game.Do("wait 0.3", "press escape");
        Assert.Equal(new Vector3(0f, 1f, 0f).ToString(), game.Player.transform.position.ToString());
        Assert.False(OpenDoor.IsChoosingAnyDoor);
        Assert.False(SettingsMenu.Instance.IsPaused);

        game.Do("press e", "wait 0.3", "click 960 300", "wait 0.5");
        Assert.InRange(game.Player.transform.position.x, 6f, 12f);
        Assert.Equal(1f, game.Player.transform.position.y, 2);
        Assert.False(OpenDoor.IsChoosingAnyDoor);
        Assert.True(game.Player.GetComponent<Move>().canMove);
    }

    [Fact]
    public void SleepFadesAndBringsTheNextDayWithItsObjectsMusicLightAndDialogue()
    {
        var game = Play.Start().Do("press e", "choose 2", "wait 0.5");
        Assert.InRange(game.Fade.color.a, 0.5f, 1f);
        Assert.Equal(1, TimeManager.Instance.currentDay);
        Assert.False(DialogueManager.Instance.IsDialogueActive);

        game.Do("wait 2.5");
        Assert.False(game.Fade.gameObject.activeInHierarchy);
        Assert.Equal(2, TimeManager.Instance.currentDay);
        Assert.Equal("До спасения: 3 дн.", game.RescueText.text);
        Assert.True(game.DayTwoObject.activeSelf);
        Assert.Equal("music_day2", game.Music.clip.name);
        Assert.Equal("rooster", game.Effects.clip.name);
        Assert.True(game.Sun.useColorTemperature);
        Assert.Equal(3000f, game.Sun.colorTemperature);
        Assert.Equal(0.4f, game.Sun.color.b);

        game.Do("press e");
        Assert.Equal("Новый день. Спасатели всё ближе.", game.NodeText.text);
    }

    [Fact]
    public void LightningFlashesAndGoesDarkAgain()
    {
        var game = Play.Start();
        Assert.False(game.Lightning.enabled);
        for (int i = 0; i < 60 && !game.Lightning.enabled; i++)
        {
            game.Do("wait 0.1");
        }

        Assert.True(game.Lightning.enabled);
        Assert.True(game.Lightning.intensity > 0f);
        game.Do("wait 1");
        Assert.False(game.Lightning.enabled);
        Assert.Equal(1f, game.Lightning.intensity);
    }

    [Fact]
    public void PauseStopsPlayAndTheSettingsApplySaveAndComeBack()
    {
        var game = Play.Start().Do("press escape");
        Assert.True(SettingsMenu.Instance.IsPaused);
        Assert.True(game.MenuPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);

        game.Do("press e", "hold w 0.5", "look 900 0", "slider music 0.25", "slider sensitivity 2");
        Assert.False(DialogueManager.Instance.IsDialogueActive);
        Assert.Equal(new Vector3(0f, 1f, 0f).ToString(), game.Player.transform.position.ToString());
        Assert.Equal(0f, game.Facing());
        Assert.Equal(0.25f, game.Music.volume);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("MusicVolume"));

        game.Do("press escape", "look 100 0");
        Assert.False(SettingsMenu.Instance.IsPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Cursor.visible);
        Assert.Equal(20f, game.Facing());

        game = GameScene.Load();
        Assert.Equal(0.25f, game.Music.volume);
        Assert.Equal(0.25f, game.Sliders["music"].value);
    }
}
