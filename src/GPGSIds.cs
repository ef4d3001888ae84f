/// <summary>
/// Collects the achievement and leaderboard identifiers as string constants in one static class, so
/// other code names each entry by field instead of repeating the literal. Being const, each value
/// is compiled into every assembly that references it, so changing one means rebuilding those
/// callers too.
/// </summary>
public static class GPGSIds {
    /// <summary>
    /// Entries follow no order by kind or by number, so look up an existing name before adding one;
    /// every value in the class is currently distinct.
    /// </summary>
    public const string achievement_double_triangle = "ACHIEVEMENT_DOUBLE_TRIANGLE_ID";
    public const string achievement_get_a_score_of_2000 = "ACHIEVEMENT_SCORE_2000_ID";
    public const string achievement_get_a_score_of_250 = "ACHIEVEMENT_SCORE_250_ID";
    public const string achievement_get_a_score_of_500 = "ACHIEVEMENT_SCORE_500_ID";
    public const string achievement_place_100_tiles = "ACHIEVEMENT_PLACE_100_TILES_ID";
    public const string achievement_place_1000_tiles = "ACHIEVEMENT_PLACE_1000_TILES_ID";
    /// <summary>
    /// One of three leaderboard constants here; the other two hold the total triangles formed and
    /// the total tiles placed.
    /// </summary>
    public const string leaderboard_high_scores = "LEADERBOARD_HIGH_SCORES_ID";
    public const string achievement_form_5000_triangles = "ACHIEVEMENT_FORM_5000_TRIANGLES_ID";
    public const string achievement_place_5000_tiles = "ACHIEVEMENT_PLACE_5000_TILES_ID";
    public const string achievement_get_a_score_of_150 = "ACHIEVEMENT_SCORE_150_ID";
    public const string achievement_get_a_score_of_400 = "ACHIEVEMENT_SCORE_400_ID";
    public const string achievement_place_10000_tiles = "ACHIEVEMENT_PLACE_10000_TILES_ID";
    public const string achievement_place_500_tiles = "ACHIEVEMENT_PLACE_500_TILES_ID";
    public const string achievement_get_a_score_of_900 = "ACHIEVEMENT_SCORE_900_ID";
    public const string achievement_get_a_score_of_3000 = "ACHIEVEMENT_SCORE_3000_ID";
    public const string leaderboard_total_triangles_formed = "LEADERBOARD_TOTAL_TRIANGLES_FORMED_ID";
    public const string achievement_form_1000_triangles = "ACHIEVEMENT_FORM_1000_TRIANGLES_ID";
    public const string achievement_get_a_score_of_300 = "ACHIEVEMENT_SCORE_300_ID";
    public const string achievement_get_a_score_of_800 = "ACHIEVEMENT_SCORE_800_ID";
    /// <summary>
    /// Score names run from 50 up to 3000 in uneven steps, so a threshold between them, such as
    /// 1500, has no constant.
    /// </summary>
    public const string achievement_get_a_score_of_50 = "ACHIEVEMENT_SCORE_50_ID";
    public const string achievement_form_100_triangles = "ACHIEVEMENT_FORM_100_TRIANGLES_ID";
    public const string achievement_get_a_score_of_200 = "ACHIEVEMENT_SCORE_200_ID";
    public const string achievement_get_a_score_of_450 = "ACHIEVEMENT_SCORE_450_ID";
    public const string achievement_quadruple_triangle = "ACHIEVEMENT_QUADRUPLE_TRIANGLE_ID";
    public const string achievement_get_a_score_of_700 = "ACHIEVEMENT_SCORE_700_ID";
    public const string achievement_get_a_score_of_1000 = "ACHIEVEMENT_SCORE_1000_ID";
    public const string leaderboard_total_tiles_placed = "LEADERBOARD_TOTAL_TILES_PLACED_ID";
    public const string achievement_form_10000_triangles = "ACHIEVEMENT_FORM_10000_TRIANGLES_ID";
    public const string achievement_form_500_triangles = "ACHIEVEMENT_FORM_500_TRIANGLES_ID";
    public const string achievement_get_a_score_of_100 = "ACHIEVEMENT_SCORE_100_ID";
    public const string achievement_get_a_score_of_350 = "ACHIEVEMENT_SCORE_350_ID";
    /// <summary>
    /// Field names and their values spell the score entries differently (get_a_score_of versus
    /// SCORE_), so search for both forms when renaming.
    /// </summary>
    public const string achievement_get_a_score_of_600 = "ACHIEVEMENT_SCORE_600_ID";
}
