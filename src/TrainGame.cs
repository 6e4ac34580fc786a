/*
 * Runs one round of the driving game as a scene singleton. Awake freezes time, and Open(index)
 * picks the vehicle model or inside view, resets the chosen mode's state, enables the world,
 * cameras and controls, and unfreezes time. Each frame, Update plays the optional countdown and,
 * once timerCountdown reaches zero, advances the current mode. LimitedFuel tracks distance and
 * fuel, CollectedItem runs a timer, and Checkpoints runs a timer plus the distance to the next
 * checkpoint. The running score is then pushed to BestScore. GameOver is reached from an expired
 * timer, an empty tank with no spares, or the last checkpoint; it saves records, adds currency,
 * shows TrainSelect's end screen and freezes time again.
 */
using UnityEngine;
using EVP;

public class TrainGame : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; TrainSelect and other scripts reach this object through it, so only one
    /// instance should exist in the scene.
    /// </summary>
    public static TrainGame Instance;

    /// <summary>
    /// Cached in Start from GameUIController.Instance and used for the distance, speed and gear
    /// labels.
    /// </summary>
    private GameUIController GameUI;

    [Header("Game Starded?")]
    public bool isStart;

    [Header("Player")]
    public VehicleController carController;
    /// <summary>
    /// Shown instead of car when isOneCarController is set, and then used as the position for
    /// checkpoint distance.
    /// </summary>
    public GameObject carDummy;
    public GameObject car;
    /// <summary>
    /// Indexed by the selection index passed to Open, so it must have an entry at every index the
    /// selection screen can produce.
    /// </summary>
    public GameObject[] carModels;
    public GameObject carInside;
    public GameObject[] viewsCarInside;
    public GameObject vehicleCamera;
    public GameObject subVehicleCamera;
    public bool cameraIsInside;
    public GameObject resetButton;

    [Header("3D Location")]
    public GameObject gameWorld;

    [Header("Game Mods")]
    public bool isOneCarController;
    public SpaceType spaceType;
    public GameType gameType;

    [Header("Game Distance")]
    public GameObject distanceContainer;
    /// <summary>
    /// Distance covered in the current frame; UpdateDistance writes it and UpdateFuelValue reads it
    /// in the same frame, so their order in Update matters.
    /// </summary>
    private float distance;
    /// <summary>
    /// Accumulated distance, used as the score and as the currency amount in LimitedFuel.
    /// </summary>
    public float currentDistance;

    [Header("Game Collected Item")]
    public GameObject collectedItemContainer;
    public int countPickUpItems;

    [Header("Game Checkpoint")]
    public GameObject checkpointContainer;
    public GameObject[] checkpoints;
    public GameObject nextCheckpoint;
    public int nextCheckpointIndex;
    /// <summary>
    /// Counts checkpoints passed, not counting the final one; Checkpoints mode pays 100 currency
    /// for each.
    /// </summary>
    private int coutCheckPoints;

    [Header("Arrow Pointer")]
    public Transform ArrowPointer;
    public UILabel distanceLabel;
    public UILabel timerIncreaseLabel;
    public float distanceToNextChepoint;

    [Header("Car Dashboard")]
    public float carSpeed;
    public int carGear;

    [Header("Settings for Fuel")]
    public UISlider fuelSlider;
    [Range(0.0f, 1.0f)]
    public float fuelValue;
    public float factorFuelDecrease;

    public float jerrycanValue;
    public float jerrycanValueRandom;
    /// <summary>
    /// Margin kept at both ends of the fuel slider; with 0.1, a full tank shows as 0.9 and an empty
    /// one as 0.1.
    /// </summary>
    public float helpFactorFuelSlider;
    /// <summary>
    /// Spare fuel cans, from 0 to 3; the first countFuel entries of fuelCountUI show fuel_On.
    /// </summary>
    public int countFuel;

    public UI2DSprite[] fuelCountUI;
    public Sprite fuel_On;
    public Sprite fuel_Off;

    [Header("Timer")]
    public bool isIncraseTimer;
    public UILabel timerDecreaseLabel;
    public float timeToGameOver;
    /// <summary>
    /// Counts down from timeToGameOver when isIncraseTimer is false, and up from 0 otherwise; in
    /// Checkpoints it is the score.
    /// </summary>
    private float timeInSeconds;
    private int seconds;
    private int minutes;

    [Header("Countdown")]
    public bool isCountdown;
    /// <summary>
    /// Seconds left on the start countdown. Game logic waits until it is at or below 0, and
    /// Countdown keeps decreasing it to about -1 to show the final sprite.
    /// </summary>
    public float timerCountdown;
    /// <summary>
    /// Copy of the Inspector countdown taken in Awake, so each Open can restore the full countdown.
    /// </summary>
    private float countdownStartTime;

    public UI2DSprite countdownSprite;
    public TweenScale countdownScale;
    public Sprite[] countdown;

    public AudioClip[] countDownSounds;

    [Header("Game Sounds")]
    public AudioClip pickUpItemSound;
    public AudioClip startEngine;

    public GameObject mobileControls;

    // Vr controller
    public DroneNetworkManager droneManager;
    public GameObject droneCameras;

    void Awake()
    {
        Instance = this;

        // Keeps the device screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        countdownStartTime = timerCountdown;
        // With timeScale 0, Time.deltaTime is 0, so no timer, distance or fuel changes until Open
        // restores it.
        Time.timeScale = 0;
    }

    void Start()
    {
        GameUI = GameUIController.Instance;
        mobileControls.SetActive(false);
    }

    void Update()
    {
        if (isStart)
        {
            if (isCountdown) 
            {
                Countdown();
            }

            // When isCountdown is off, GameSettingsInitialization sets this to 0, so mode logic
            // starts on the first frame.
            if (timerCountdown <= 0)
            {
                if (gameType == GameType.LimitedFuel)
                {
                    UpdateDistance();
                    UpdateFuelValue();
                }
                else if (gameType == GameType.CollectedItem)
                {
                    UpdateTime();
                }
                else if (gameType == GameType.Checkpoints)
                {
                    if (isOneCarController)
                    {
                        distanceToNextChepoint = Vector3.Distance(carDummy.transform.position, nextCheckpoint.transform.position);
                    }
                    else
                    {
                        distanceToNextChepoint = Vector3.Distance(car.transform.position, nextCheckpoint.transform.position);

                    }
                    UpdateTime();
                    // The "0 m" format rounds to a whole number, so 12.6 shows as "13 m".
                    distanceLabel.text = distanceToNextChepoint.ToString("0 m");
                }

                UpdateUI();
            }
        }

        // This runs even while isStart is false, but the arrow is only active in Checkpoints mode
        // between initialization and GameOver.
        if (ArrowPointer.gameObject.activeSelf && gameType == GameType.Checkpoints) 
        {
            ArrowPointer.transform.LookAt(nextCheckpoint.transform.position, Vector3.up);
            // Keeps only the yaw from LookAt, so the arrow stays level while pointing at the
            // checkpoint.
            ArrowPointer.transform.localEulerAngles = new Vector3(0, ArrowPointer.transform.localEulerAngles.y, 0);
        }
    }

    /// <summary>
    /// Selects what to show for the chosen index by spaceType; space2D only switches the inside
    /// view and leaves car as it was. Settings are reset before the world is shown and before
    /// isStart is set, so the first Update sees fresh state.
    /// </summary>
    public void Open(int index)
    {
        if (spaceType == SpaceType.space2D)
        {
            carInside = viewsCarInside[index];
            carInside.SetActive(true);
        }
        else if (spaceType == SpaceType.space3D)
        {
            car = carModels[index];
        }
        else if (spaceType == SpaceType.space2D_and_space3D)
        {
            carInside = viewsCarInside[index];
            car = carModels[index];
        }

        if (isOneCarController)
        {
            carDummy.SetActive(true);
        }
        else
        {
            car.SetActive(true);
        }
        
        vehicleCamera.SetActive(true);

        GameSettingsInitialization();

        gameWorld.SetActive(true);

        Time.timeScale = 1;

        // Hands the chosen car object to the drone network manager.
        droneManager.CreatePlayerObject(car);

        mobileControls.SetActive(true);

		droneCameras.SetActive(true);

        isStart = true;
    }

    /// <summary>
    /// Only hides the world; isStart and Time.timeScale are left unchanged.
    /// </summary>
    public void Close()
    {
        gameWorld.SetActive(false);
    }

    //Game Timer
    void UpdateTime()
    {
        if (!isIncraseTimer)
        {
            if (timeInSeconds > 0)
            {
                timeInSeconds -= Time.deltaTime;
            }
            else
            {
                GameOver();
            }

            seconds = (int)(timeInSeconds % 60);
            minutes = (int)(timeInSeconds / 60);

            timerDecreaseLabel.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
        else
        {
            timeInSeconds += Time.deltaTime;

            seconds = (int)(timeInSeconds % 60);
            minutes = (int)(timeInSeconds / 60);

            timerIncreaseLabel.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
    }

    /// <summary>
    /// Feeds BestScore each frame with the mode's score: item count with count×100, whole distance,
    /// or whole elapsed seconds, with 0 as the second argument in the last two modes.
    /// </summary>
    void UpdateUI()
    {
        if (gameType == GameType.CollectedItem)
        {
            BestScore.Instance.UpdateCurrentScore(countPickUpItems, countPickUpItems * 100);
        }
        else if (gameType == GameType.LimitedFuel)
        {
            BestScore.Instance.UpdateCurrentScore((int)currentDistance, 0);
        }
        else if (gameType == GameType.Checkpoints)
        {
            BestScore.Instance.UpdateCurrentScore((int)timeInSeconds, 0);
        }
    }

    /// <summary>
    /// Resets the selected mode's counters, shows only that mode's HUD container, and restores or
    /// skips the start countdown.
    /// </summary>
    void GameSettingsInitialization()
    {
        if (gameType == GameType.CollectedItem)
        {
            countPickUpItems = 0;
            timeInSeconds = timeToGameOver;

            distanceContainer.SetActive(false);
            collectedItemContainer.SetActive(true);
            checkpointContainer.SetActive(false);
            ArrowPointer.gameObject.SetActive(false);
        }
        else if (gameType == GameType.LimitedFuel)
        {
            currentDistance = 0;
            fuelValue = 1;

            distanceContainer.SetActive(true);
            collectedItemContainer.SetActive(false);
            checkpointContainer.SetActive(false);
            ArrowPointer.gameObject.SetActive(false);
        }
        else if (gameType == GameType.Checkpoints)
        {
            nextCheckpointIndex = 0;
            coutCheckPoints = 0;
            timeInSeconds = 0;

            // With an empty checkpoints array, nextCheckpoint keeps whatever it held before.
            if (checkpoints.Length > 0)
            {
                nextCheckpoint = checkpoints[nextCheckpointIndex];
                nextCheckpoint.SetActive(true);
            }

            distanceContainer.SetActive(false);
            collectedItemContainer.SetActive(false);
            checkpointContainer.SetActive(true);
            ArrowPointer.gameObject.SetActive(true);

        }

        if (!isCountdown)
        {
            timerCountdown = 0;
        }
        else
        {
            timerCountdown = countdownStartTime;
        }
    }

    //Game Distance
    void UpdateDistance()
    {
        // Abs counts reversing as distance too; at a speed of 20 and a frame of 0.02 s this adds
        // 0.4.
        distance = Mathf.Abs(carController.speed * Time.deltaTime);
        currentDistance += distance;

        GameUI.UpdateDistanceLabel((int)currentDistance);
    }

    //Dashboard
    void UpdateSpeed()
    {
        carSpeed = carController.speed;

        GameUI.UpdateSpeedometer(carSpeed);
    }
    void UpdateGear()
    {
        carGear = carController.GetComponent<VehicleAudio>().simulatedGear;

        GameUI.UpdateGearLabel(carGear, carSpeed);
    }

    //Countdown Label
    void Countdown() 
    {
        // Decreasing stops once the value passes -1, so the hidden branch is all that runs from
        // then on.
        if (timerCountdown > -1)
        {
            timerCountdown -= Time.deltaTime;

            if (!countdownSprite.gameObject.activeSelf)
            {
                countdownSprite.gameObject.SetActive(true);
            }
        }

        if (timerCountdown >= 3)
        {
        }
        else if (timerCountdown >= 2)
        {
            if (countdownSprite.sprite2D != countdown[0])
            {
                countdownSprite.sprite2D = countdown[0];

                AudioPlayer.Instance.PlaySound(countDownSounds[1]);
                countdownScale.PlayForward();
            }
        }
        else if (timerCountdown >= 1)
        {
            if (countdownSprite.sprite2D != countdown[1])
            {
                countdownSprite.sprite2D = countdown[1];

                AudioPlayer.Instance.PlaySound(countDownSounds[1]);
                countdownScale.ResetToBeginning();
                countdownScale.PlayForward();
            }
        }
        else if (timerCountdown >= 0)
        {
            if (countdownSprite.sprite2D != countdown[2])
            {
                countdownSprite.sprite2D = countdown[2];

                AudioPlayer.Instance.PlaySound(countDownSounds[1]);
                countdownScale.ResetToBeginning();
                countdownScale.PlayForward();
            }
        }
        else if (timerCountdown >= -0.9f)
        {
            if (countdownSprite.sprite2D != countdown[3])
            {
                countdownSprite.sprite2D = countdown[3];

                AudioPlayer.Instance.PlaySound(countDownSounds[0]);
                countdownScale.ResetToBeginning();
                countdownScale.PlayForward();

                resetButton.SetActive(true);
            }
        }
        else
        {
            countdownSprite.gameObject.SetActive(false);
        }
    }

    //Checkpoints
    public void NextCheckpoint(GameObject currentCheckpoint)
    {
        if (currentCheckpoint == nextCheckpoint)
        {
            if (nextCheckpointIndex < checkpoints.Length - 1)
            {
                nextCheckpointIndex++;
                nextCheckpoint = checkpoints[nextCheckpointIndex];

                currentCheckpoint.SetActive(false);
                nextCheckpoint.SetActive(true);

                coutCheckPoints += 1;
            }
            else if (nextCheckpointIndex == checkpoints.Length - 1)
            {
                GameOver();
            }
        }
    }

    //Event on Button
    public void ResetCar()
    {
        carController.ResetVehicle();
    }

    //Event on Button
    public void ChengeCameraState()
    {
        if (!cameraIsInside)
        {
            vehicleCamera.SetActive(false);
            subVehicleCamera.SetActive(true);
        }
        else
        {
            vehicleCamera.SetActive(true);
            subVehicleCamera.SetActive(false);
        }

        cameraIsInside = !cameraIsInside;
    }

    //Fuel Settings
    void UpdateFuelValue()
    {
        if (fuelValue > 1)
        {
            fuelValue = 1;
        }
        else if (fuelValue <= 1 && fuelValue >= 0)
        {
            fuelValue -= distance * factorFuelDecrease * 0.01f;

            fuelSlider.value = fuelValue * (1 - helpFactorFuelSlider * 2) + helpFactorFuelSlider;
        }
        else if (fuelValue < 0)
        {
            DecraseFuelCount();
        }
    }

    /// <summary>
    /// Adds jerrycanValue plus a random offset within ±jerrycanValueRandom; any overflow above 1 is
    /// clamped by the next UpdateFuelValue.
    /// </summary>
    public void IncraseFuelValue()
    {
        fuelValue += jerrycanValue + UnityEngine.Random.Range(-jerrycanValueRandom, +jerrycanValueRandom);
    }

    /// <summary>
    /// Marks the icon at the old count as full before incrementing, so fuelCountUI needs at least 3
    /// entries.
    /// </summary>
    public void IncraseFuelCount()
    {
        if (countFuel < 3)
        {
            fuelCountUI[countFuel].sprite2D = fuel_On;
            countFuel += 1;
        }
    }

    /// <summary>
    /// Uses a spare can to refill the tank to 1; with no spares left the round ends.
    /// </summary>
    public void DecraseFuelCount()
    {
        if (countFuel > 0)
        {
            fuelCountUI[countFuel - 1].sprite2D = fuel_Off;
            countFuel -= 1;
            fuelValue = 1;
        }
        else
        {
            GameOver();
        }
    }

    //Game Collected Item
    public void IncraseCountPickUpItems()
    {
        countPickUpItems += 1;
    }

    //Game Over
    public void GameOver()
    {
        isStart = false;

        if (carDummy)
        {
            carDummy.SetActive(false);
        }

        if (car)
        {
            car.SetActive(false);
        }

        SaveRecordsByTypeGame();
        AddCurrencyByType();

        TrainSelect.Instance.ShowEndGame();

        ArrowPointer.gameObject.SetActive(false);
        mobileControls.SetActive(false);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Records the same per-mode score that UpdateUI reports, as whole numbers.
    /// </summary>
    public void SaveRecordsByTypeGame()
    {
        if (gameType == GameType.CollectedItem)
        {
            BestScore.Instance.SaveRecords(countPickUpItems);
        }
        else if (gameType == GameType.LimitedFuel)
        {
            BestScore.Instance.SaveRecords((int)currentDistance);
        }
        else if (gameType == GameType.Checkpoints)
        {
            BestScore.Instance.SaveRecords((int)timeInSeconds);
        }
    }

    /// <summary>
    /// Currency per mode: 100 per item, 1 per whole distance unit, or 100 per checkpoint passed.
    /// </summary>
    public void AddCurrencyByType()
    {
        if (gameType == GameType.CollectedItem)
        {
            RewardedVideoController.Instance.AddCurrency(countPickUpItems * 100);
        }
        else if (gameType == GameType.LimitedFuel)
        {
            RewardedVideoController.Instance.AddCurrency((int)currentDistance);
        }
        else if (gameType == GameType.Checkpoints)
        {
            RewardedVideoController.Instance.AddCurrency(coutCheckPoints * 100);
        }
    }


    /// <summary>
    /// Both boost methods forward to the drone manager's controller.
    /// </summary>
    public void SetBoostTrue(){
        droneManager.controller.SetBoost(true);
    }

    public void SetBoostFalse(){
        droneManager.controller.SetBoost(false);
    }


    public void CloseMobileInputs(){
        mobileControls.SetActive(false);
    }
}
