/*
 * Checks how each tappable element reacts, using only taps, swipes and simulated time. Each test
 * starts its own game with TestGame.Start and places an element in view itself, so no test relies
 * on the tree producing that element. It then checks the sound log, textures, sprite names and
 * round state at set times. Because AudioSource.Played is one shared log, every sound count is
 * measured from the start of that game.
 */
using System.Linq;
using Assets.Sources.Scripts;
using Assets.Sources.Scripts.Controll;
using Assets.Sources.Scripts.Hollow;
using Example;
using UnityEngine;
using Xunit;

public class ElementTests
{
    /// <summary>
    /// Hands the element out as the pool does, on screen away from the swipe point.
    /// </summary>
    private static GameObject Place(ElementAnimation element, float x = 0.2f)
    {
        element.InitElement();
        element.ElementInfoObject.transform.position = new Vector3(x, 0.3f, 0);
        return element.ElementInfoObject.gameObject;
    }

    /// <summary>
    /// The hollow is set active here because, unlike Place, InitElement alone is not relied on to
    /// show it.
    /// </summary>
    private static HollowAnimation PlaceHollow(MainController game)
    {
        HollowAnimation hollow = game.HollowContainer;
        hollow.InitElement();
        hollow.HollowElementInfo.transform.position = new Vector3(0.2f, 0.3f, 0);
        hollow.HollowElementInfo.gameObject.SetActive(true);
        return hollow;
    }

    /// <summary>
    /// Counts every entry of the sound, so repeats in the same test add up, such as the second bird
    /// tap expecting 2.
    /// </summary>
    private static int Plays(string sound)
    {
        return AudioSource.Played.Count(s => s == sound);
    }

    [Theory]
    [InlineData(1, 1.2f)]
    [InlineData(-1, -1.2f)]
    public void EggTapPlaysItsSoundAndSendsTheBirdToTheMirroredSide(int mirror, float side)
    {
        MainController game = TestGame.Start();
        GameObject egg = Place(game.EggContainer);
        // The egg's x scale mirrors it. A scale of 1 is expected to send the bird to x 1.2 and a
        // scale of -1 to x -1.2, checked to two decimals.
        egg.transform.localScale = new Vector3(mirror, 1, 1);
        Host.Tap("Egg");
        Assert.Equal(1, Plays("EggSound"));
        Assert.EndsWith("EggPressed", game.EggContainer.ElementInfoObject.Element.mainTexture.name);
        Assert.True(game.EggContainer.ElementInfoObject.ClickContainer.gameObject.activeSelf);
        // The bird is marked used as soon as the egg is tapped. After 6.1 seconds it must be
        // released again, which lets another egg use it.
        Assert.True(game.BirdContainer.ElementUsed);
        Engine.Run(6.1f);
        Assert.Equal(side, game.BirdContainer.transform.position.x, 2);
        Assert.False(game.BirdContainer.ElementUsed);
    }

    [Fact]
    public void BirdFliesOnItsWaveAndATapBurstsTheFeathers()
    {
        MainController game = TestGame.Start();
        var bird = game.BirdContainer;
        // Starts the flight at x -0.5; the true argument is passed through without further checks
        // here.
        bird.BirdFly(new Vector3(-0.5f, 0, 0), true);
        Engine.Run(1.5f);
        Assert.Contains("Bird/Bird", bird.BirdHand.BirdHand.mainTexture.name);
        // A y that is not zero after 1.5 seconds shows that the bird moves on a wave, not a flat
        // line.
        Assert.NotEqual(0f, bird.transform.position.y);
        Host.Tap("BirdBody");
        Assert.Equal(1, Plays("BirdSound"));
        Assert.EndsWith("BirdTouch", bird.BirdBody.mainTexture.name);
        Assert.True(bird.BirdFeathers.activeSelf);
        Engine.Run(0.2f);
        // The touch texture lasts less than 0.2 seconds before the body goes back to its first
        // frame.
        Assert.EndsWith("Bird0", bird.BirdBody.mainTexture.name);
        var feather = Host.Find("Feather0").GetComponent<UITexture>();
        Vector3 burst = feather.transform.position;
        Engine.Run(1f);
        Assert.True(feather.alpha < 1);
        Assert.True(feather.transform.position.y < burst.y);
        Assert.NotEqual(0f, feather.transform.eulerAngles.z);
        Host.Tap("BirdBody");
        // A tap while the feathers are still out is ignored, so the count stays at 1. After a
        // further 2.2 seconds the feathers are gone and the next tap counts again.
        Assert.Equal(1, Plays("BirdSound"));
        Engine.Run(2.2f);
        Assert.False(bird.BirdFeathers.activeSelf);
        Host.Tap("BirdBody");
        Assert.Equal(2, Plays("BirdSound"));
    }

    [Fact]
    public void BugTapPlaysItsSoundAndClickAnimation()
    {
        MainController game = TestGame.Start();
        Place(game.Bug2Container);
        Host.Tap("Bug2");
        Assert.Equal(1, Plays("BugSound"));
        ClickAnimation click = game.Bug2Container.ElementInfoObject.ClickContainer;
        Assert.EndsWith("Click1", click.TextureClick.mainTexture.name);
        Engine.Run(0.2f);
        Assert.False(click.gameObject.activeSelf);
    }

