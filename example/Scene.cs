// The start: it does the engine's part and no more. It builds the training scene in code, as the
// scene file would wire it, and turns commands on standard input into the button presses, triggers,
// physics and frames that the engine would deliver.
using System;
using System.Globalization;
using UnityEngine;
using EVP;

public static class Scene
{
    /// <summary>
    /// Each simulated frame lasts 0.1 s, so a wait of 4.5 seconds runs 45 frames, and
    /// Time.deltaTime in those frames is 0.1 times Time.timeScale.
    /// </summary>
    const float FrameSeconds = 0.1f;

    /// <summary>
    /// Reads the game type, the space type and the one-controller flag from the arguments,
    /// defaulting to LimitedFuel, space3D and false; only the exact word "one" turns the flag on.
    /// Enum.Parse throws on an unknown name before the loop starts, so that failure is not turned
    /// into a "bad command" line.
    /// </summary>
    public static void Main(string[] args)
    {
        Load(args.Length > 0 ? Enum.Parse<GameType>(args[0]) : GameType.LimitedFuel,
            args.Length > 1 ? Enum.Parse<SpaceType>(args[1]) : SpaceType.space3D,
            args.Length > 2 && args[2] == "one");
        Console.WriteLine(Status());

        string command;
        // ReadLine returns null when input ends, which ends the loop and the program.
        while ((command = Console.ReadLine()) != null)
        {
            // Only a parse failure or a missing or out-of-range index becomes a "bad command"
            // line: "speed" alone indexes a missing word, "speed x" fails float.Parse, and
            // "checkpoint 5" indexes past the three checkpoints. Any other exception still stops
            // the program.
            try
            {
                Console.WriteLine(Run(command));
            }
            catch (Exception error) when (error is FormatException || error is IndexOutOfRangeException)
            {
                Console.WriteLine("bad command: " + command);
            }
        }
    }

    public static void Load(GameType gameType, SpaceType spaceType, bool isOneCarController)
    {
        // LoadScene clears the registered behaviours and then runs Build, so each AddComponent
        // registers its behaviour. It then calls Awake on all of them, so every Instance field is
        // set before any Start runs.
        Engine.LoadScene(() => Build(gameType, spaceType, isOneCarController));
        // The first frame runs before the player can press anything.
        Engine.Frame(FrameSeconds);
    }

    /// <summary>
    /// Only "wait" advances frames. Every other command calls its handler and reports the state at
    /// once, so anything an Update would change shows only after a later wait.
    /// </summary>
    public static string Run(string command)
    {
        TrainGame game = TrainGame.Instance;
        // Splits on single spaces, so "move 1 2 3" gives four words. A double space yields an
        // empty word, which float.Parse rejects with a FormatException.
        string[] words = command.Split(' ');

        // Matches the whole command, so "boost on" must be exact. Something like "left " with a
        // trailing space falls through to the default branch and is reported as unknown.
        switch (command)
        {
            case "left": TrainSelect.Instance.SwitchLeft(); break;
            case "right": TrainSelect.Instance.SwitchRight(); break;
            case "load": TrainSelect.Instance.Load(); break;
            case "select": TrainSelect.Instance.ShowSelect(); break;
            case "reset": game.ResetCar(); break;
            case "camera": game.ChengeCameraState(); break;
            case "boost on": game.SetBoostTrue(); break;
            case "boost off": game.SetBoostFalse(); break;
            case "hide": game.CloseMobileInputs(); break;
            case "close": game.Close(); break;
            case "item": game.IncraseCountPickUpItems(); break;
            case "jerrycan": game.IncraseFuelValue(); break;
            case "spare": game.IncraseFuelCount(); break;
            default:
                if (words[0] == "speed")
                {
                    // Sets the speed that the game reads from the vehicle controller. Nothing
                    // moves until a wait runs frames.
                    game.carController.speed = Number(words[1]);
                }
                else if (words[0] == "move")
                {
                    // The moving body carries the arrow with it, as its child would be carried.
                    Vector3 position = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                    (game.isOneCarController ? game.carDummy : game.car).transform.position = position;
                    game.ArrowPointer.position = position;
                }
                else if (words[0] == "checkpoint")
                {
                    // The chosen checkpoint object is handed over as if its trigger had been
                    // entered, and the number is its index in the checkpoints array.
                    game.NextCheckpoint(game.checkpoints[int.Parse(words[1])]);
                }
                else if (words[0] == "wait")
                {
                    // Rounds seconds to the nearest whole frame: 0.5 gives 5 frames, while 0.04 or
                    // any negative value runs none.
                    for (int frame = (int)Math.Round(Number(words[1]) / FrameSeconds); frame > 0; frame--)
                    {
                        // Behaviours whose object is inactive get neither Start nor Update in this
                        // frame.
                        Engine.Frame(FrameSeconds);
                    }
                }
                else
                {
                    // Returns before Status, so an unknown command reports no state, and the word
                    // "unknown" appears only in this reply.
                    return "unknown command: " + command;
                }
                break;
        }

        return Status();
    }

