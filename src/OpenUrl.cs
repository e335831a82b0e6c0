using UnityEngine;

/// <summary>
/// Just a simple component that opens an url.
/// </summary>
public class OpenUrl : MonoBehaviour
{
	#pragma warning disable

	/// <summary>
	/// Set in the inspector and passed unchanged to Application.OpenURL.
	/// </summary>
	[SerializeField]
	private string urlToOpen;

	/// <summary>
	/// Used in game to open url.
	/// </summary>
	public void Open()
	{
		Application.OpenURL(urlToOpen);
	}
}
