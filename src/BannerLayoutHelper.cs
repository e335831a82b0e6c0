using UnityEngine;

public class BannerLayoutHelper : MonoBehaviour
{
	/// <summary>
	/// Pushes the top edge down by the given amount, for example to leave room for a banner, and
	/// stretches the rest to the parent.
	/// </summary>
	public void SetOffset(float data)
	{
		Debug.Log(data);
		GetComponent<RectTransform>().offsetMax = new Vector2(0, -data);
		GetComponent<RectTransform>().offsetMin = Vector2.zero;
	}
}
