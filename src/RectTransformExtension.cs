/*
 * Extension helpers for sizing and placing UI RectTransforms: sizes are read from the laid-out
 * rect but written through sizeDelta, and the other axis is kept.
 */
using UnityEngine;

public static class RectTransformExtension
{
    public static RectTransform AsRectTransform(this Transform transform)
    {
        // Gives null for a plain Transform that is not a RectTransform.
        return transform as RectTransform;
    }

    public static float GetWidth(this RectTransform rt)
    {
        return rt.rect.width;
    }

    public static void SetWidth(this RectTransform rt, float width)
    {
        // With stretched horizontal anchors the rect's width is sizeDelta.x plus the anchor span,
        // so GetWidth can then differ from the width set here.
        rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
    }

    public static float GetHeight(this RectTransform rt)
    {
        return rt.rect.height;
    }

    public static void SetHeight(this RectTransform rt, float height)
    {
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
    }

    /// <summary>
    /// Places the pivot at the given point of the parent's space.
    /// </summary>
    public static void SetPositionOfPivot(this RectTransform rt, Vector2 position)
    {
        rt.localPosition = new Vector3(position.x, position.y, rt.localPosition.z);
    }
}
