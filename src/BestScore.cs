using UnityEngine;

public class BestScore : MonoBehaviour
{
    public static BestScore Instance;

    public UILabel currentValueLabel;
    public UILabel currentScoreLabel;
    public UILabel recordLabel;

    void Awake()
    {
        Instance = this;
    }

    // The value is the mode's count: items, metres or seconds.
    public void UpdateCurrentScore(int value, int score)
    {
        currentValueLabel.text = value.ToString();
        currentScoreLabel.text = score.ToString();
    }

    // Keeps one record for each game type. Checkpoints count the time that the course took, so the
    // lower time is the record there; the other modes keep the higher count.
    public void SaveRecords(int value)
    {
        GameType gameType = TrainGame.Instance.gameType;
        string key = "Record" + gameType;
        int record = PlayerPrefs.GetInt(key, value);

        if (gameType == GameType.Checkpoints ? value < record : value > record)
        {
            record = value;
        }

        PlayerPrefs.SetInt(key, record);
        recordLabel.text = record.ToString();
    }
}
