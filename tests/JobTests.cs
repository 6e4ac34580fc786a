/*
 * Plays whole sessions through Scene's command runner and checks what the player would see after
 * each step: selection, loading, the countdown, fuel, items, checkpoints, records and in-play
 * buttons. Each test starts from Scene.Load, which rebuilds every object and reruns Awake, so the
 * Instance properties point into the new scene. The constructor clears PlayerPrefs so coins and
 * records do not carry over from another test. Time passes only through waits of 0.1 s frames, and
 * "wait 4.5" is used to get past the half-second lead and the four one-second countdown stages.
 */
using System;
using UnityEngine;
using Xunit;

// The jobs, through the example's scene and the engine stand-in's frames, pressing what its commands
// press. Each test loads a fresh scene with no records kept; xunit runs one class's tests one at a time.
public class JobTests
{
    TrainGame Game => TrainGame.Instance;
    TrainSelect Select => TrainSelect.Instance;
    BestScore Score => BestScore.Instance;
    int Coins => PlayerPrefs.GetInt(RewardedVideoController.CoinsKey);

    public JobTests()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// A command that Scene reports as unknown fails the test, and a malformed command throws out
    /// of Scene.Run and fails it too.
    /// </summary>
    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.DoesNotContain("unknown", Scene.Run(command));
        }
    }

    /// <summary>
    /// Returns the indices of the active objects among the first three, so the result { 2 } means
    /// only the third is shown.
    /// </summary>
    static int[] Shown(GameObject[] objects)
    {
        return Array.FindAll(new[] { 0, 1, 2 }, index => objects[index].activeSelf);
    }

    /// <summary>
    /// Time.timeScale at 0 makes deltaTime zero, so later waits move nothing after the game is
    /// over.
    /// </summary>
    void AssertGameOver()
    {
        Assert.True(Select.endGameContainer.activeSelf);
        Assert.False(Select.gameContainer.activeSelf || Game.car.activeSelf || Game.carDummy.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void SelectionStepsAndWrapsAtBothEnds()
    {
        Scene.Load(GameType.LimitedFuel, SpaceType.space3D, false);
        Assert.True(Select.selectContainer.activeSelf);

        // From index 0, left wraps to 2, and right from 2 wraps back to 0.
        Run("left");
        Assert.Equal(new[] { 2 }, Shown(Select.selectItems));
        Run("right");
        Assert.Equal(new[] { 0 }, Shown(Select.selectItems));
        Run("right");
        Assert.Equal(new[] { 1 }, Shown(Select.selectItems));
        Run("left");
        Assert.Equal(new[] { 0 }, Shown(Select.selectItems));
    }

    [Theory]
    [InlineData(SpaceType.space3D, false)]
    [InlineData(SpaceType.space3D, true)]
    [InlineData(SpaceType.space2D, false)]
    [InlineData(SpaceType.space2D_and_space3D, false)]
    public void LoadStartsTheChosenDrone(SpaceType spaceType, bool isOneCarController)
    {
        Scene.Load(GameType.Checkpoints, spaceType, isOneCarController);
        Run("right", "load");

        // The space2D case keeps model 0 as the car, while the other spaces take the selected
        // model 1.
        Assert.Same(spaceType == SpaceType.space2D ? Game.carModels[0] : Game.carModels[1], Game.car);
        Assert.Same(spaceType == SpaceType.space3D ? null : Game.viewsCarInside[1], Game.carInside);
        Assert.Equal(spaceType == SpaceType.space2D, Game.viewsCarInside[1].activeSelf);
        Assert.Equal(isOneCarController, Game.carDummy.activeSelf);
        Assert.Equal(!isOneCarController, Game.car.activeSelf);
        Assert.Same(Game.car.GetComponent<DroneController>(), Game.droneManager.controller);
        Assert.False(Select.selectContainer.activeSelf || Select.select3dContainer.activeSelf || Game.distanceContainer.activeSelf);
        Assert.True(Select.gameContainer.activeSelf && Game.gameWorld.activeSelf && Game.checkpointContainer.activeSelf);
        Assert.True(Game.mobileControls.activeSelf && Game.droneCameras.activeSelf && Game.vehicleCamera.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CountdownGoesThreeTwoOneGoBeforePlay()
    {
        Scene.Load(GameType.LimitedFuel, SpaceType.space3D, false);
        // The speed is set during the countdown, and distance is expected to stay at zero until
        // GO.
        Run("load", "speed 10", "wait 0.5");
        AudioSource audio = AudioPlayer.Instance.audioSource;

        string[] stages = { "3", "2", "1", "GO" };
        for (int stage = 0; stage < 4; stage++)
        {
            // Clearing the clip makes each check see only the sound played during that second.
            audio.lastPlayed = null;
            Run("wait 1");
            Assert.Equal(stages[stage], Game.countdownSprite.sprite2D.name);
            Assert.Equal(stage == 3 ? "go" : "beep", audio.lastPlayed.name);
            Assert.Equal(stage == 3, Game.resetButton.activeSelf);
            Assert.Equal(stage == 3, Game.currentDistance > 0);
        }

        Run("wait 1");
        Assert.False(Game.countdownSprite.gameObject.activeSelf);
    }

    [Fact]
    public void FuelDrainsWithDistanceAndSpareCansRefillUntilNoneAreLeft()
    {
        Scene.Load(GameType.LimitedFuel, SpaceType.space3D, false);
        // Reversing at 20 for 1 s, which is 10 frames, counts 20 m and drains the tank from 1 to
        // 0.8.
        Run("load", "wait 4.5", "speed -20", "wait 1");
        Assert.True(Game.distanceContainer.activeSelf);
        Assert.Equal("20 m", GameUIController.Instance.distanceLabel.text);
        Assert.Equal(0.8, Game.fuelValue, 4);
        Assert.Equal(0.8 * 0.9 + 0.05, Game.fuelSlider.value, 4);

        float before = Game.fuelValue;
        Run("jerrycan");
        // The 1e-5 margin allows for float rounding around the 0.2 to 0.4 range.
        Assert.InRange(Game.fuelValue - before, 0.2 - 1e-5, 0.4 + 1e-5);
        Run("jerrycan", "wait 0.1");
        Assert.Equal(1, Game.fuelValue);

        // A fourth spare does not raise the count above three.
        Run("spare", "spare", "spare", "spare");
        Assert.Equal(3, Game.countFuel);
        Run("wait 5.5");
        Assert.Equal(2, Game.countFuel);
        Assert.Equal(new[] { true, true, false }, Array.ConvertAll(Game.fuelCountUI, icon => icon.sprite2D == Game.fuel_On));
        Assert.InRange(Game.fuelValue, 0.9, 1);

        // At speed 100 the fuel runs out within 4 s, and the coins then equal the whole metres
        // driven.
        Run("speed 100", "wait 4");
        AssertGameOver();
        Assert.Equal((int)Game.currentDistance, Coins);

        // A new session from the end screen starts with a full tank.
        Run("select", "load", "wait 4.5");
        Assert.True(Game.isStart);
    }

    [Fact]
    public void ItemsScoreAndTheTimerCountsDownToGameOver()
    {
        Scene.Load(GameType.CollectedItem, SpaceType.space3D, false);
        // Set before the session starts, so the timer shows 02:05 and ends the game within the
        // next 126 s.
        Game.timeToGameOver = 125.7f;
        Run("load", "wait 4.5", "item", "item", "wait 0.1");

        Assert.True(Game.collectedItemContainer.activeSelf);
        Assert.Equal("02:05", Game.timerDecreaseLabel.text);
        Assert.Equal("200", Score.currentScoreLabel.text);

        Run("wait 125");
        Assert.True(Game.isStart);
        Run("wait 1");
        AssertGameOver();
        Assert.Equal("00:00", Game.timerDecreaseLabel.text);
        Assert.Equal(200, Coins);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CheckpointsLeadTheArrowAndEndTheCourse(bool isOneCarController)
    {
        Scene.Load(GameType.Checkpoints, SpaceType.space3D, isOneCarController);
        // Passing checkpoint 1 out of order leaves the next index at 0, and the car at (0,0,20) is
        // 30 m from checkpoint 0.
        Run("load", "wait 4.5", "move 0 0 20", "checkpoint 1", "wait 0.1");
        Assert.Equal("30 m", Game.distanceLabel.text);
        Assert.Equal(0, Game.nextCheckpointIndex);

        Run("checkpoint 0", "wait 2");
        Assert.Equal("62 m", Game.distanceLabel.text);
        Assert.Equal(59, Game.ArrowPointer.localEulerAngles.y, 0);
        Assert.Equal(0, Game.ArrowPointer.localEulerAngles.x);
        Assert.Equal("00:02", Game.timerIncreaseLabel.text);
        Assert.False(Game.checkpoints[0].activeSelf);

        Run("checkpoint 1", "checkpoint 2");
        AssertGameOver();
        Assert.Equal(200, Coins);
    }

    [Theory]
    [InlineData(GameType.CollectedItem, "item,item,item,wait 65", "item,wait 65", 3)]
    [InlineData(GameType.Checkpoints, "wait 7,checkpoint 0,checkpoint 1,checkpoint 2", "wait 5,checkpoint 0,checkpoint 1,checkpoint 2", 1)]
    public void GameOverKeepsTheBestRecordOfTwoSessions(GameType gameType, string first, string second, int record)
    {
        // Waits of 65 s outlast the 60 s item timer. In Checkpoints, the second and shorter course
        // sets the lower record.
        Scene.Load(gameType, SpaceType.space3D, true);
        foreach (string session in new[] { first, second })
        {
            Run(("select,load," + session).Split(','));
            AssertGameOver();
        }

        Assert.Equal(record.ToString(), Score.recordLabel.text);
        // Items: 3 and 1 times 100; checkpoints: 2 passed in each session, times 100.
        Assert.Equal(400, Coins);
    }

    [Fact]
    public void ButtonsInPlay()
    {
        Scene.Load(GameType.LimitedFuel, SpaceType.space3D, false);
        // "reset" zeroes the speed, and "camera" swaps the main camera for the sub camera.
        Run("load", "speed 20", "reset", "camera");
        Assert.Equal(0, Game.carController.speed);
        Assert.True(Game.subVehicleCamera.activeSelf && !Game.vehicleCamera.activeSelf);
        Run("camera");
        Assert.True(Game.vehicleCamera.activeSelf && !Game.subVehicleCamera.activeSelf);

        Run("boost on");
        Assert.True(Game.droneManager.controller.boost);
        Run("boost off", "hide", "close");
        Assert.False(Game.droneManager.controller.boost || Game.mobileControls.activeSelf || Game.gameWorld.activeSelf);
    }
}
