/*
 * A selectable preview tile for a background skin that shows its sprite and fades an outline to
 * mark the current choice.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBackgroundSet : MonoBehaviour
{
	[SerializeField]
	private	Image		imagePreview;
	[SerializeField]
	private Image		imageOutline;

	public	bool		selected
	{
		set => imageOutline.DOFade(value ? 1 : 0, 0.2f);
	}

	public	void Setup(SkinBackground skin, UnityAction onClick)
	{
		imagePreview.overrideSprite = skin.sprite;
		// Makes the preview clickable, reusing any existing Button or adding one; a repeated Setup
		// stacks listeners.
		imagePreview.raycastTarget 	= true;
		(imagePreview.GetComponent<Button>() ?? imagePreview.gameObject.AddComponent<Button>())
			.onClick.AddListener(onClick);
	}
}
