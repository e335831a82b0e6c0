/*
 * Stretches the attached RectTransform over its parent, inset from the top by offset.
 */
using UnityEngine;

public class BannerLayoutHelper : MonoBehaviour
{
	public void SetOffset(float offset)
	{
		Debug.Log(offset);
		GetComponent<RectTransform>().offsetMax = new Vector2(0, -offset);
		GetComponent<RectTransform>().offsetMin = Vector2.zero;
	}
}
