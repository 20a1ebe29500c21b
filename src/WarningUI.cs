/*
 * Shows a message dialog: show writes the text to the current display of the message field, then
 * opens the window.
 */
using SausageRun.Runtime;
using UnityEngine.UI;

public class WarningUI : BaseWindow
{
	public Text msgText;

    public Text MessageDisplay
    {
        get { return msgText.GetComponent<TextDisplayPack>().GetCurrent(); }
    }

	public void show(string msg)
	{
        MessageDisplay.text = msg;
		openWindow();
	}

	public override void openWindow(float delay)
	{
		base.openWindow(delay);
	}

	public override void closeWindow()
	{
        base.closeWindow();
	}
}
