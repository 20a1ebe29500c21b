/*
 * Declares Java-style interfaces in Google Play services namespaces: a Result that reports a
 * Status, a generic callback that receives one such result, and a PlayerStats contract of getters
 * for session, purchase and spending figures.
 */
using UnityEngine.SocialPlatforms;

namespace Com.Google.Android.Gms.Common.Api
{
    /**
     * PUBLIC INTERFACE
     */
    public interface Result
    {

        Status getStatus();
    }

}

namespace Com.Google.Android.Gms.Common.Api
{

    /**
     * PUBLIC INTERFACE
     */
    public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result
    {

        /// <summary>
        /// Receives the finished result; the constraint on R requires it to implement Result.
        /// </summary>
        void onResult(R arg_Result_1);
    }

}

namespace Com.Google.Android.Gms.Games.Stats
{

    /**
     * PUBLIC INTERFACE
     */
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

        float getHighSpenderProbability();

        float getTotalSpendNext28Days();
    }

}
