/*
 * Sets the camera's orthographic size every frame, in edit mode too: straight from size when
 * isHeight, otherwise scaled so the visible half-width equals size.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AspectRatio : MonoBehaviour
{
    private Camera camera;
    public bool isHeight = true;
    public float size = 5;

    private void Awake()
    {
        camera = GetComponent<Camera>();

        updateAspect();
    }

    void Update()
    {
        updateAspect();
    }

    public void updateAspect()
    {
        if (isHeight)
        {
            camera.orthographicSize = size;
        }
        else
        {
            // For example, size 5 on a 1080x1920 screen gives 5*1920/1080, about 8.89.
            camera.orthographicSize = (size * Screen.height / Screen.width);
        }
    }
}
