/*
 * Shows up to two shop ads, with each position rolled independently at 20 percent.
 */
using UnityEngine;

public class ShopForRentAdList : MonoBehaviour
{
    private const float AD_PRESENCE_PROBABILITY = 0.2f;
    private const int TOTAL_POSITIONS = 2;

    [SerializeField]
    private GameObject ShopAdPrefab;

    private int currentPosition = 0;

    private void Start()
    {
        PopulatePage();
    }

    private void PopulatePage()
    {
        for(int i = 1; i <= TOTAL_POSITIONS; i++)
        {
            if(Random.value <= AD_PRESENCE_PROBABILITY)
            {
                GameObject instance = Instantiate(ShopAdPrefab);
                // Ads fill slots in order: if only the second roll succeeds, that ad still goes
                // into ShopAdPosition1.
                instance.transform.SetParent(GetFirstFreePosition(), false);
            }
        }
    }

    private Transform GetFirstFreePosition()
    {
        // There are at most two spawns, so the counter stays within the two named positions.
        currentPosition++;
        return GetComponent<Transform>().Find("ShopAdPosition" + currentPosition);
    }
}
