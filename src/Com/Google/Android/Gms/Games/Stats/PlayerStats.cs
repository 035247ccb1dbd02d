/*
 * Interface exposing a player's play and spending statistics as getters, with percentiles
 * alongside raw counts.
 */
namespace Com.Google.Android.Gms.Games.Stats
{

    public interface PlayerStats
    {
        float getAverageSessionLength();

        int getDaysSinceLastPlayed();

        int getNumberOfPurchases();

        int getNumberOfSessions();

        float getSessionPercentile();

        float getSpendPercentile();
    }
}
