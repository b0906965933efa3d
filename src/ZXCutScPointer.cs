/*
 * Moves and rotates a cut-scene pointer each frame so it points at a target, either a UI element
 * or a field object seen through the field camera. The direction comes from an inspector side for
 * the current orientation. When that side is unset, it comes from which screen third holds the
 * target. If the target goes inactive or is destroyed, it is looked up again by name.
 */
using System.Collections.Generic;
using UnityEngine;
using Berry.Utils;

public class ZXCutScPointer : MonoBehaviour {

    public enum CutScPointerTargetType
    {
        None,
        UI,
        Field
    }
    [HideInInspector]
    public Transform target;
    public float PosOffset;
    [HideInInspector]
    public Side PointerDirectionPortrait;
    public Side PointerDirectionLandscape;
    public CutScPointerTargetType TargetType;
    /// <summary>
    /// Maps each of the eight pointing sides to Euler angles. It is filled in Start, so a missing
    /// key gives a zero rotation.
    /// </summary>
    public Dictionary<Side, Vector3> rotationValues = new Dictionary<Side, Vector3>();
    // The target's name while it lives, for looking it up again once it is destroyed.
    string targetName;

    void Start()
    {
        rotationValues.Add(Side.Left, new Vector3(0, 0, 89));
        rotationValues.Add(Side.Right, new Vector3(0, 180, 89));
        rotationValues.Add(Side.Top, new Vector3(0, 0, 0));
        rotationValues.Add(Side.Bottom, new Vector3(0, 0, 180));
        rotationValues.Add(Side.BottomLeft, new Vector3(0, 0, 131));
        rotationValues.Add(Side.TopLeft, new Vector3(0, 0, 59));
        rotationValues.Add(Side.BottomRight, new Vector3(180, 0, -32));
        rotationValues.Add(Side.TopRight, new Vector3(180, 0, -111));
    }

    void OnEnable()
    {
        transform.localScale = Vector3.one;
    }

    void Update()
    {
        if (target != null) {
            targetName = target.gameObject.name;
        }

        if (target != null && target.gameObject.activeInHierarchy) {
            Vector3 targetPos;


            if (TargetType == CutScPointerTargetType.UI) {
                targetPos = target.position;
                transform.position = new Vector3(targetPos.x + PosOffset, targetPos.y + PosOffset, 0);
            } else if (TargetType == CutScPointerTargetType.Field) {
                // A square screen counts as portrait, because landscape needs the width to be
                // strictly greater than the height.
                bool isLandscape = Screen.width > Screen.height;
                Side pointerDirection = Side.Null;
                if (isLandscape) {
                    pointerDirection = PointerDirectionLandscape;
                } else {
                    pointerDirection = PointerDirectionPortrait;
                }

                Vector3 position = Vector3.zero;
                // The point is shifted along the target's local axes, so the target's scale and
                // rotation apply. Diagonal and unset sides use the target's origin.
                switch (pointerDirection) {
                    case Side.Top:
                        position = target.transform.TransformPoint(new Vector3(0f, -PosOffset, 0f));
                        break;
                    case Side.Bottom:
                        position = target.transform.TransformPoint(new Vector3(0f, PosOffset, 0f));
                        break;
                    case Side.Left:
                        position = target.transform.TransformPoint(new Vector3(PosOffset, 0f, 0f));
                        break;
                    case Side.Right:
                        position = target.transform.TransformPoint(new Vector3(-PosOffset, 0f, 0f));
                        break;
                    default:
                        position = target.transform.TransformPoint(Vector3.zero);
                        break;
                }

                // The world point is converted to screen pixels, and then PosOffset is added again
                // on both axes, this time in pixels.
                targetPos = LevelMap.main.fieldCamera.WorldToScreenPoint(position);
                transform.position = new Vector3(targetPos.x + PosOffset, targetPos.y + PosOffset, 0);
            } else if (TargetType == CutScPointerTargetType.None) {
                Debug.Log("Warning! ZXCutScPointer TargetType = None");
            }

            Vector3 currentAngle = GetAngle();
            transform.localRotation = Quaternion.Euler(currentAngle.x, currentAngle.y, currentAngle.z);
        } else if (target != null && !target.gameObject.activeInHierarchy) {
            // An inactive target is looked up again by name; it is kept while no active object has
            // that name.
            GameObject targetGo = GameObject.Find(target.gameObject.name);
            if (!targetGo) {
                return;
            }
            target = targetGo.transform;

            // While the continue button is hidden, the tutorial click zone follows the new object.
            // The previous target's raycast mode is restored before the new one is raised.
            if (!CutScene.main.continue_button.gameObject.activeInHierarchy) {
                if (CutScene.main.targetUIButtonObj) {
                    CutScene.main.ReturnToOriginalRaycastMode(CutScene.main.targetUIButtonObj);
                }

                CutScene.main.targetUIButtonObj = target.gameObject;
                CutScene.main.ChangeRayCastMode(CutScene.main.targetUIButtonObj);
            }
        } else if (!ReferenceEquals(target, null) && targetName != null) {
            // Unity's == reports a destroyed target as null, but ReferenceEquals tells it apart
            // from one never assigned. Only a destroyed target is looked up by the last stored
            // name.
            GameObject targetGo = GameObject.Find(targetName);
            if (targetGo) {
                target = targetGo.transform;
            }
        }
    }

