/*
 * Plays whole rounds. A swipe starts one and a loss ends it, the final window then shows the
 * score, and the record is saved only when it is beaten. The second argument to Host.Swipe is the
 * drag: positive climbs, zero holds still and negative drags down.
 */
using System.Linq;
using Assets.Sources.Scripts.Controll;
using Example;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void RoundClimbsLosesAndShowsTheScoreAndTheSavedRecord()
    {
        MainController game = TestGame.Start();
        // The loading bar must be well filled by the time the start returns.
        Assert.True(Scenes.Loading.LoaderProgres.fillAmount > 0.8f);
        Assert.False(game.StartedGame());

        Host.Swipe(3, 48);
        Assert.True(game.StartedGame());
        Assert.True(int.Parse(game.GameScore.text) > 0);
        Assert.Contains(AudioSource.Played, s => s.StartsWith("ClimbVoice"));

        Engine.Run(2);
        Assert.True(game.FinalWindow.gameObject.activeInHierarchy);
        Assert.Contains("Down2Sound", AudioSource.Played);
        // On the first round the final score is also the record, both on screen and under
        // "KeyRecord".
        Assert.Equal(game.FinalScore.text, game.RecordScore.text);
        Assert.Equal(game.FinalScore.text, PlayerPrefs.GetString("KeyRecord", string.Empty));
        Assert.True(game.FinalWindow.ScoreRecord.activeSelf);

        Host.Run("call FinalWindow Hide");
        Host.Swipe(2, 48);
        Assert.True(game.StartedGame());
        // A new round starts counting from zero, so after 2 seconds it is below the last final
        // score.
        Assert.True(int.Parse(game.GameScore.text) < int.Parse(game.FinalScore.text));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("no touch")]
    [InlineData("idle drag")]
    [InlineData("drag down")]
    public void RoundIsLostByTheLossRules(string rule)
    {
        MainController game = TestGame.Start();
        Host.Swipe(2, 48);
        // Each case stops just after the limit it tests. No touch is still alive at 0.5 seconds
        // and lost by 0.7. Holding still is alive at 1 second and lost by 1.2. Dragging down loses
        // within 0.1 seconds.
        switch (rule)
        {
            case "no touch":
                Engine.Run(0.5f);
                Assert.True(game.StartedGame());
                Engine.Run(0.2f);
                break;
            case "idle drag":
                Host.Swipe(1, 0);
                Assert.True(game.StartedGame());
                Host.Swipe(0.2f, 0);
                break;
            case "drag down":
                Host.Swipe(0.1f, -48);
                break;
        }
        Assert.False(game.StartedGame());
        Engine.Run(2);
        Assert.True(game.FinalWindow.gameObject.activeInHierarchy);
    }

    [Fact]
    public void LowerScoreKeepsTheOldRecord()
    {
        MainController game = TestGame.Start("500");
        Host.Swipe(2, 48);
        Engine.Run(2);
        Assert.Equal("500", game.RecordScore.text);
        Assert.Equal("500", PlayerPrefs.GetString("KeyRecord", string.Empty));
        // A round below the saved 500 shows the plain score panel, not the new-record one, and
        // leaves the record as it was.
        Assert.True(game.FinalWindow.Score.activeSelf);
        Assert.False(game.FinalWindow.ScoreRecord.activeSelf);
    }
}
