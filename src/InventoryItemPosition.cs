/*
 * Editor-only marker: draws a wire sphere of radius dimension around this object's position.
 */
using UnityEngine;

public class InventoryItemPosition : MonoBehaviour {
    public float dimension = 20;

    private void OnDrawGizmos() {
        Gizmos.DrawWireSphere(transform.position, dimension);
    }
}
