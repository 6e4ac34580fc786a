/// <summary>
/// Holds the constant string identifier for the quadrocopter simulator leaderboard.
/// </summary>
public static class GPGSIds {


    // leaderboard : Quadrocopter Simulator
    public const string leaderboard_vr_quadrocopter_simulator = "LEADERBOARD_ID_PLACEHOLDER";
}
