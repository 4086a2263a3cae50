/*
 * Tab-style button for the main screen. On click it resets every button in its group to the
 * inactive sprite and optionally marks itself active. It then either redirects through a
 * ScreenController by the target window's name, or shows the target window via UIController with
 * headers and an optional background.
 */
using UnityEngine;

public class MainScreenButton : MonoBehaviour {

    public GameObject[] buttonsInGroup;
    public GameObject targetWindow;
    public UpgradeListHandler upgradeListHandler;
    public bool showGarage;
    public bool redirect;
    public ScreenController controller;
	public bool activateButton = true;
    public ModificationType modificationListFilter = ModificationType.NONE;
    public bool showBackground = true;
    public string activeSprite = "BottomButtonActive_NoShadow";
    public string inactiveSprite = "BottomButton";

    private void OnClick() {
        foreach (GameObject go in buttonsInGroup) {
            go.transform.FindChild("Background").GetComponent<UISprite>().spriteName = inactiveSprite;
        }
		if(activateButton) {
        	transform.FindChild("Background").GetComponent<UISprite>().spriteName = activeSprite;
    	}

        if (redirect) {
            controller.ShowScreen(targetWindow.name);
        } else {

            // inGarage mirrors showGarage on every click that does not redirect.
            if (!showGarage)
                UIController.Instance.inGarage = false;
            else
                UIController.Instance.inGarage = true;

            if (targetWindow != null)
                UIController.Instance.ShowScreen(targetWindow, hideAll: true, showHeader: true, showTopHeader: true, showBackground: showBackground);

            // Only buttons with a modification filter send the upgrade list back to its main view.
            if (modificationListFilter != ModificationType.NONE && UpgradeListHandler.Instance != null) {
                UpgradeListHandler.Instance.BackToMain();
            }
        }
    }

}
