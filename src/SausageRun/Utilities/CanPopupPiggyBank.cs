/*
 * Decides whether the piggy bank popup may appear. It is refused while the power-up is enabled or
 * there is no connection. Otherwise it appears only when today's run count is exactly 3, or 4 when
 * a timed offer was shown this session or is still active.
 */
using System;
using Assets.Project.Scripts.Utils;
using SausageRun.Managers;

namespace SausageRun.Utilities
{
    public static class CanPopupPiggyBank
    {
        public static Boolean Perform()
        {
            var piggyBank = PiggyBankManager.Instance;
            
            if (piggyBank.PowerUpEnabled)
            {
                return false;
            }
            
            var status = InternetManager.Instance.IsConnected;

            if (status != true)
            {
                return false;
            }

            var requiredRuns = CheckDelayForOffer() ? 4 : 3;
            
            return GameStatistics.GetCurrentDayRun() == requiredRuns;
        }

        static Boolean CheckDelayForOffer()
        {
            var offer = TimedOfferManager.Instance;
            
            return offer.OfferShownTimedInSession || offer.HasActiveOffer;
        }
    }
}
