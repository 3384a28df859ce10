/*
 * Quit confirmation: Start fills the description, OK asks LevelManager to quit and Cancel destroys
 * the window.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuitGameWindowCanvas : MonoBehaviour
{
    void Start ()
    {
        transform.Find("GenericWindow/Description").GetComponent<Text>().text = TextManager.GetQuitGameDescription();
    }

    public void OkButton()
    {
        LevelManager.Instance.QuitRequest();
    }

    public void CancelButton()
    {
        Destroy(gameObject);
    }
}
