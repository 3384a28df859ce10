/*
 * Opens a scan window for the first visible customer in the NPCQueue; ScanNPC passes false and
 * ScanItem passes true to Initialize.
 */
using System.Linq;
using UnityEngine;

public class ScanControls : MonoBehaviour
{
    public GameObject itemDetailsWindowPrefab;
    public GameObject scanWindowPrefab;

    private GameObject scanWindow;

    public void ScanNPC()
    {
        scanWindow = Instantiate(scanWindowPrefab);
        // ElementAt(0) throws on an empty queue, so a customer must be visible.
        NPCAsset npc = GameObject.Find("NPCQueue").GetComponent<NPCQueue>().VisibleCustomerQueue.ElementAt(0);
        scanWindow.GetComponent<ScanWindowCanvas>().Initialize(npc, false);
    }
    public void ScanItem()
    {
        scanWindow = Instantiate(scanWindowPrefab);
        NPCAsset npc = GameObject.Find("NPCQueue").GetComponent<NPCQueue>().VisibleCustomerQueue.ElementAt(0);
        scanWindow.GetComponent<ScanWindowCanvas>().Initialize(npc, true);
    }
}
