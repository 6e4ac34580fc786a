using UnityEngine;
using Xunit;

// The jobs, through the example's scene and the engine stand-in's frames. Each test loads a fresh
// scene with no records kept; xunit runs the tests of one class one at a time.
public class JobTests
{
    TrainGame Game => TrainGame.Instance;
    TrainSelect Select => TrainSelect.Instance;

    public JobTests()
    {
        PlayerPrefs.DeleteAll();
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.DoesNotContain("unknown", Scene.Run(command));
        }
    }

    [Fact]
    public void FuelSessionEndsWhenTankAndSparesAreEmpty()
    {
        Scene.Load(GameType.LimitedFuel, SpaceType.space3D, false);
        Run("right", "load", "spare", "wait 4.5", "speed 100", "wait 4");

        Assert.Same(Game.carModels[1], Game.car);
        Assert.True(Select.endGameContainer.activeSelf);
        Assert.Equal(0, Game.countFuel);
        int metres = (int)Game.currentDistance;
        Assert.InRange(metres, 200, 220);
        Assert.Equal(metres.ToString(), BestScore.Instance.recordLabel.text);
        Assert.Equal(metres, PlayerPrefs.GetInt(RewardedVideoController.CoinsKey));
    }
}
