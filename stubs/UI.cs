// Stand-in for the engine's UI package (UnityEngine.UI): buttons and toggles take the click message when
// they and the canvas groups above them let it through.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Clicks fire onClick or flip isOn only when IsInteractable passes; this stub also fails on a
    /// canvas group that does not block raycasts, unlike Unity's Selectable.
    /// </summary>
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public bool IsInteractable()
        {
            if (!interactable || !enabled || !gameObject.activeInHierarchy) return false;
            for (var t = transform; !(t is null); t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (!group) continue;
                if (!group.interactable || !group.blocksRaycasts) return false;
                if (group.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        void OnPointerClick() { if (IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public bool isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        void OnPointerClick() { if (IsInteractable()) onValueChanged.Invoke(isOn = !isOn); }
    }

    public class GraphicRaycaster : MonoBehaviour { }
}
