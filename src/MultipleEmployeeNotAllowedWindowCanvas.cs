/*
 * Fills a warning window with the already-have-employee text and sets up its buttons.
 */
using UnityEngine;

public class MultipleEmployeeNotAllowedWindowCanvas : MonoBehaviour
{
    [SerializeField]
    GameObject goPremiumButton;

    [SerializeField]
    GameObject closeButton;
    public void Initialize(EmployeeType empType)
    {
        EmployeeTypeMethods.IsEmployeeActive(empType);
        GetComponent<GenericWindow>().PrintOnWindow(TextManager.Warning(), TextManager.AlreadyHaveEmployee(false));
        SetButtons(true);
    }

    /// <summary>
    /// With true, the go-premium button is hidden and the close button keeps its place. With false,
    /// the close button moves to local (388, -140) and go-premium stays. Initialize always passes
    /// true.
    /// </summary>
    void SetButtons(bool centralCloseButton)
    {
        if (centralCloseButton)
        {
            goPremiumButton.SetActive(false);
            return;
        }

        closeButton.transform.localPosition = new Vector3(388f, -140f, 0f);
    }
}
