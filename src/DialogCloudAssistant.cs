/*
 * Creates dialog clouds from template objects kept among this object's children and places them in
 * a shared container. A template is picked by its name ending in the direction, and each clone
 * receives the four animation names and its pages. Clouds passed to AddDialogInQueue are shown one
 * at a time. The first entry in the list is shown, and CloudWasHide removes and destroys a cloud,
 * raises OnFinishEvent and shows the new first entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class DialogCloudAssistant : MonoBehaviour
{
	public delegate void FinishDelegate();

    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static DialogCloudAssistant main;

    public GameObject DialogContainer;

    public event FinishDelegate OnFinishEvent;

    public string ShowWindowAnimationName;
    public string HideWindowAnimationName;
    public string ShowPageAnimationName;
    public string HidePageAnimationName;

    private List<DialogCloud> mCloudsQueue = new List<DialogCloud>();

    private void Awake()
    {
        main = this;

        // The container is stretched over this object's whole rect with zero offsets, so spawned
        // clouds share its area. GetDialogCount counts its children.
        DialogContainer = new GameObject("DialogContainer");
        var containerRect = DialogContainer.AddComponent<RectTransform>();
        containerRect.SetParent(transform);
        containerRect.localScale = Vector3.one;
        containerRect.anchorMin = Vector2.zero;
        containerRect.anchorMax = Vector2.one;
        containerRect.offsetMin = new Vector2(0, 0);
        containerRect.offsetMax = new Vector2(0, 0);
    }

    public DialogCloud ShowDialog( DialogCloudDirection dir, List<DialogCloudInfo> infoArray)
    {
        var cloud = GetDialog(dir, infoArray);
        if (cloud != null) cloud.ShowDialog();
        return cloud;
    }

    public DialogCloud GetDialog(DialogCloudDirection dir, List<DialogCloudInfo> infoArray)
    {
        // Inactive children are searched too. It takes the first one whose name ends with the
        // direction's enum name.
        var resource = GetComponentsInChildren<DialogCloud>(true).FirstOrDefault(x => x.name.EndsWith(dir.ToString()));
        if (resource != null)
        {
            var cloud = Instantiate(resource, DialogContainer.transform);
            cloud.ShowWindowAnimationName = ShowWindowAnimationName;
            cloud.HideWindowAnimationName = HideWindowAnimationName;
            cloud.ShowPageAnimationName   = ShowPageAnimationName;
            cloud.HidePageAnimationName = HidePageAnimationName;
            cloud.SetInfo(infoArray);
            return cloud;
        }
        Debug.LogFormat("Dialog {0} не найден", dir);
        return null;
    }

    public void AddDialogInQueue(DialogCloud cloud)
    {
        mCloudsQueue.Add (cloud);
        // Only a cloud added to an empty list starts showing here. Later ones wait until
        // CloudWasHide moves the list along.
        if (mCloudsQueue.Count == 1) ShowNextCloud ();
    }
    
    private void ShowNextCloud()
    {
        if (mCloudsQueue.Count > 0)
        {
            var cloud = mCloudsQueue [0];
            cloud.ShowCloudWithoutQueue ();
        }
    }

    public void CloudWasHide( DialogCloud cloud )
    {
        // Removing before ShowNextCloud makes index 0 the next waiting cloud. The hidden cloud is
        // destroyed whether or not it was in the list.
        mCloudsQueue.Remove (cloud);
        Destroy (cloud.gameObject);

        if (OnFinishEvent != null)
        {
            OnFinishEvent();
        }

        ShowNextCloud ();
    }

    public void HideAllClouds()
    {
        var clouds = DialogContainer.GetComponentsInChildren<DialogCloud>(true);
        foreach (var cloud in clouds)
            cloud.Hide();
    }

    /// <summary>
    /// Counts every child of the container, including clouds destroyed this frame, since Unity's
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    public int GetDialogCount()
    {
        return DialogContainer.transform.childCount;
    }

}
