/*
 * Runs a sequence of localized speech clouds, one DialogInfoList entry per step, through
 * DialogCloudAssistant. On enable it either starts the sequence, when AutoStart allows it, or
 * raises OnCancelDialogs. Each step picks the anchor for the current orientation, creates a cloud
 * at the anchor's position after a delay, and listens for that cloud's finish event. When the
 * event arrives, the manager advances if continuing is set, or otherwise ends and raises
 * OnFinishDialogs. For one-time sequences, a PlayerPrefs flag under ProfileSaveKey records that
 * the sequence has been finished.
 */
using MEC;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogManager : MonoBehaviour
{
	[System.Serializable]
	public class DialogInfo
	{
		public DialogObjectAttributes AnchorPortrait;
		public DialogObjectAttributes AnchorLandscape;
		public LocalizedField Message;
        public DialogObjectAttributes GetAttributes()
        {
            // A square screen, with width equal to height, counts as portrait.
            return Screen.width > Screen.height ? AnchorLandscape : AnchorPortrait;
        }
	}

	[Tooltip("Имя ключа для сохранения в профиль. Если пустой, то сохранять не будет. Должен быть уникальным")]
	public string ProfileSaveKey;

	[Tooltip("Показывать только один раз за игру")]
	public bool ShowOneTime;

	[Tooltip("Автоматически запускается при появлении окна")]
	public bool AutoStart;

	[Tooltip("Автоматически включает следующий диалог из списка")]
	public bool AutoContinue;

	[Tooltip("Зацикленный показ списка диалогов")]
	public bool Loop;

	public UnityEvent OnStartDialogs;

	public UnityEvent OnFinishDialogs;

    [Tooltip("Вызывается, если диалоги не могут отработать. Например, если это одноразавые диалоги и уже были показаны")]
	public UnityEvent OnCancelDialogs;

    [Tooltip("Каждый элемент содержит информацию о точке привязки клауда, направлении и ключ локализации")]
	public DialogInfo[] DialogInfoList;

	/// <summary>
	/// True while a one-time sequence may still be shown. It loads from PlayerPrefs with a default
	/// of 1, so a key that was never saved means not yet seen.
	/// </summary>
	private bool mFirstStart = false;
    /// <summary>
    /// Starts at -1, so the first increment in ShowNextDialog lands on entry 0.
    /// </summary>
    private int mCurrentDialogIndex;

    private DialogCloud mBaloon;
    /// <summary>
    /// Copied from AutoContinue for each cloud. ShowDialog sets it while a cloud is visible, so
    /// that closing the cloud advances to the next entry.
    /// </summary>
    private bool mContinue;

    void Awake()
	{
		LoadFromProfile();
		mCurrentDialogIndex = -1;
	}

    void Start()
	{
	}

    void OnEnable()
    {
        if (AutoStart)
        {
            // Starts when the sequence is not one-time or has not been finished yet. Every other
            // case, including AutoStart being off, raises OnCancelDialogs.
            if (!ShowOneTime || mFirstStart)
            {
                OnStartDialogs.Invoke();
                ShowNextDialog();
                return;
            }
        }
        OnCancelDialogs.Invoke();
    }

    void SaveToProfile()
    {
        if (!string.IsNullOrEmpty(ProfileSaveKey) && ShowOneTime)
        {
            PlayerPrefs.SetInt(ProfileSaveKey, Convert.ToInt32(mFirstStart));
        }
    }

    void LoadFromProfile()
    {
        if (!string.IsNullOrEmpty(ProfileSaveKey) && ShowOneTime)
        {
            // PlayerPrefs stores ints, so the flag is saved as 1 or 0, and Convert.ToBoolean maps
            // any nonzero value to true.
            mFirstStart = Convert.ToBoolean(PlayerPrefs.GetInt(ProfileSaveKey, 1));
        }
    }

    void ShowNextDialog()
    {
        // Steps happen only while the current UI page is "MainMenu". On any other page the call
        // returns before the index moves.
        string page = UIAssistant.main.GetCurrentPage();
        if (page != "MainMenu")
            return;

        if (DialogInfoList.Length == 0)
            return;

        mCurrentDialogIndex++;

        // With Loop the index wraps back to 0 and never equals Length, so the finish branch below
        // is not reached here. For example, with 3 entries the index runs 0, 1, 2, 0.
        if (Loop)
        {
            if (mCurrentDialogIndex >= DialogInfoList.Length)
            {
                mCurrentDialogIndex = 0;
            }
        }

		if (mCurrentDialogIndex < DialogInfoList.Length)
        {
            ShowBaloon();
        }
        else if (mCurrentDialogIndex == DialogInfoList.Length)
        {
            if (mFirstStart)
            {
                mFirstStart = false;
                SaveToProfile();
            }

            OnFinishDialogs.Invoke();
        }
    }

    void ShowBaloon()
    {
        Timing.RunCoroutine(ShowBaloonRoutine());
    }

    IEnumerator<float> ShowBaloonRoutine( float delay = 0.0f )
    {
        var dialogInfo = DialogInfoList[mCurrentDialogIndex];
        var dialogAttr = dialogInfo.GetAttributes();
        // Unity objects test false when null or destroyed. A missing anchor for the current
        // orientation logs an error and shows nothing, while the index stays advanced.
        if (!dialogAttr)
        {
            Debug.LogError("Отсутствует анхор со скриптом DialogObjectAttributes");
            yield break;
        }
  
        List<DialogCloudInfo> infoList = new List<DialogCloudInfo>();
        
        DialogCloudInfo words = new DialogCloudInfo()
        {
            Message = dialogInfo.Message.GetText(),
            ImageSprite = null
        };

        infoList.Add(words);

        mContinue = AutoContinue;

        // Waits on MEC's Timing. ShowBaloon passes no delay, so it uses the default of 0.
        yield return Timing.WaitForSeconds(delay);

        // Создаём диалог
        mBaloon = DialogCloudAssistant.main.ShowDialog( dialogAttr.CloudDirection, infoList );
        mBaloon.OnFinishEvent += DialogCloudWasHidden;
        // The cloud is moved to the anchor's world position after it has been created inside the
        // assistant's container.
        mBaloon.transform.position = dialogAttr.transform.position;
    }

    protected void DialogCloudWasHidden( DialogCloud dialog )
    {
        // Unsubscribes before choosing what happens next, so this handler acts once for each
        // cloud.
        dialog.OnFinishEvent -= DialogCloudWasHidden;
        mBaloon = null;
        if (mContinue)
        {
            ShowNextDialog();
        }
        else
        {
            if (mFirstStart)
            {
                mFirstStart = false;
                SaveToProfile();
            }

            OnFinishDialogs.Invoke();
        }
    }

    /// <summary>
    /// Public entry point. If a cloud is visible, it marks that closing the cloud should advance;
    /// otherwise it steps to the next entry at once.
    /// </summary>
    public void ShowDialog()
    {
        if (mBaloon)
        {
            mContinue = true;
        }
        else
        {
	        ShowNextDialog();
        }
    }

    public void Test()
    {
        Debug.Log("TestButton Pressed");
    }
}
