/*
 * A panel listing the card back skins. It builds its tiles once, marks the saved back as selected,
 * and opens the shared preview with the tapped back and the current background and face.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class UIBacks : MonoBehaviour
{
	[SerializeField]
	private	UIBackSet		prefab;
	[SerializeField]
	private	Button			buttonDone;
	[SerializeField]
	private	UIPreview		uiPreview;
	[SerializeField]
	private	Transform		container;
	[SerializeField]
	private	SkinCardBack[]	skins;

	private	UIBackSet[]	skinPreviews;

	private	IPresenter	presenter;

	public	void Show()
	{
		// Builds the tiles on the first Show even if the object began inactive; the guard prevents
		// a second build.
		Awake();

		gameObject.SetActive(true);

		for (var i = 0; i < skinPreviews.Length; i++)
		{
			var		skinPreview = skinPreviews[i];

			// Works because each tile carries its skin's name.
			skinPreview.selected = ProfileStorage.skinBack.name == skinPreview.name;
		}

		presenter.Show(null);
	}

	public	void Hide()
	{
		presenter.Hide(() => gameObject.SetActive(false));
	}

	private	void Awake()
	{
		if (skinPreviews != null)
			return;

		presenter = this.GetComponent<IPresenter>();

		buttonDone.onClick.AddListener(Hide);

		// Removes existing children before the tiles are created.
		for (var i = container.childCount - 1; i >= 0; i--)
			Destroy(container.GetChild(i).gameObject);

		skinPreviews = new UIBackSet[skins.Length];
		for (var i = 0; i < skins.Length; i++)
		{
			var      skin = skins[i];

			var      skinPreview = Instantiate(prefab, container);
			skinPreview.transform.localScale = Vector3.one;
			skinPreview.name = skin.name;

			skinPreview.Setup(skin, () =>
			{
				// The tapped back is combined with the saved background and face in the preview.
				uiPreview.Show(ProfileStorage.skinBackground, skin, ProfileStorage.skinFace, Hide, null);
			});

			skinPreviews[i] = skinPreview;
		}
	}
}
