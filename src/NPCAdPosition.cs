/*
 * Editor-only marker: draws a wire sphere of radius 20 around this object's position.
 */
using UnityEngine;

public class NPCAdPosition : MonoBehaviour {
    private void OnDrawGizmos() {
        Gizmos.DrawWireSphere(transform.position, 20);
    }
}
