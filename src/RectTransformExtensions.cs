/*
 * Extension helpers that pin a RectTransform to a top corner or the top center and set its offset
 * from that point, plus one that changes only the X offset.
 */
using UnityEngine;

public static class RectTransformExtensions
{
	public static void PositionTopLeft(this RectTransform rectTransform, Vector3 position)
	{
		// Setting both anchors to the same point makes anchoredPosition an offset from that
		// corner; the Z of the given Vector3 is dropped by the conversion to Vector2.
		rectTransform.anchorMin = new Vector2(0, 1);
		rectTransform.anchorMax = new Vector2(0, 1);
		rectTransform.anchoredPosition = position;
	}
	public static void PositionTopCenter(this RectTransform rectTransform, Vector3 position)
	{
		rectTransform.anchorMin = new Vector2(0.5f, 1);
		rectTransform.anchorMax = new Vector2(0.5f, 1);
		rectTransform.anchoredPosition = position;
	}
	public static void PositionTopRight(this RectTransform rectTransform, Vector3 position)
	{
		rectTransform.anchorMin = new Vector2(1, 1);
		rectTransform.anchorMax = new Vector2(1, 1);
		rectTransform.anchoredPosition = position;
	}

	public static void SetAnchoredPositionX(this RectTransform rectTransform, float x)
	{
		// Keeps the current Y and replaces only X.
		rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
	}
}
