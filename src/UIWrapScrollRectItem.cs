/*
 * Scroll list item that wraps its realIndex, which may be negative, onto the owning scroll rect's
 * totalItem range, and each frame writes its indexes and positions to a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWrapScrollRectItem : UIDepth {

    public UIWrapScrollRect myScrollRect;
    public Text lblPositon;
    public int localIndex;
    public int realIndex;


    public int DataIndex
    {
        get
        {
            int total = myScrollRect.totalItem;
            int mod = (realIndex % total);
            // C# % keeps the dividend's sign, so realIndex -1 with total 5 gives -1, which becomes
            // 4.
            if (mod < 0)
            {
                mod += total;
            }
            return Mathf.Clamp(mod,0,myScrollRect.totalItem);
        }
    }
	
    private void Update() {
        // The red bold figure is realIndex, followed by local and world positions and DataIndex.
        lblPositon.text = string.Format("<b><color=red>{2}</color></b>\nL: {0}\nW: {1}\nDataIdx {3}",
                                    transform.localPosition,
                                    transform.position,realIndex,DataIndex
                                    );

    }
}
