/*
 * Manages a building's status sign. On first use, an Animator loaded by the name "Sign" is
 * attached under this object. Show and Hide triggers drive its animation, and a child SignSprite
 * swaps the picture for the red or green type.
 */
using UnityEngine;
using System.Collections;

public class BuildingSign : MonoBehaviour 
{
	private Animator mAnimator;

	private SignSprite mSignSprite;

	/// <summary>
	/// Loads only while the field is empty, then reparents the sign here at zero local position, so
	/// later child lookups can find it.
	/// </summary>
	private Animator animator
	{
		get
		{
			if (!mAnimator)
			{
				mAnimator = ContentAssistant.main.GetItem<Animator>("Sign");
				if (mAnimator)
				{
					mAnimator.transform.parent = transform;
					mAnimator.transform.localPosition = Vector3.zero;
				}
			}
			return mAnimator;
		}
	}

	private SignSprite signSprite
	{
		get 
		{
			// Waits for the animator, because the SignSprite is searched among children that exist
			// only once the sign is attached.
			if (animator &&  mSignSprite == null)
			{
				mSignSprite = GetComponentInChildren<SignSprite>();
			}
			return mSignSprite;
		}
	}

	public enum SignType
	{
		None,
		Red,
		Green
	}

	public SignType CurrentType { get; set; }

	//показывается только у объекта, который доступен
	public void Show(SignType type)
	{
		if (CurrentType != type)
		{
			CurrentType = type;
			var state = animator.GetCurrentAnimatorStateInfo(0);
			// Firing the trigger only outside Show and Idle keeps a visible sign from replaying
			// its entrance, while the image still changes.
			if (!state.IsName("Show") && !state.IsName("Idle"))
				animator.SetTrigger("Show");
			SetImage(type);
		}
	}
	//после покупки
	public void Hide()
	{
		// Only acts from Idle; otherwise CurrentType keeps its old value, which still differs from
		// the new type, so the later Show proceeds.
		if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
		{
			CurrentType = SignType.None;
			animator.SetTrigger("Hide");
		}
	}

	public void ChangeSign(SignType type)
	{
		if (CurrentType == SignType.None)
			Show(type);
		else
		if (CurrentType != type)
		{
			StartCoroutine(ChangeSignCoroutine(type));
		}
	}

	IEnumerator ChangeSignCoroutine(SignType type)
	{
		Hide();
		// The one-second pause gives the Hide animation time to play before Show.
		yield return new WaitForSeconds(1);
		var state = animator.GetCurrentAnimatorStateInfo(0);
		Debug.Log("Current Animator State Show? " + state.IsName("Show"));
		Debug.Log("Current Animator State Idle? " + state.IsName("Idle"));
		Debug.Log("Current Animator State Hide? " + state.IsName("Hide"));
		Show(type);
	}

	void SetImage(SignType type)
	{
		if (signSprite)
		{
			signSprite.SetImage(type);
		}
	}
}
