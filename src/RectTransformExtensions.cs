/*
 * Read or set a RectTransform's size through sizeDelta, keeping the other axis unchanged.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static float GetHeight(this RectTransform rectTransform)
    {
        // This equals the rect's height only when its anchors do not stretch vertically.
        return rectTransform.sizeDelta.y;
    }

    public static void SetHeight(this RectTransform rectTransform, float height)
    {
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
    }

    public static void SetWidth(this RectTransform rectTransform, float width)
    {
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
    }
}
