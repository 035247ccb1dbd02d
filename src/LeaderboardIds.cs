/// <summary>
/// Constant strings naming the application package, one score leaderboard and five numbered
/// achievements, gathered in one static class so code calling the game services can refer to them
/// by name.
/// </summary>
public static class LeaderboardIds{
    public const string package_name = "com.pribero.slickclimb";
    // Leaderboard and Achievement ID's
    public const string leaderboard_slick_climb_top = "LEADERBOARD_ID_PLACEHOLDER";
    public const string achievement_n1 = "ACHIEVEMENT_N1_ID_PLACEHOLDER";
    public const string achievement_n2 = "ACHIEVEMENT_N2_ID_PLACEHOLDER";
    public const string achievement_n3 = "ACHIEVEMENT_N3_ID_PLACEHOLDER";
    public const string achievement_n4 = "ACHIEVEMENT_N4_ID_PLACEHOLDER";
    public const string achievement_n5 = "ACHIEVEMENT_N5_ID_PLACEHOLDER";
}
