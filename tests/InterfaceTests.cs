/*
 * Covers the user interface around a round: windows and the back key, menu links, sound settings
 * that persist across starts, music volume during a climb, pause, button textures and the
 * frame-time display. The tests drive the game through Host commands such as "call", "back",
 * "pause" and "resume", and through direct touches. They check static test-side records such as
 * Application.QuitCalled, Application.OpenedUrls, AudioSource.Played and GUI.Drawn.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Sources.Scripts.Controll;
using Assets.Sources.Scripts.Window;
using Example;
using UnityEngine;
using Xunit;

public class InterfaceTests
{
    /// <summary>
    /// Reads the name of the texture on the named object, which the settings test checks for its on
    /// and off states.
    /// </summary>
    private static string Texture(string name)
    {
        return Host.Find(name).GetComponent<UITexture>().mainTexture.name;
    }

    [Fact]
    public void WindowsLockTheScreenReturnToThePreviousOneAndTheBackKeyClosesOrQuits()
    {
        MainController game = TestGame.Start();
        Host.Run("call Game Settings");
        Assert.True(WindowController.Instance.LockCollider.activeSelf);
        // With the settings window open, the lock collider takes the swipe, so no round starts.
        Host.Swipe(2, 48);
        Assert.False(game.StartedGame());
        Host.Run("call Game About");
        // Opening About hides Settings, and hiding About shows Settings again, so windows return
        // to the one before them.
        Assert.False(game.SettingWindow.gameObject.activeSelf);
        Host.Run("call AboutWindow Hide");
        Assert.True(game.SettingWindow.gameObject.activeInHierarchy);
        Host.Run("back");
        Assert.False(WindowController.Instance.WindowIsActive());
        Assert.False(WindowController.Instance.LockCollider.activeSelf);
        Assert.False(Application.QuitCalled);

        // With no window open, pressing back twice quits only if the presses are close together. A
        // press 2.1 seconds after the first does not quit, but the next press right after it does.
        Host.Run("back");
        Engine.Run(2.1f);
        Host.Run("back");
        Assert.False(Application.QuitCalled);
        Host.Run("back");
        Assert.True(Application.QuitCalled);
    }

    [Fact]
    public void MenuOpensTheWindowsAndTheAddresses()
    {
        MainController game = TestGame.Start();
        Host.Run("call Game About");
        Assert.True(game.AboutWindow.gameObject.activeInHierarchy);
        // The five menu items open five addresses in this order: feedback mail, store page, all
        // apps, privacy policy and terms of use.
        foreach (string item in new[] { "FeedBack", "RateUs", "AllApp", "PrivacyPolicy", "TermsOfUse" })
        {
            Host.Run("call Game " + item);
        }
        Assert.Equal(5, Application.OpenedUrls.Count);
        Assert.Equal("mailto:climb.android@neocomgames.example?subject=Problem/Question/Suggestion/(v.1.2.2)&body=", Application.OpenedUrls[0]);
        Assert.StartsWith("market://details?id=", Application.OpenedUrls[1]);
        Assert.EndsWith("/terms-of-use/", Application.OpenedUrls[4]);
    }

    [Fact]
    public void SettingsFlipMusicAndEffectsAndKeepThemForTheNextStart()
    {
        MainController game = TestGame.Start();
        Host.Run("call Game Settings");
        Host.Tap("Music");
        Host.Tap("Fx");
        Assert.EndsWith("MusicOff", Texture("Music"));
        // Vectors are compared by their text, which rounds the float parts, so tiny float
        // differences do not fail the check.
        Assert.Equal(new Vector3(64, 64, 0).ToString(), Host.Find("Fx").GetComponent<BoxCollider>().size.ToString());
        Assert.False(game.SoundFxContoll.MusicSource.isPlaying);
        Assert.False(game.SoundFxContoll.FxSource.isPlaying);
        Host.Run("call SettingWindow Hide");
        Host.Swipe(3, 48);
        Assert.True(game.StartedGame());
        // With effects off, a whole round logs no effect sounds, only the two loops started
        // earlier.
        Assert.Equal(new[] { "MusicLoop", "FxLoop" }, AudioSource.Played);

        // Clearing the static states forces the next start to read the settings back from storage
        // instead of from memory.
        MusicControll.State = null;
        FxControll.State = null;
        Host.Start(1080, 1920);
        Assert.False(Scenes.Game.SoundFxContoll.MusicSource.isPlaying);
        Host.Run("call Game Settings");
        Assert.EndsWith("FxOff", Texture("Fx"));
        Host.Tap("Fx");
        Assert.True(Scenes.Game.SoundFxContoll.FxSource.isPlaying);
    }

    [Fact]
    public void ClimbVoicesNeverRepeatAndTheMusicFallsWithHeightThenFadesBack()
    {
        MainController game = TestGame.Start();
        AudioSource music = game.SoundFxContoll.MusicSource;
        Host.Swipe(2, 48);
        float low = music.volume;
        // The music volume falls as the climb gets higher. It is below 0.5 after 2 seconds and at
        // 0.05 after 20 more seconds.
        Host.Swipe(20, 48);
        Assert.True(low < 0.5f);
        Assert.Equal(0.05f, music.volume, 3);
        string[] voices = AudioSource.Played.Where(s => s.StartsWith("ClimbVoice")).ToArray();
        Assert.True(voices.Length > 5);
        // Compares each voice with the one before it, so the same voice never plays twice in a
        // row, although one may come back later.
        for (int i = 1; i < voices.Length; i++)
        {
            Assert.NotEqual(voices[i - 1], voices[i]);
        }
        // Runs frame by frame until the final window appears, so the fade timing below is measured
        // from that moment.
        while (!game.FinalWindow.gameObject.activeInHierarchy)
        {
            Engine.Frame();
        }
        // After the loss the music fades back up. It is between 0.1 and 0.45 at 0.5 seconds and at
        // 0.5 by 1.1 seconds.
        Engine.Run(0.5f);
        Assert.InRange(music.volume, 0.1f, 0.45f);
        Engine.Run(0.6f);
        Assert.Equal(0.5f, music.volume, 3);
        game.SoundFxContoll.AnimationMusic(1f);
        Engine.Run(1.1f);
        Assert.Equal(1f, music.volume, 3);
    }

    [Fact]
    public void PauseHoldsTheRoundUntilATapAndRestartsTheHint()
    {
        MainController game = TestGame.Start();
        Host.Swipe(2, 48);
        int voices = AudioSource.Played.Count;
        Host.Run("pause");
        // Without the pause, 0.7 seconds with no touch would lose the round. Paused, it lasts 2
        // seconds and logs no new sounds.
        Engine.Run(2);
        Assert.True(game.StartedGame());
        Assert.True(game.PauseLock.activeSelf);
        Assert.Equal(voices, AudioSource.Played.Count);
        Host.Run("resume");
        Engine.Run(0.6f);
        // After resuming, the hint fingers show within 0.6 seconds even though the pause lock is
        // still up.
        Assert.True(game.HelpController.Left.Finger1.enabled || game.HelpController.Left.Finger2.enabled);
        Host.Tap("PauseLock");
        Assert.False(game.PauseLock.activeSelf);
        Assert.StartsWith("ClimbVoice", AudioSource.Played.Last());
        Host.Swipe(1, 48);
        Assert.True(game.StartedGame());
    }

    [Fact]
    public void ButtonsShowTheirPressedTextureAndThePlusButtonFlickers()
    {
        MainController game = TestGame.Start();
        Assert.Equal(1080, game.ExtraBg.TextureBg.width);
        Assert.Equal(64, game.ExtraBg.TextureBg.height);
        Host.Run("call Game About");
        var more = Host.Find("MoreGames").GetComponent<UITexture>();
        var seen = new System.Collections.Generic.List<string>();
        // 215 frames record each texture change once, which gives three normal and two flicker
        // phases.
        for (int i = 0; i < 215; i++)
        {
            Engine.Frame();
            if (seen.Count == 0 || seen.Last() != more.mainTexture.name)
            {
                seen.Add(more.mainTexture.name);
            }
        }
        Assert.Equal(new[] { "More", "MoreFlicker", "More", "MoreFlicker", "More" }, seen.Select(s => s.Split('/').Last()));

        Vector2 point = Host.ScreenPoint(more.transform.position);
        // A touch held for one second shows the pressed texture, and letting go brings back the
        // normal one.
        Input.touches = new[] { new Touch { fingerId = 1, position = point, phase = TouchPhase.Began } };
        Engine.Frame();
        Engine.Run(1);
        Assert.EndsWith("MorePressed", more.mainTexture.name);
        Input.touches = new[] { new Touch { fingerId = 1, position = point, phase = TouchPhase.Ended } };
        Engine.Frame();
        Assert.EndsWith("/More", more.mainTexture.name);
        Assert.Equal(new Vector3(64, 64, 0).ToString(), more.GetComponent<BoxCollider>().size.ToString());
    }

    [Fact]
    public void FpsDisplayDrawsTheFrameTimeEveryFrame()
    {
        TestGame.Start();
        Engine.Run(3);
        // After 3 seconds only one label has been drawn, which is the frame time and the rate
        // worked out from it.
        Assert.Equal(new[] { "20.0 ms (50 fps)" }, GUI.Drawn);
    }
}