    [Fact]
    public void HollowTapPlaysTheSquirrelAndLosesTheRound()
    {
        MainController game = TestGame.Start();
        // Two seconds of swiping starts a round, since the hollow's loss only shows when a round
        // is running.
        Host.Swipe(2, 48);
        HollowAnimation hollow = PlaceHollow(game);
        Host.Tap("Hollow");
        Assert.Equal(1, Plays("AccornInSound"));
        // The hollow sound follows the tap sound by at most 0.3 seconds. The round is still
        // running then and is lost by the time 1.1 seconds have passed.
        Engine.Run(0.3f);
        Assert.Equal(1, Plays("HollowSound"));
        Assert.True(game.StartedGame());
        Engine.Run(0.8f);
        Assert.Equal("DuploSquirrel7", hollow.HollowElementInfo.Full.spriteName);
        Assert.False(game.StartedGame());
    }

    [Fact]
    public void HollowWithACollectedAcornShowsTheAcornAndUsesItUp()
    {
        MainController game = TestGame.Start();
        game.AcornCollected = true;
        HollowAnimation hollow = PlaceHollow(game);
        // With an acorn collected, the hollow hides its button at once. After 0.3 seconds it shows
        // acorn frame 4 and uses up the acorn.
        Assert.False(hollow.HollowElementInfo.HollowButton.gameObject.activeSelf);
        Engine.Run(0.3f);
        Assert.Equal("DuploAcorn4", hollow.HollowElementInfo.Full.spriteName);
        Assert.False(game.AcornCollected);
    }

    [Fact]
    public void AcornTapCollectsItAndTheIconShowsFull()
    {
        MainController game = TestGame.Start();
        Host.Swipe(2, 48);
        Place(game.AcornContainer);
        Host.Tap("Acorn");
        Assert.Equal(1, Plays("AccornOutSound"));
        Assert.True(game.AcornCollected);
        // The score icon only changes on a later swipe, not at the moment the acorn is tapped.
        Host.Swipe(0.2f, 48);
        Assert.EndsWith("AcornFull", game.ScoreAcornInfo.AcornTexture.mainTexture.name);
    }

    [Fact]
    public void EveryTwoHundredPointsStartSixSecondsOfAutoAcorn()
    {
        MainController game = TestGame.Start();
        // Swipes 0.1 seconds at a time until auto acorn switches on. The score can only pass 200
        // by a few points in one step, which is why the range is 201 to 205.
        while (!game.AutoAcorn)
        {
            Host.Swipe(0.1f, 110);
        }
        Assert.InRange(int.Parse(game.GameScore.text), 201, 205);
        string icon = game.ScoreAcornInfo.AcornTexture.mainTexture.name;
        // The checks fall on either side of six seconds. At 0.16 + 5.6 = 5.76 seconds auto acorn
        // is still on, and at 6.16 seconds it is off while the round goes on.
        Host.Swipe(0.16f, 48);
        Assert.NotEqual(icon, game.ScoreAcornInfo.AcornTexture.mainTexture.name);
        Host.Swipe(5.6f, 48);
        Assert.True(game.AutoAcorn);
        Host.Swipe(0.4f, 48);
        Assert.False(game.AutoAcorn);
        Assert.True(game.StartedGame());
    }

    [Fact]
    public void RocketTapFliesTheSquirrelUpWithAStarTrail()
    {
        MainController game = TestGame.Start();
        Host.Swipe(2, 48);
        // Putting the rocket at the first right trunk slot makes it part of the tree the climb
        // reads.
        game.TreeContainer.TrunksRight[0] = Place(game.RacketaContainer);
        Host.Tap("Racketa");
        Assert.Equal(1, Plays("RacketaSound"));
        Assert.True(game.RacketFly());
        Engine.Run(0.1f);
        Assert.Contains(game.RacketaContainer.Stars, s => s.gameObject.activeSelf);
        // A bug tapped during the flight must stay silent, so taps on elements are blocked while
        // flying.
        Place(game.BugContainer, -0.2f);
        Host.Tap("Bug");
        Assert.Equal(0, Plays("BugSound"));
        int score = int.Parse(game.GameScore.text);
        // At 3.2 seconds a visible star must be near the centre of the screen. At 4.5 seconds the
        // flight and round continue and the score has risen by more than 10. By 5.0 seconds the
        // flight has ended.
        Engine.Run(3.2f);
        Assert.Contains(game.RacketaContainer.Stars, s => s.gameObject.activeSelf && Mathf.Abs(s.transform.position.x) < 0.5f && Mathf.Abs(s.transform.position.y) < 1);
        Engine.Run(1.3f);
        Assert.True(game.RacketFly());
        Assert.True(game.StartedGame());
        Assert.True(int.Parse(game.GameScore.text) > score + 10);
        Engine.Run(0.5f);
        Assert.False(game.RacketFly());
    }
}
