/*
 * Stacks scrollRect's children vertically, each below the previous one by its height plus padding,
 * then sizes scrollRect to fit; Update reruns this whenever NeedReposition reports an unexpected
 * size.
 */
using UnityEngine;

public class UIExpandedItem : MonoBehaviour {

	public RectTransform scrollRect;

	public float minHeight;

	public float maxHeight;

	public float padding;

	public bool IsExpanded (RectTransform trans) {

		if (trans == null) {

			return false;
		}
		return trans.GetHeight() >= maxHeight;
	}

	void OnEnable () {
		Reposition();
	}

	public void Reposition () {

		scrollRect.SetHeight(0);

		Transform[] childs = GetChilds();

		if (childs == null) {
			
			return;
		}

		// With fewer than two children nothing is placed, and scrollRect keeps the zero height set
		// above.
		if (childs.Length < 2) {

			return;
		}
		
		float totalHeight = 0;
		for (int i = 1; i < childs.Length; i++) {
			
			RectTransform current = childs[i - 1].AsRectTransform();
			RectTransform next = childs[i].AsRectTransform();

			float height = current.GetHeight();
			Vector3 pos = current.localPosition - (height + padding) * Vector3.up;
			next.localPosition =  pos;

			totalHeight += height;
		}

		RectTransform last = childs[childs.Length - 1].AsRectTransform();
		// Heights 10, 20, 30 with padding 5: the loop sums 30, plus the last 30, plus 5*3, giving
		// 75.
		scrollRect.SetHeight(totalHeight + last.GetHeight() + padding * childs.Length);
	}

	public Transform[] GetChilds () {

		Transform[] childs = null;
		if (scrollRect) {

			childs = new Transform[scrollRect.childCount];
			for (int i = 0; i < childs.Length; i++) {

				childs[i] = scrollRect.GetChild(i);
			}
		}

		return childs;
	}

	public bool NeedReposition () {

		// Returns true when scrollRect is taller than minHeight per child, or when any child's
		// height is neither minHeight nor maxHeight.
		if (scrollRect.GetHeight() > minHeight * scrollRect.childCount) {

			return true;			
		}

		foreach (RectTransform child in scrollRect) {

			if (child.GetHeight() == minHeight || child.GetHeight() == maxHeight) {
				
				continue;
			}

			return true;
		}

		return false;
	}

	// Update is called once per frame
	void Update () {

		if (!NeedReposition()) {
			
			return;
		}

		Reposition();
	}
}
