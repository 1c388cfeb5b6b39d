using UnityEngine;

/// <summary>
/// Draw order of a UI object among its siblings: Depth is the sibling index, so a later sibling
/// draws on top.
/// </summary>
public class UIDepth : MonoBehaviour
{
    public int Depth
    {
        get { return transform.GetSiblingIndex(); }
        set
        {
            // Values past the last sibling, such as int.MaxValue, place it last.
            int last = transform.parent ? transform.parent.childCount - 1 : 0;
            transform.SetSiblingIndex(Mathf.Clamp(value, 0, last));
        }
    }

    public void MoveFront()
    {
        transform.SetAsLastSibling();
    }
}
