/*
 * Plays FMOD press and release sounds on pointer down and up. A non-interactable button stays
 * silent on press and plays AudioManager's error sound on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonAudio : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

	[FMODUnity.EventRef]
	public string buttonPressEvent = "event:/interface/ui_genericbutton_press";
	[FMODUnity.EventRef]
	public string buttonReleaseEvent = "event:/interface/ui_genericbutton_release";
	Button button;

	void Awake(){
		// This can be null when no Button is attached, and then both sounds always play.
		button = GetComponent<Button>();
    }

    public void press()
    {
		if (button==null || button.interactable) {
			FMODUnity.RuntimeManager.PlayOneShot (buttonPressEvent);
		} 
	}

	public void release(){
		if (button==null || button.interactable) {
			FMODUnity.RuntimeManager.PlayOneShot (buttonReleaseEvent);
		} else if (button != null && button.interactable == false && Singleton<AudioManager>.Instance != null) {
			Singleton<AudioManager>.Instance.playUIError();
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		release ();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		press ();
	}
}
