/*
 * Sets the CanvasScaler to match height on screens wider than the default aspect ratio, and width
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasResolutionRegulator : MonoBehaviour
{
    private void Awake()
    {
        float resolutionRatio = (float)Screen.width / Screen.height;
        this.GetComponent<CanvasScaler>().matchWidthOrHeight = resolutionRatio > GlobalConstants.DEFAULT_ASPECT_RATIO ? 1f : 0f;
    }
}
