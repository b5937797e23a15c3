/*
 * Plays the game scene through Program as a player would, with the cat, terrain, plants, grass and
 * pause menu, and checks sprites, battery and positions after counted frames. Battery sums use
 * 0.006 a frame for the base drain. The last test feeds Main a list of commands through redirected
 * console streams and counts the statuses it prints.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameSceneTests;

public class PlayTests
{
    /// <summary>
    /// The name of the sprite the named object draws now.
    /// </summary>
    static string Sprite(string name) => Find<SpriteRenderer>(name).sprite.name;

    [Fact]
    public void CatWalksEachLegToAnAdjacentCorner()
    {
        Game(withCat: true);
        var cat = Find<Transform>("Cat");
        int column = 0, row = 0;
        // 75 frames run before the first leg; each leg is then checked over one frame and left to
        // run for 150 more.
        Program.Run("frames 75");
        for (int leg = 0; leg < 12; leg++)
        {
            var before = cat.position;
            Program.Run("frames 1");
            var step = cat.position - before;
            // Exactly one axis changes in the measured frame, so no leg is diagonal.
            Assert.True(step.x == 0 ^ step.y == 0);
            Assert.Equal(step.y < 0 ? "catForward" : step.y > 0 ? "catBackwards" : "catSideways", Find<Animator>("Cat").state);
            // The cat faces its walk: scale.x is 1 going right and -1 going left.
            if (step.x != 0) Assert.Equal(System.Math.Sign(step.x), cat.localScale.x);
            // From the top-left corner it stays on the square's four corners.
            column += System.Math.Sign(step.x);
            row += System.Math.Sign(step.y);
            Assert.InRange(column, 0, 1);
            Assert.InRange(row, -1, 0);
            Program.Run("frames 150");
        }
    }

    [Fact]
    public void CatHitCostsBatteryAndKnocksTheShroombaAway()
    {
        var shroomba = Game(withCat: true);
        Program.Run("frames 1");
        // At 0.5 units the gap is under 1, so the cat's box overlaps the Shroomba's 1 by 1 box at
        // the origin.
        Find<Transform>("Cat").position = new Vector3(0.5f, 0, 0);
        float battery = shroomba.battery;
        Program.Run("frames 1 RightArrow");
        // 5 for the hit plus the frame's 0.006 base drain; no arrow drain is taken in this frame.
        Assert.Equal(battery - 5 - 0.006f, shroomba.battery, 3);
        Assert.Equal("damageAnimation", Find<Animator>("Damage").state);
        Program.Run("frames 8 RightArrow");
        Assert.Equal(new Vector2(-2.5f, 0), shroomba.GetComponent<Rigidbody2D>().velocity);
        // -2.5 units a second is -0.05 a frame, and eight such frames give -0.4.
        Assert.Equal(-0.4f, shroomba.transform.position.x, 3);
        // The Damage effect sits where the Shroomba is.
        Assert.Equal(shroomba.transform.position, Find<Transform>("Damage").position);
        Program.Run("frames 5 RightArrow");
        // Back to 250 × 0.02 = 5 units a second once the knockback ends.
        Assert.Equal(5, shroomba.GetComponent<Rigidbody2D>().velocity.x);
    }

    [Fact]
    public void SporingGivesOneBonusThenShrooms()
    {
        var shroomba = Game();
        shroomba.transform.position = Find<Transform>("Log").position;
        Program.Run("frames 2");
        float battery = shroomba.battery;
        // Space pressed in one frame's Update reaches the next frame's triggers.
        Program.Run("frames 2 Space");
        Assert.Equal("LogSpored", Sprite("Log"));
        Program.Run("frames 2 Space");
        // The second spore pays 5 once, and 4 frames of base drain cost 0.024.
        Assert.Equal(battery + 5 - 0.024f, shroomba.battery, 3);
        Program.Run("frames 245");
        // 245 frames after the second spore the Log is still only spored; it shrooms within the
        // next 10.
        Assert.Equal("LogSpored", Sprite("Log"));
        Program.Run("frames 10");
        Assert.Equal("LogShroomed", Sprite("Log"));
    }

    [Fact]
    public void StandingOnAFenceOverASecondSporesItWithNoBonus()
    {
        var shroomba = Game();
        shroomba.transform.position = Find<Transform>("Fence").position;
        // After 50 frames, one second, the fence is untouched; by frame 53 it is spored.
        Program.Run("frames 50");
        Assert.Equal("Fence", Sprite("Fence"));
        Program.Run("frames 3");
        Assert.Equal("FenceSpored", Sprite("Fence"));
        // Only the base drain over 53 frames is taken, so sporing the fence gives no battery.
        Assert.Equal(100 - 53 * 0.006f, shroomba.battery, 3);
    }

    [Fact]
    public void SpaceEatsAPlant()
    {
        var shroomba = Game();
        shroomba.transform.position = Find<Transform>("Plant1").position;
        Program.Run("frames 2");
        Assert.Contains(Engine.objects, o => o.name == "Plant1");
        Program.Run("frames 2 Space");
        // 5 from the plant, less 4 frames of base drain.
        Assert.Equal(105 - 4 * 0.006f, shroomba.battery, 3);
        // Destroy takes effect at the end of its frame, so Plant1 is gone once the command ends,
        // while Plant2, two units away, is left alone.
        Assert.DoesNotContain(Engine.objects, o => o.name == "Plant1");
        Assert.Contains(Engine.objects, o => o.name == "Plant2");
    }

    [Fact]
    public void GrassSlowsTheShroombaUntilItLeaves()
    {
        var shroomba = Game();
        shroomba.transform.position = Find<Transform>("Grass").position;
        Program.Run("frames 2");
        // 210 while on the grass, and 250 again once DownArrow carries it out of the 3 by 3 box.
        Assert.Equal(210, shroomba.speed);
        Program.Run("frames 60 DownArrow");
        Assert.Equal(250, shroomba.speed);
    }

    [Fact]
    public void EscapePausesAndTheMenuResumesOrGoesBackToTheTitle()
    {
        var shroomba = Game(withCat: true);
        Program.Run("frames 10 RightArrow");
        // Escape is pressed in this command's single frame while RightArrow stays held.
        Program.Run("frames 1 RightArrow Escape");
        var menu = shroomba.GetComponent<MenuManager>();
        Assert.True(menu.paused && menu.pauseMenu.activeSelf && !menu.battery.activeSelf);
        var (position, battery, cat) = (shroomba.transform.position, shroomba.battery, Find<Transform>("Cat").position);
        Program.Run("frames 20 RightArrow");
        // 20 frames with RightArrow held change nothing while paused: not the position, the
        // battery or the cat.
        Assert.Equal((position, battery, cat), (shroomba.transform.position, shroomba.battery, Find<Transform>("Cat").position));
        Program.Run("click Resume");
        Assert.True(!menu.paused && !menu.pauseMenu.activeSelf && menu.battery.activeSelf);
        Program.Run("frames 1 Escape");
        // The second Escape unpauses, so two presses leave the game running.
        Program.Run("frames 1 Escape");
        Assert.False(menu.paused);
        Program.Run("frames 1 Escape");
        // Menu works only while the pause menu is shown, which the third Escape brings up.
        Program.Run("click Menu");
        Assert.Equal("TitleScreen", Engine.scene);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        var output = new StringWriter();
        System.Console.SetOut(output);
        // Start on the title, Start on the tutorial, Escape to show the pause menu, then Quit; the
        // final "frames 1" is never read.
        System.Console.SetIn(new StringReader("click Start\nclick Start\nframes 1 Escape\nclick Quit\nframes 1\n"));
        Program.Main();
        // The title screen's status, then one for each command up to Quit.
        Assert.Equal(5, output.ToString().Split('\n').Count(line => line.StartsWith("== ")));
    }
}
