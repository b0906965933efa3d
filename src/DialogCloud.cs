using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// A dialog cloud: shows its pages' text, and image when set, one at a time; the player's click turns to the
/// next page and hides the cloud after the last.
/// </summary>
public class DialogCloud : MonoBehaviour
{
    public string ShowWindowAnimationName;
    public string HideWindowAnimationName;
    public string ShowPageAnimationName;
    public string HidePageAnimationName;

    public event Action<DialogCloud> OnFinishEvent;

    private List<DialogCloudInfo> mInfo = new List<DialogCloudInfo>();
    private int mPage;
    private GameObject mImage;

    public void SetInfo(List<DialogCloudInfo> infoArray)
    {
        mInfo = infoArray;
    }

    /// <summary>
    /// Waits in DialogCloudAssistant's queue for its turn.
    /// </summary>
    public void ShowDialog()
    {
        DialogCloudAssistant.main.AddDialogInQueue(this);
    }

    public void ShowCloudWithoutQueue()
    {
        gameObject.SetActive(true);
        PlayAnimation(ShowWindowAnimationName);
        ShowPage(0);
    }

    public void Hide()
    {
        PlayAnimation(HideWindowAnimationName);
        DialogCloudAssistant.main.CloudWasHide(this);
        if (OnFinishEvent != null)
            OnFinishEvent(this);
    }

    void OnPointerClick()
    {
        if (mPage + 1 < mInfo.Count)
        {
            PlayAnimation(HidePageAnimationName);
            ShowPage(mPage + 1);
        }
        else
            Hide();
    }

    void ShowPage(int page)
    {
        mPage = page;
        GetComponentInChildren<TextMeshProUGUI>(true).text = mInfo[page].Message;
        if (mImage)
            Destroy(mImage);
        mImage = mInfo[page].ImageSprite ? Instantiate(mInfo[page].ImageSprite, transform) : null;
        PlayAnimation(ShowPageAnimationName);
    }

    void PlayAnimation(string animationName)
    {
        var animator = GetComponent<Animator>();
        if (animator && !string.IsNullOrEmpty(animationName))
            animator.SetTrigger(animationName);
    }
}
