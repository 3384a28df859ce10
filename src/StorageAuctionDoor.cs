/*
 * Plays the storage door clip on this object's AudioSource through the shared effect helper.
 */
using UnityEngine;

public class StorageAuctionDoor : MonoBehaviour
{
    [SerializeField]
    private AudioClip storageDoorSound;

    public void PlayStorageDoorSound()
    {
        Utils.PlayEffectAudioSource(GetComponent<AudioSource>(), storageDoorSound);
    }
}
