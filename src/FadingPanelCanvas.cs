/*
 * Fires the Animator's Play trigger when Activate is called.
 */
using UnityEngine;

public class FadingPanelCanvas : MonoBehaviour
{
    public void Activate()
    {
        gameObject.GetComponent<Animator>().SetTrigger("Play");
    }
}
