using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cut scene on the field: its continue button and the UI element it makes clickable. The last Awake sets
/// main.
/// </summary>
public class CutScene : MonoBehaviour {
    public enum ActionType {
        Message,
        Click
    }

    public static CutScene main;

    public Button continue_button;
    public GameObject targetUIButtonObj;

    void Awake() {
        main = this;
    }

    /// <summary>
    /// The target takes clicks through its own group and raycaster, whatever the groups above it say.
    /// </summary>
    public void ChangeRayCastMode(GameObject target) {
        CanvasGroup group = target.GetComponent<CanvasGroup>();
        if (group == null) {
            group = target.AddComponent<CanvasGroup>();
        }
        group.ignoreParentGroups = true;
        if (target.GetComponent<GraphicRaycaster>() == null) {
            target.AddComponent<GraphicRaycaster>();
        }
    }

    public void ReturnToOriginalRaycastMode(GameObject target) {
        CanvasGroup group = target.GetComponent<CanvasGroup>();
        if (group) {
            group.ignoreParentGroups = false;
        }
    }
}
