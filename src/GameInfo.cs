/*
 * Handles four buttons that open the notebook window in a given mode. Each click disables the
 * child buttons, triggers the "move" animation on "StartDayCanvass", then activates and
 * initializes the window. After 0.6 seconds it calls TaccuinoGo. The buttons are not re-enabled
 * here, but SetButtonsInteractable is public.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ToolCoder;

public class GameInfo : MonoBehaviour
{
	[SerializeField]
	private GameObject taccuinoWindow;

    private void OnDestroy()
    {
        // Stops a pending IEButton so that TaccuinoGo is not called after this object is gone.
        StopAllCoroutines();
	}

	public void EmployeeButton()
    {
        StartCoroutine(IEButton((int)TaccuinoMode.EMPLOYEE));
	}

	public void InventoryButton()
    {
        StartCoroutine(IEButton((int)TaccuinoMode.INVENTORY));
    }

	public void PCButton()
    {
        StartCoroutine(IEButton((int)TaccuinoMode.PC));
    }

	public void WorldButton()
    {
        StartCoroutine(IEButton((int)TaccuinoMode.WORLD));
	}

    private IEnumerator IEButton(int mode)
    {
        SetButtonsInteractable(false);

        GameObject.Find("StartDayCanvass").GetComponent<Animator>().SetTrigger ("move");

        taccuinoWindow.SetActive(true);
        // Initialize runs right after SetActive, so the window's own Awake and OnEnable have
        // already run.
        taccuinoWindow.GetComponent<TaccuinoWindowCanvas>().Initialize(mode, true);

        yield return new WaitForSeconds(0.6f);

        taccuinoWindow.GetComponent<TaccuinoWindowCanvas>().TaccuinoGo();
    }

    public void SetButtonsInteractable(bool interactable)
    {
        // GetComponentsInChildren without arguments returns only Buttons on active objects.
        foreach(Button b in transform.GetComponentsInChildren<Button>())
        {
            b.interactable = interactable;
        }
    }
}
