/*
 * Implements IPsdkAppsFlyer with empty methods, so purchase reports and start events do nothing,
 * and GetImplementation returns the stub itself.
 */
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
  public class AppsFlyerStub : IPsdkAppsFlyer
  {
    public AppsFlyerStub()
    {
    }

    public void ReportPurchase(string price, string currency)
    {
    }

    public IPsdkAppsFlyer GetImplementation()
    {
      return this;
    }

    public void psdkStartedEvent()
    {
    }
  }
}
