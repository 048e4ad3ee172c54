/*
 * Interfaces for the Android Play Games player-stats API. A Stats service returns a pending load
 * whose result carries a status plus a PlayerStats record of session, purchase, spend and churn
 * figures.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    // Exposed here to fulfill compilability of API defined in Google Play Games Stats apis
    public interface Result
    {
        Status getStatus();
    }

    /// <summary>
    /// R is constrained to Result, so every value passed to onResult exposes getStatus.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R result);
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    using Com.Google.Android.Gms.Common.Api;

    public interface PlayerStats
    {
        float getAverageSessionLength();

        float getChurnProbability();

        int getDaysSinceLastPlayed();

        int getNumberOfPurchases();

        int getNumberOfSessions();

        float getSessionPercentile();

        float getSpendPercentile();

        float getSpendProbability();
    }

    public interface Stats
    {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(
            GoogleApiClient apiClient, bool forceReload);

    }

    /// <summary>
    /// Loaded stats result: getStatus is inherited from Result, getPlayerStats supplies the
    /// figures.
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Result
    {
        PlayerStats getPlayerStats();
    }
}
