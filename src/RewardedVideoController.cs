/*
 * Adds coins to a total kept in PlayerPrefs under CoinsKey; a missing key counts as zero.
 */
using UnityEngine;

public class RewardedVideoController : MonoBehaviour
{
    public static RewardedVideoController Instance;

    public const string CoinsKey = "Coins";

    void Awake()
    {
        Instance = this;
    }

    public void AddCurrency(int value)
    {
        PlayerPrefs.SetInt(CoinsKey, PlayerPrefs.GetInt(CoinsKey) + value);
    }
}
