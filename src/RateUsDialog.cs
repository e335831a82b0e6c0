using GaltaNo.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rate-us dialog of the Main scene. The component's own object stays active so it can be found;
/// the dialog is its inactive child until Show. Rate opens the store page and closes the dialog,
/// Later only closes it.
/// </summary>
public class RateUsDialog : MonoBehaviour
{
	[SerializeField]
	private GameObject dialog;

	[SerializeField]
	private Text textTitle;

	[SerializeField]
	private Text textLater;

	[SerializeField]
	private Button buttonRate;

	[SerializeField]
	private Button buttonLater;

	public static void Show()
	{
		FindObjectOfType<RateUsDialog>().dialog.SetActive(true);
	}

	private void Hide()
	{
		dialog.SetActive(false);
	}

	private void Awake()
	{
		textTitle.text = Localizer.Get(LocaleKey.RATE_US);
		textLater.text = Localizer.Get(LocaleKey.LATER);
		buttonRate.onClick.AddListener(() =>
		{
			Application.OpenURL(Localizer.Get(LocaleKey.PLAYSTORE_URL));
			Hide();
		});
		buttonLater.onClick.AddListener(Hide);
		Hide();
	}
}
