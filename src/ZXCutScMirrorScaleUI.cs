/*
 * Keeps this UI element at least as large as a source RectTransform by scaling it, checking every
 * 0.1 s. When the source goes inactive or is destroyed, it finds the source again by its
 * remembered name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Berry.Utils;

public class ZXCutScMirrorScaleUI : MonoBehaviour {
    public Transform SourceObj;
    string mName;

    public void UpdateScale() {
        // Each call starts another polling loop; PauseWith halts it while this GameObject is
        // inactive.
        MEC.Timing.RunCoroutine(UpdateScaleRoutine().PauseWith(this.gameObject));
    }

    IEnumerator<float> UpdateScaleRoutine() {
        while (true) {
            if (SourceObj && SourceObj.gameObject.activeInHierarchy) {
                Vector2 originSize = new Vector2(1000000f, 1000000f);
                Vector2 inputSize = SourceObj.GetComponent<RectTransform>().sizeDelta;

                if (inputSize.x != 0 && inputSize.y != 0) {
                    originSize = GetComponent<RectTransform>().sizeDelta;
                    // The scale only grows. With a source of 300×100 and an own size of 200×100,
                    // the scale becomes (1.5, 1, 1). If the source fits, the previous scale is
                    // kept.
                    if (inputSize.x > originSize.x || inputSize.y > originSize.y) {
                        transform.localScale = new Vector3(inputSize.x / originSize.x, inputSize.y / originSize.y, 1);
                    }
                }

                mName = SourceObj.gameObject.name;
            } else if ((SourceObj != null && !SourceObj.gameObject.activeInHierarchy) || (SourceObj == null && !string.IsNullOrEmpty(mName))) {
                // GameObject.Find returns only active objects. If none matches, the element moves
                // to the origin and tracking stops.
                GameObject targetGo = GameObject.Find(mName);
                if (targetGo == null) {
                    transform.position = new Vector3(0, 0, 0);
                    mName = null;
                    SourceObj = null;
                } else {
                    SourceObj = targetGo.transform;
                }
            }
            yield return MEC.Timing.WaitForSeconds(0.1f);
        }

    }
}
