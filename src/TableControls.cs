/*
 * AnimationDone clears the comeIn bool on this object's Animator.
 */
using UnityEngine;

public class TableControls : MonoBehaviour
{
    private void AnimationDone()
    {
        gameObject.GetComponent<Animator>().SetBool("comeIn", false);
    }
}