    // One line of what the player would see.
    public static string Status()
    {
        TrainGame game = TrainGame.Instance;
        TrainSelect select = TrainSelect.Instance;
        BestScore score = BestScore.Instance;
        DroneController controller = game.droneManager.controller;

        // InvariantCulture keeps a decimal point in the fuel value, as in 0.77. The screen reads
        // "select" while the select container is active, then "game" while the game container is,
        // and otherwise "end". The countdown shows "-" unless its object is active. Boost reads
        // "off" until loading gives the drone manager a controller.
        return string.Format(CultureInfo.InvariantCulture,
            "{0} | drone {1} | countdown {2} | distance {3} | fuel {4:0.00} | spares {5} | items {6} | timer {7} | checkpoint {8} arrow {9:0} | score {10} points {11} | record {12} | coins {13} | boost {14} | camera {15}",
            select.selectContainer.activeSelf ? "select" : select.gameContainer.activeSelf ? "game" : "end",
            select.selectItems[select.itemIndex].name,
            game.countdownSprite.gameObject.activeSelf ? game.countdownSprite.sprite2D?.name : "-",
            GameUIController.Instance.distanceLabel.text,
            game.fuelSlider.value,
            game.countFuel,
            game.countPickUpItems,
            (game.isIncraseTimer ? game.timerIncreaseLabel : game.timerDecreaseLabel).text,
            game.distanceLabel.text,
            game.ArrowPointer.localEulerAngles.y,
            score.currentValueLabel.text,
            score.currentScoreLabel.text,
            score.recordLabel.text,
            PlayerPrefs.GetInt(RewardedVideoController.CoinsKey),
            controller != null && controller.boost ? "on" : "off",
            game.cameraIsInside ? "inside" : "outside");
    }

