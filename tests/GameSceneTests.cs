/*
 * Checks the game scene's scripts end to end. Game loads GameScene through Program, takes the cat
 * out unless asked to keep it, and hands back the Shroomba's controller; each test then drives
 * frames with Program.Run and reads state through Find. All tests share Engine's static object
 * list, so each one begins by reloading the scene. At 0.02 s a frame, the 0.3 per second base
 * drain costs 0.006 a frame, and held arrows cost 0.026.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests
{
    // The cat walks across the start, so tests that aren't about it take it out.
    public static ShroombaController Game(bool withCat = false)
    {
        Program.Load("GameScene");
        // The cat is hidden, not destroyed, so its scripts get no messages and Status lists it as
        // hidden.
        Find<Transform>("Cat").gameObject.SetActive(withCat);
        return Find<ShroombaController>("Shroomba");
    }

    /// <summary>
    /// First throws when no object has that name; a missing component gives null.
    /// </summary>
    public static T Find<T>(string name) => Engine.objects.First(o => o.name == name).GetComponent<T>();

    [Fact]
    public void ArrowsDriveTheShroombaAndDrainTheBattery()
    {
        var shroomba = Game();
        // The velocity set in one frame moves it from the next on: 50 frames at 250 × 0.02 = 5 units a second.
        Program.Run("frames 51 RightArrow");
        Assert.Equal(5f, shroomba.transform.position.x, 3);
        Assert.Equal("movingRight", shroomba.GetComponent<SpriteRenderer>().sprite.name);
        // Held arrows drain 1 a second on top of the 0.3 that every frame drains.
        Assert.Equal(100 - 51 * 0.02f * 1.3f, shroomba.battery, 2);
        Program.Run("frames 1");
        Assert.Equal("idleRight", shroomba.GetComponent<SpriteRenderer>().sprite.name);
        Program.Run("frames 2 DownArrow LeftArrow");
        Assert.Equal("movingDownLeft", shroomba.GetComponent<SpriteRenderer>().sprite.name);
        // W A S D are on the same axes and drain alike.
        float battery = shroomba.battery;
        Program.Run("frames 10 W");
        Assert.Equal("movingUp", shroomba.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(battery - 10 * 0.02f * 1.3f, shroomba.battery, 2);
    }

    [Fact]
    public void EmptyBatteryStopsTheShroombaAndPlaysItsDeath()
    {
        var shroomba = Game();
        // Pressing P empties the battery within one frame, as the checks below show: the text, the
        // slider and the fill all reach their empty state.
        Program.Run("frames 1 P");
        Assert.Equal("0%", Find<TMPro.TextMeshProUGUI>("Battery").text);
        Assert.Equal(0, Find<Slider>("Battery").value);
        Assert.Equal(Color.clear, Find<Image>("Battery").color);
        Program.Run("frames 10 RightArrow");
        // Ten frames of RightArrow leave it at the origin, so an empty battery stops movement.
        Assert.Equal(0, shroomba.transform.position.x);
        var animator = shroomba.GetComponent<Animator>();
        Assert.True(animator.enabled);
        Assert.Equal("dyingDown", animator.state);
    }

    [Fact]
    public void FillTurnsYellowAtHalfAndRedAtAFifth()
    {
        var shroomba = Game();
        // 50.1 less one frame's 0.006 stays above 50 and green; 50 itself turns yellow.
        shroomba.battery = 50.1f;
        Program.Run("frames 1");
        Assert.Equal(new Color(0, 1, 0, 1), Find<Image>("Battery").color);
        shroomba.battery = 50;
        Program.Run("frames 1");
        Assert.Equal(Color.yellow, Find<Image>("Battery").color);
        shroomba.battery = 20;
        Program.Run("frames 1");
        Assert.Equal(Color.red, Find<Image>("Battery").color);
        // 20 less 0.006 is 19.994, shown as "19%", so the text drops the fraction.
        Assert.Equal("19%", Find<TMPro.TextMeshProUGUI>("Battery").text);
    }

    [Fact]
    public void StandingOnACellInfestsItAfterTheDelay()
    {
        var shroomba = Game();
        var cell = new Vector3Int(0, 0, 0);
        // 50 frames make the 1 s delay, and the cell's alpha has not fallen yet.
        Program.Run("frames 50");
        Assert.Equal(1, shroomba.tileMap.GetColor(cell).a, 3);
        // 25 more frames, half a second at rate 1, bring it down to half.
        Program.Run("frames 25");
        Assert.Equal(0.5f, shroomba.tileMap.GetColor(cell).a, 3);
        // Another second would take it to -0.5, but the alpha stops at 0, and the one cell is held
        // only once.
        Program.Run("frames 50");
        Assert.Equal(0, shroomba.tileMap.GetColor(cell).a);
        Assert.Single(shroomba.infestedTiles);
    }

    [Fact]
    public void WithNoTilemapNothingIsInfested()
    {
        var shroomba = Game();
        shroomba.tileMap = null;
        Program.Run("frames 10");
        Assert.Empty(shroomba.infestedTiles);
    }

    [Fact]
    public void MovingSporesMoreAndClickingFiresTheGun()
    {
        var shroomba = Game();
        Program.Run("frames 2 UpArrow");
        Assert.All(shroomba.movementSporeParticles, p => Assert.Equal(3.5f, p.emission.rateOverTimeMultiplier));
        Program.Run("frames 2");
        Assert.All(shroomba.movementSporeParticles, p => Assert.Equal(0.5f, p.emission.rateOverTimeMultiplier));
        // Mouse0 is pressed only in the first frame of each command, so two shots give 40
        // particles, 20 a shot.
        Program.Run("frames 1 Mouse0");
        Program.Run("frames 3 Mouse0");
        Assert.All(shroomba.gunSporeParticles, p => Assert.Equal(40, p.particleCount));
    }

    [Fact]
    public void CameraFollowsButStopsAtEdgesAndCorners()
    {
        var shroomba = Game();
        var camera = Find<Camera>("Main Camera").transform;
        Program.Run("frames 11 RightArrow");
        Assert.Equal(shroomba.transform.position.x, camera.position.x);
        // The view is 160/9 by 10 units; the right edge is at 15, the top at 7.5.
        Program.Run("frames 70 RightArrow");
        // Half the view's width is 5 × 1600 / 900 = 80/9, so the camera stops 80/9 inside the
        // right edge at 15; half its height, 5, puts the top stop at 7.5 − 5 = 2.5.
        Assert.Equal(new Vector3(15 - 80 / 9f, 0, 0), camera.position);
        Program.Run("frames 40 UpArrow");
        Assert.Equal(new Vector3(15 - 80 / 9f, 2.5f, 0), camera.position);
        Program.Run("frames 160 DownArrow LeftArrow");
        // In the same way the bottom stop is −8 + 5 = −3 and the left stop is −15 + 80/9.
        Assert.Equal(new Vector3(-15 + 80 / 9f, -3, 0), camera.position);
    }

    [Fact]
    public void CameraZoomsOutToTheOriginWhenTheBatteryIsEmpty()
    {
        Game();
        // Moving right first takes the camera off the origin, so its return to it can be measured.
        Program.Run("frames 40 RightArrow");
        Program.Run("frames 100 P");
        var camera = Find<Camera>("Main Camera");
        // assetsPPU falls from its starting 100 to 60 over the 100 frames after P, and to 50 after
        // 500 more.
        Assert.Equal(60, camera.GetComponent<PixelPerfectCamera>().assetsPPU);
        Program.Run("frames 500");
        Assert.Equal(50, camera.GetComponent<PixelPerfectCamera>().assetsPPU);
        Assert.True(camera.transform.position.x < 0.01f);
    }
}
