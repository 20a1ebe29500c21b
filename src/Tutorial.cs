/*
 * Serializable tutorial references: parent, fade image and two step CanvasGroups.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Tutorial {
	public GameObject parent;
	public Image fade;
	public CanvasGroup step01;
	public CanvasGroup step02;
}
