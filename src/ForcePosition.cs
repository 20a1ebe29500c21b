/*
 * Pins its RectTransform to anchored position zero and a fixed 2160 by 3844 size at Start and
 * again every frame, which overrides any layout or script change in between.
 */
using UnityEngine;

public class ForcePosition : MonoBehaviour
{
    RectTransform rectTransform;

    void Start()
    {
        rectTransform = transform as RectTransform;
        rectTransform.anchoredPosition = Vector3.zero;
        rectTransform.sizeDelta = new Vector2(2160f, 3844f);
    }

    void Update()
    {
        if (rectTransform != null)
        {
            rectTransform.anchoredPosition = Vector3.zero;
            rectTransform.sizeDelta = new Vector2(2160f, 3844f);
        }
    }
}
