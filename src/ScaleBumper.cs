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
    /// not rely on play mode.
    /// </summary>
    private void Reset()
    {
        transformObject.localScale = new Vector3(1f,1f,1f);
        Destroy(this.gameObject);
    }
}