    Vector3 DefineAngle()
    {
        // UI targets pass a null camera, so their world position is taken as screen space, as for
        // an overlay canvas.
        Vector2 targetPos = RectTransformUtility.WorldToScreenPoint(TargetType == CutScPointerTargetType.Field ? LevelMap.main.fieldCamera : null, target.position);


        float targetHeightMin = Screen.height * 0.3333f;
        float targetHeightMax = Screen.height * 0.6666f;
        float targetWidthMin = Screen.width * 0.3333f;
        float targetWidthMax = Screen.width * 0.6666f;

        // The screen is split into thirds. An x above two-thirds of the width is Right, above
        // one-third is the middle (Side.Null), and anything else is Left.
        var horizontalSide = (targetPos.x > targetWidthMax ? Side.Right : targetPos.x > targetWidthMin ? Side.Null : Side.Left);
        // The top third yields Top, TopRight or TopLeft. The middle band yields TopRight or
        // TopLeft, with the middle column counting as left. The bottom third yields BottomRight or
        // BottomLeft. For example, on a 1080×1920 screen a target at (900, 1500) is past 720 and
        // 1280, which gives TopRight.
        var angle = (targetPos.y > targetHeightMax ? horizontalSide == Side.Null ? Side.Top : horizontalSide == Side.Right ? Side.TopRight : Side.TopLeft : targetPos.y > targetHeightMin
            ? horizontalSide == Side.Right ? Side.TopRight : Side.TopLeft : horizontalSide == Side.Right ? Side.BottomRight : Side.BottomLeft);

        Vector3 rotationValue;
        rotationValues.TryGetValue(angle, out rotationValue);
        return rotationValue;
    }

    Vector3 GetAngle()
    {
        bool isLandscape = Screen.width > Screen.height;
        // An inspector side other than Side.Null overrides the computed side for the current
        // orientation. A side missing from the table gives a zero rotation.
        if (!isLandscape && PointerDirectionPortrait != Side.Null) {
            Vector3 rotationValue;
            rotationValues.TryGetValue(PointerDirectionPortrait, out rotationValue);
            return rotationValue;
        } else if (isLandscape && PointerDirectionLandscape != Side.Null) {
            Vector3 rotationValue;
            rotationValues.TryGetValue(PointerDirectionLandscape, out rotationValue);
            return rotationValue;
        }

        return DefineAngle();
    }
}
