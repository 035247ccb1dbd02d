/*
 * Checks the scrolling scenery during a climb, the pooled foliage burst on each loss, and the hint
 * finger's timing. Objects are found by their clone names in Engine.Objects. Wrapping is detected
 * when an object's y goes up between swipes, because while climbing everything else only moves
 * down.
 */
using System.Linq;
using Assets.Sources.Scripts;
using Assets.Sources.Scripts.Controll;
using Assets.Sources.Scripts.Help;
using Example;
using UnityEngine;
using Xunit;

public class SceneryTests
{
    [Fact]
    public void CloudsBackTreesBoughsAndRecordsScrollWithTheClimb()
    {
        MainController game = TestGame.Start();
        // Adds one extra score so a record marker has something to show during the climb.
        game.Leaders.AllUsers.Add(30, "Ann");
        Host.Swipe(2, 48);
        for (int i = 0; i < 8; i++)
        {
            Host.Swipe(0.2f, 48);
            Engine.Run(0.56f);
        }
        float near = game.Clounds[0].transform.localPosition.y;
        float far = game.Clounds[2].transform.localPosition.y;
        GameObject[] backTree = Engine.Objects.Where(o => o.name == "BackTree(Clone)").ToArray();
        Vector3 back = backTree[0].transform.localPosition;
        var boughs = new System.Collections.Generic.HashSet<GameObject>(game.TreeContainer.TrunksRight);
        bool cloudWrapped = false;
        bool backWrapped = false;
        bool recordScrolled = false;
        float recordY = float.MaxValue;
        // Each fast swipe records whether cloud 0 and back tree 0 jumped back up, whether the
        // active record moved down, and which boughs passed through the right trunk.
        for (int i = 0; i < 30; i++)
        {
            float cloud = game.Clounds[0].transform.localPosition.y;
            float tree = backTree[0].transform.localPosition.y;
            Host.Swipe(0.2f, 110);
            cloudWrapped |= game.Clounds[0].transform.localPosition.y > cloud;
            backWrapped |= backTree[0].transform.localPosition.y > tree;
            boughs.UnionWith(game.TreeContainer.TrunksRight);
            GameObject record = Engine.Objects.FirstOrDefault(o => o.name == "Record(Clone)" && o.activeSelf);
            if (record != null)
            {
                recordScrolled |= record.transform.position.y < recordY;
                recordY = record.transform.position.y;
            }
            if (i == 0)
            {
                // Parallax: on the first swipe the near cloud moves further than the far one.
                Assert.True(near - game.Clounds[0].transform.localPosition.y > far - game.Clounds[2].transform.localPosition.y);
                Assert.True(backTree[0].transform.localPosition.y < back.y);
            }
        }
        Assert.True(cloudWrapped);
        Assert.True(backWrapped);
        Assert.True(recordScrolled);
        Assert.True(boughs.Count > 3);
        // The bough pool holds 18 objects in total, and exactly those held by the two trunk lists
        // are active.
        Assert.Equal(18, Engine.Objects.Count(o => o.name.StartsWith("bough_")));
        int held = game.TreeContainer.TrunksRight.Concat(game.TreeContainer.TrunksLeft).Count(o => o.name.StartsWith("bough_"));
        Assert.Equal(held, Engine.Objects.Count(o => o.name.StartsWith("bough_") && o.GetComponent<ActiveInfo>().ElementActive));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackTreeTilesStayATileApartAndTheOneOnScreenIsShown()
    {
        TestGame.Start();
        var point = new Vector2(Screen.width * 0.1f, Screen.height * 0.2f);
        for (int i = 0; i < 500; i++)
        {
            // The first frame begins the touch and every later one drags it down by 110, so the
            // tiles wrap many times over 500 frames.
            Input.touches = new[] { new Touch { fingerId = 0, position = point, deltaPosition = new Vector2(0, i == 0 ? 0 : -110), deltaTime = Engine.FrameTime, phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved } };
            Engine.Frame();
            // Only three tiles are taken and sorted by y, so the two gaps can be checked against
            // one tile height of 2048.
            GameObject[] tiles = Engine.Objects.Where(o => o.name == "BackTree(Clone)").Take(3).OrderBy(o => o.transform.localPosition.y).ToArray();
            Assert.Equal(2048f, tiles[1].transform.localPosition.y - tiles[0].transform.localPosition.y, 0);
            Assert.Equal(2048f, tiles[2].transform.localPosition.y - tiles[1].transform.localPosition.y, 0);
            if (i > 200)
            {
                // After 200 frames, the tile nearest to y 0 must always be the one shown.
                Assert.True(tiles.OrderBy(o => Mathf.Abs(o.transform.localPosition.y)).First().activeSelf);
            }
        }
    }

    [Fact]
    public void EachLossFallBurstsTheFoliage()
    {
        TestGame.Start();
        for (int round = 0; round < 2; round++)
        {
            Host.Swipe(2, 48);
            Engine.Run(1.2f);
            // Checked over two rounds, so the eight foliage pieces are released after each fall
            // and can be used again.
            Assert.Equal(8, Engine.Objects.Count(o => o.name == "Foliage(Clone)" && o.activeSelf));
            Engine.Run(2f);
            Assert.Equal(0, Engine.Objects.Count(o => o.name == "Foliage(Clone)" && o.activeSelf));
            Host.Run("call FinalWindow Hide");
        }
    }

    /// <summary>
    /// Counts the frames where Finger1 turns on, which are the start of each stroke. Carrying down
    /// through ref lets a stroke that runs across two calls count only once. If frames are 20 ms,
    /// as the fps test expects, 6 seconds is 300 frames.
    /// </summary>
    private static int Strokes(FingerAnimation finger, float seconds, ref bool down)
    {
        int strokes = 0;
        for (int i = 0; i < seconds / Engine.FrameTime; i++)
        {
            Engine.Frame();
            if (finger.Finger1.enabled && !down)
            {
                strokes++;
            }
            down = finger.Finger1.enabled;
        }
        return strokes;
    }

    [Fact]
    public void HintStrokesThreeTimesEachFingerWhenNoTouchAndNeverOverAWindow()
    {
        MainController game = TestGame.Start();
        HelpAnimationController help = game.HelpController;
        bool left = false;
        bool right = false;
        // No stroke shows in the first 1.5 seconds, and the left finger then strokes three times
        // in 6 seconds.
        Engine.Run(1.5f);
        Assert.False(help.Left.Finger1.enabled);
        Assert.Equal(3, Strokes(help.Left, 6, ref left));
        Engine.Run(2);
        // A brief still touch resets the hint. The right finger then waits longer than 8.5 seconds
        // before its three strokes.
        Host.Swipe(0.1f, 0);
        Assert.Equal(0, Strokes(help.Right, 8.5f, ref right));
        Assert.Equal(3, Strokes(help.Right, 6, ref right));
        Host.Run("call Game Settings");
        // While a window is open, no stroke shows even over 12 seconds.
        Assert.Equal(0, Strokes(help.Left, 12, ref left));
    }
}
