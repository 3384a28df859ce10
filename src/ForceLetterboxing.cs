using UnityEngine;

/// <summary>
/// Widens the orthographic view when the window is narrower than targetWidth/targetHeight, so the
/// full target width stays visible.
/// </summary>
public class ForceLetterboxing : MonoBehaviour
{
    public float targetWidth;
    public float targetHeight;
    void Start()
    {
        // set the desired aspect ratio
        float targetaspect = (targetWidth / targetHeight);

        // determine the game window's current aspect ratio
        float windowaspect = (float)Screen.width / Screen.height;

        // current viewport height should be scaled by this amount
        float scaleheight = windowaspect / targetaspect;

        // obtain camera component so we can modify its viewport
        Camera _camera = GetComponent<Camera>();

        // if scaled height is less than current height, add letterbox
        if (scaleheight < 1.0f)
        {  
            // Only applied once at Start; a later window resize is not followed. Wider windows are
            // left unchanged.
            _camera.orthographicSize /= scaleheight;
        }
    }
}