    /// <summary>
    /// InvariantCulture makes "0.5" mean one half on any locale, and text that is not a number
    /// throws a FormatException, which Main reports.
    /// </summary>
    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// An object created inactive still gets Awake at scene load, because LoadScene calls Awake on
    /// every registered behaviour. It gets no Start or Update until something activates it.
    /// </summary>
    static GameObject New(string name, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// AddComponent registers a MonoBehaviour with Engine as it is added, which is why everything
    /// must be built inside the LoadScene callback.
    /// </summary>
    static T Add<T>(string name, bool active = true) where T : Component, new()
    {
        return New(name, active).AddComponent<T>();
    }

    // Selection items, models and inside views follow one order, so one index picks from all three.
    static GameObject[] Drones(string kind)
    {
        // Three inactive objects named, for example, "Drone 1" to "Drone 3", so index 0 holds the
        // object named with 1.
        return new[] { New(kind + " 1", false), New(kind + " 2", false), New(kind + " 3", false) };
    }

    static Sprite Sprite(string name)
    {
        // Only the name is kept, and the countdown status and the tests compare against it, so "3"
        // must stay "3".
        return new Sprite { name = name };
    }

    static AudioClip Sound(string name)
    {
        // Only the name is kept; the tests compare it against "go" and "beep".
        return new AudioClip { name = name };
    }

    static void Build(GameType gameType, SpaceType spaceType, bool isOneCarController)
    {
        // TrainSelect is added first, so it comes first in Engine's list and gets its Awake, Start
        // and Update before TrainGame's in each pass.
        TrainSelect select = Add<TrainSelect>("TrainSelect");
        select.selectContainer = New("Select");
        select.gameContainer = New("Game");
        select.endGameContainer = New("EndGame");
        select.select3dContainer = New("Select3D");
        // These selection items are separate objects from the car models, and only their shared
        // order links them: selecting index 1 and loading makes carModels[1] the car outside 2D.
        select.selectItems = Drones("Drone");

        TrainGame game = Add<TrainGame>("TrainGame");
        game.gameType = gameType;
        game.spaceType = spaceType;
        game.isOneCarController = isOneCarController;

        game.carDummy = New("Dummy", false);
        // The vehicle controller sits on the dummy even when a drone model is the car, so "speed"
        // and "reset" always act on the dummy's controller.
        game.carController = game.carDummy.AddComponent<VehicleController>();
        game.carDummy.AddComponent<VehicleAudio>();
        game.carModels = Drones("Model");
        // Each model gets its own DroneController, and the drone manager takes the chosen car's
        // controller when a session loads.
        Array.ForEach(game.carModels, model => model.AddComponent<DroneController>());
        game.car = game.carModels[0];
        game.viewsCarInside = Drones("Inside");
        game.vehicleCamera = New("VehicleCamera", false);
        game.subVehicleCamera = New("SubVehicleCamera", false);
        game.resetButton = New("ResetButton", false);
        game.gameWorld = New("GameWorld", false);

        game.distanceContainer = New("DistanceContainer", false);
        game.collectedItemContainer = New("CollectedItemContainer", false);
        game.checkpointContainer = New("CheckpointContainer", false);
        game.checkpoints = new[] { New("Checkpoint 0", false), New("Checkpoint 1", false), New("Checkpoint 2", false) };
        // With the car at (0,0,20), checkpoint 0 is 30 m away. Checkpoint 1 is √(50²+20²+30²) ≈
        // 61.6 m away, shown as 62 m, and it sits at a yaw of atan2(50, 30) ≈ 59°, which is what
        // the checkpoint test expects.
        game.checkpoints[0].transform.position = new Vector3(0, 0, 50);
        game.checkpoints[1].transform.position = new Vector3(50, 20, 50);
        game.checkpoints[2].transform.position = new Vector3(50, 0, 150);
        game.ArrowPointer = New("ArrowPointer", false).transform;
        game.distanceLabel = Add<UILabel>("CheckpointDistanceLabel");
        game.timerIncreaseLabel = Add<UILabel>("TimerIncreaseLabel");

        game.fuelSlider = Add<UISlider>("FuelSlider");
        // The tests expect 20 m of driving from this full tank to leave 0.8 fuel and a slider at
        // 0.8 × 0.9 + 0.05 = 0.77. They also expect one jerrycan to add between 0.2 and 0.4, which
        // is 0.3 plus or minus 0.1.
        game.fuelValue = 1;
        game.factorFuelDecrease = 1;
        game.jerrycanValue = 0.3f;
        game.jerrycanValueRandom = 0.1f;
        game.helpFactorFuelSlider = 0.05f;
        game.fuel_On = Sprite("fuel_On");
        game.fuel_Off = Sprite("fuel_Off");
        // The three spare icons start unlit, and the tests expect the lit count to follow
        // countFuel.
        game.fuelCountUI = new[] { Add<UI2DSprite>("Fuel 1"), Add<UI2DSprite>("Fuel 2"), Add<UI2DSprite>("Fuel 3") };
        Array.ForEach(game.fuelCountUI, icon => icon.sprite2D = game.fuel_Off);

        // The timer counts up only in Checkpoints, where Status reads the increase label; in the
        // other modes it counts down from timeToGameOver.
        game.isIncraseTimer = gameType == GameType.Checkpoints;
        game.timerDecreaseLabel = Add<UILabel>("TimerDecreaseLabel");
        game.timeToGameOver = 60;

        game.isCountdown = true;
        game.timerCountdown = 4;
        // The countdown starts hidden, and the tests expect one sprite per second: 3, 2, 1, then
        // GO.
        game.countdownSprite = Add<UI2DSprite>("Countdown", false);
        game.countdownScale = game.countdownSprite.gameObject.AddComponent<TweenScale>();
        game.countdown = new[] { Sprite("3"), Sprite("2"), Sprite("1"), Sprite("GO") };
        // The tests expect "go" for the last stage and "beep" for the others.
        game.countDownSounds = new[] { Sound("go"), Sound("beep") };
        game.pickUpItemSound = Sound("pickUpItem");
        game.startEngine = Sound("startEngine");

        game.mobileControls = New("MobileControls");
        // The manager has no controller until a session loads, which is why Status checks it for
        // null.
        game.droneManager = Add<DroneNetworkManager>("DroneNetworkManager");
        game.droneCameras = New("DroneCameras", false);

        GameUIController gameUI = Add<GameUIController>("GameUIController");
        gameUI.distanceLabel = Add<UILabel>("DistanceLabel");
        gameUI.speedLabel = Add<UILabel>("SpeedLabel");
        gameUI.gearLabel = Add<UILabel>("GearLabel");

        BestScore score = Add<BestScore>("BestScore");
        score.currentValueLabel = Add<UILabel>("CurrentValueLabel");
        score.currentScoreLabel = Add<UILabel>("CurrentScoreLabel");
        score.recordLabel = Add<UILabel>("RecordLabel");

        // RewardedVideoController keeps coins in PlayerPrefs, which lives for the whole process,
        // so coins survive reloads unless cleared.
        Add<RewardedVideoController>("RewardedVideoController");
        AudioPlayer audioPlayer = Add<AudioPlayer>("AudioPlayer");
        // PlaySound calls PlayOneShot on this field, so the source must be set here; the tests
        // read its lastPlayed clip.
        audioPlayer.audioSource = audioPlayer.gameObject.AddComponent<AudioSource>();
    }
}
