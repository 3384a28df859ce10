/*
 * Each public method opens one help popup: it instantiates a window prefab from
 * AssetBundleManager, gets its GenericWindow component and prints a title and a body built by
 * TextManager, passing false for both trailing flags. The methods differ only in the prefab they
 * use, the standard or the big generic window, and in the texts they fetch. Methods that take a
 * skill string, a trait string or an EmployeeType resolve it first, so the title and the body
 * describe the same thing. Every call creates a new window instance, and nothing here closes it or
 * prevents duplicates.
 */
using UnityEngine;

public class HelpButton : MonoBehaviour {
    public void MainSkillHelpButton() {
        GameObject genericWindow = Instantiate(AssetBundleManager.Instance.GetGenericWindow());

        genericWindow.GetComponent<GenericWindow>().PrintOnWindow(
            TextManager.PCSkillsHelpTitle(),
            TextManager.PCSkillsDescription(),
            false,
            false
        );
    }

    public void SkillHelpButton(string skill) {
        GameObject genericWindow = Instantiate(AssetBundleManager.Instance.GetGenericWindow());
        // The skill arrives as its description text and is mapped back to a PCSkill, which then
        // keys both the title and the body.
        PCSkill pCSkill = PCSkillMethods.getPCSkillFromDescription(skill);

        genericWindow.GetComponent<GenericWindow>().PrintOnWindow(
            TextManager.PCSingleSkillTitle(pCSkill),
            TextManager.PCSingleSkillDescription(pCSkill),
            false,
            false
        );
    }

    public void MyStoryHelpButton() {
        GameObject genericWindow = Instantiate(AssetBundleManager.Instance.GetGenericWindow());
        genericWindow.GetComponent<GenericWindow>().PrintOnWindow(
            TextManager.MyStoryHelpTitle(),
            TextManager.MyStoryHelpDescription(),
            false,
            false
        );
    }

    public void GPGMenuHelpButton() {
        // The GPG menu, employee record and reputation help use the big window prefab; the other
        // popups use the standard one.
        GameObject genericBigWindow = Instantiate(AssetBundleManager.Instance.GetGenericBigWindow());
        genericBigWindow.GetComponent<GenericWindow>().PrintOnWindow(
            TextManager.GPGMenuHelpTitle(),
            TextManager.GPGMenuHelpDescription(),
            false,
            false
        );
    }

    public void EmployeeRecordHelpButton(EmployeeType empType) {
        GameObject genericBigWindow = Instantiate(AssetBundleManager.Instance.GetGenericBigWindow());
        // The title is the employee type's name with its first letter upper-cased.
        genericBigWindow.GetComponent<GenericWindow>().PrintOnWindow(
            TextManager.ToUpperCaseFirstLetter(TextManager.GetEmployeeName(empType)),
            TextManager.GetJobDescription(empType),
            false,
            false
        );
    }

    public void PCReputationLevelHelpButton() {
        GameObject PCReputationWindow = Instantiate(AssetBundleManager.Instance.GetGenericBigWindow());
        PCReputationWindow.GetComponent<GenericWindow>().PrintOnWindow(
            TextManager.PCLevRepHelpTitle(),
            TextManager.PCLevRepHelpDescription(),
            false,
            false
        );
    }

    public void NPCScanHelpButton() {
        GameObject NPCScanHelpWindow = Instantiate(AssetBundleManager.Instance.GetGenericWindow());
        NPCScanHelpWindow.GetComponent<GenericWindow>().PrintOnWindow(
            TextManager.ScanNPCHelpTitle(),
            TextManager.ScanNPCHelpDescription(),
            false,
            false
        );
    }

    public void NPCTraitHelpButton(string trait) {
        GameObject NPCScanHelpWindow = Instantiate(AssetBundleManager.Instance.GetGenericWindow());
        // The trait string is resolved to an NPC skill twice, once for the title and once for the
        // body.
        NPCScanHelpWindow.GetComponent<GenericWindow>().PrintOnWindow(
            TextManager.NPCDetailSingleTitle(NPCSkillMethods.getNPCSkill(trait)),
            TextManager.NPCDetailSingleDescription(NPCSkillMethods.getNPCSkill(trait)),
            false,
            false
        );
    }
}
