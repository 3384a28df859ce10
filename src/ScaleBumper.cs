using UnityEngine;

/// <summary>
/// Puts the target transform back to unit scale and then removes this object.
/// </summary>
public class ScaleBumper : MonoBehaviour
{
    public float bumpingSpeed;
    public Transform transformObject;
    public bool goBump = false;

    float bumpChange;

    /// <summary>
    /// Unity also calls Reset in the editor when the component is added or reset there, so it must
    /// not rely on play mode: the target may not be assigned yet, and outside play mode only
    /// DestroyImmediate removes the object.
    /// </summary>
    private void Reset()
    {
        if (transformObject != null)
            transformObject.localScale = new Vector3(1f,1f,1f);
        if (Application.isPlaying)
            Destroy(this.gameObject);
        else
            DestroyImmediate(this.gameObject);
    }
}
