/*
 * Shows the rate-us prompt, always with the Google Play variant and never the iOS one, and opens
 * the store page at most once per raised showRateUs flag.
 */
using UnityEngine;

public class RateUsUI : BaseWindow
{
	public GameObject rateUsGP;

	public GameObject rateUsIOS;

    public override void openWindow(float delay)
    {
		rateUsIOS.SetActiveCustom(false);
        rateUsGP.SetActiveCustom(true);
		base.openWindow(delay);
    }

    public override void closeWindow() 
    {
        base.closeWindow();
    }

	public void rateUs()
	{
		if (GameplayUI.showRateUs)
		{
			GameplayUI.showRateUs = false;
			Application.OpenURL("market://details?id=com.example.runnergame");
		}
	}
}
