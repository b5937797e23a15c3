using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's stand-in keeps its state in statics, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenTests
{
    [Fact]
    public void TitleImageCyclesItsSprites()
    {
        Program.Load("TitleScreen");
        var image = GameSceneTests.Find<Image>("Title");
        // 4 sprites over 1 s: each lasts 0.25 s, 13 frames of 0.02 s.
        Program.Run("frames 38");
        Assert.Equal("title2", image.sprite.name);
        Program.Run("frames 1");
        Assert.Equal("title3", image.sprite.name);
        Program.Run("frames 26");
        Assert.Equal("title1", image.sprite.name);
    }

    [Fact]
    public void StartLoadsTheTutorialThenTheGame()
    {
        Program.Load("TitleScreen");
        Program.Run("click Start");
        Assert.Equal("TutorialScreen", Engine.scene);
        Program.Run("click Start");
        Assert.Equal("GameScene", Engine.scene);
    }
}
