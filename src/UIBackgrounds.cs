/*
 * A panel listing the configured background skins as preview tiles. Tiles are built once, and Show
 * then marks the tile whose name matches the saved background. Tapping a tile opens the shared
 * preview with that background and the saved back and face.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class UIBackgrounds : MonoBehaviour
{
	[SerializeField]
	private	UIBackgroundSet	prefab;
	[SerializeField]
	private	Button			buttonDone;
	[SerializeField]
	private	UIPreview		uiPreview;
	[SerializeField]
	private	Transform		container;
	[SerializeField]
	private	SkinBackground[]	skins;

	private	UIBackgroundSet[]	skinPreviews;

	private	IPresenter	presenter;

	public	void Show()
	{
		// Called directly because Unity skips Awake on an inactive object; the null guard makes
		// the later automatic call a no-op.
		Awake();

		gameObject.SetActive(true);

		for (var i = 0; i < skinPreviews.Length; i++)
		{
			var		skinPreview = skinPreviews[i];

			// Matching is by name, which holds because each tile is renamed after its skin when
			// built.
			skinPreview.selected = ProfileStorage.skinBackground.name == skinPreview.name;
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

		// Clears placeholder children before building; this walks backwards from the last index.
		for (var i = container.childCount - 1; i >= 0; i--)
			Destroy(container.GetChild(i).gameObject);

		skinPreviews = new UIBackgroundSet[skins.Length];
		for (var i = 0; i < skins.Length; i++)
		{
			var      skin = skins[i];

			var      skinPreview = Instantiate(prefab, container);
			skinPreview.transform.localScale = Vector3.one;
			skinPreview.name = skin.name;

			skinPreview.Setup(skin, () =>
			{
				// Passes Hide as the callback, which the preview may use to close this panel.
				uiPreview.Show(skin, ProfileStorage.skinBack, ProfileStorage.skinFace, Hide, null);
			});

			skinPreviews[i] = skinPreview;
		}
	}
}
