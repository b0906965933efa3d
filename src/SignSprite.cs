/*
 * Sets the sprite on a descendant named SignImage. Green gives the success sprite and Red gives
 * the warning sprite.
 */
using UnityEngine;

public class SignSprite : MonoBehaviour 
{
	public Sprite SuccessSprite;
	public Sprite WarningSprite;

	public void SetImage(BuildingSign.SignType type)
	{
		//получили дочерний объект, привязываем к нему все нужное
		var signImage = transform.FindDeepChild("SignImage");
		if (signImage)
		{
			//выставляем необходимый спрайт
			switch (type)
			{
				case BuildingSign.SignType.Green:
				{
					signImage.GetComponent<SpriteRenderer>().sprite = SuccessSprite;
					break;
				}
				case BuildingSign.SignType.Red:
				{
					signImage.GetComponent<SpriteRenderer>().sprite = WarningSprite;
					break;
				}
			}
		}
	}
}
