   /*
    * Recycles a fixed set of item views inside a ScrollRect so that up to totalItem entries can be
    * scrolled through. Start collects the items, sorts them by Depth, numbers and names them, then
    * lays them out through Reposition; OnValidate reapplies the layout when values change in the
    * editor. During horizontal scrolling, OnScrolling moves maxPerLine items from one end of the
    * content's child list to the other. Each moved item takes the realIndex next to the opposite
    * end and a position computed from it. realIndex is bounded to 0..totalItem-1 unless movement
    * is Unrestricted.
    */
   using UnityEngine;
using UnityEngine.UI;
using System;

[AddComponentMenu ("UISystem/Optimize/UIWrapScrollRect")]
public class UIWrapScrollRect : MonoBehaviour {

	public ScrollRect scrollRect;
	public UIWrapScrollRectItem[] items;
	/// <summary>
	/// Cell size in pixels; the step between cells is itemSize plus gap on that axis.
	/// </summary>
	public int itemSize = 100;
	public int totalItem = 100;
	public Vector2 gap;		// gap between item
	/// <summary>
	/// Items per line. OnValidate clamps it to at least 1, which keeps the layout and swap
	/// divisions off zero.
	/// </summary>
	public int maxPerLine;
	
	public RectTransform Content {
		get {
			return scrollRect.content;
		}
	}
	/// <summary>
	/// Unrestricted movement is treated as endless, which lifts the realIndex bounds in both swaps.
	/// </summary>
	public bool IsInfinity {
		get {
			return scrollRect.movementType == ScrollRect.MovementType.Unrestricted;
		}
	}

	public Vector2 ScrollNormalizePos {
		get {
			return new Vector2(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
		}
		set {
			scrollRect.normalizedPosition = value;
		}
	}

	public Transform FirstItem {
		get {
			return scrollRect.content.GetChild(0);
		}
	}

	public Transform LastItem {
		get {
			return scrollRect.content.GetChild(scrollRect.content.childCount - 1);
		}
	}

	/// <summary>
	/// Half the viewport width on either side of it; for a width of 400, Left is -200 and Right is
	/// 600.
	/// </summary>
	public float Left {
		get {
			float w = scrollRect.transform.AsRectTransform().GetWidth();
			return (-w * 0.5f);
		}
	}

	public float Right {
		get {
			float w = scrollRect.transform.AsRectTransform().GetWidth();
			return (w + w * 0.5f);
		}
	}

	void Start() {
		scrollRect.onValueChanged.AddListener(OnScrolling);
		items = scrollRect.content.GetComponentsInChildren<UIWrapScrollRectItem>(true);
		Array.Sort(items, (a, b) => a.Depth.CompareTo(b.Depth));
		for (int i = 0; i < items.Length; i++) {
			items[i].localIndex = i;
			items[i].realIndex = i;
			items[i].name = i.ToString("000");
		}
		Reposition();
	}

	void OnValidate() {
		maxPerLine = Mathf.Clamp(maxPerLine, 1, int.MaxValue);
		Reposition();
	}

	void Reposition() {
		// For example, size 100, gap.x 10, 100 items and 2 per line give a width of 110 * 100 / 2
		// = 5500.
		Content.SetWidth((itemSize + gap.x) * totalItem / maxPerLine);
		items = scrollRect.content.GetComponentsInChildren<UIWrapScrollRectItem>(true);
		Array.Sort(items, (a, b) => a.Depth.CompareTo(b.Depth));
		for (int i = 0; i < items.Length; i++) {
			items[i].localIndex = i;
			items[i].realIndex = i;
			items[i].name = i.ToString("000");
		}

		// _line is the slot within the current line and _rowPerLine is the line number. With 2 per
		// line and 10 px gaps, horizontal items land at (50,0), (50,-110), (160,0).
		int _line = 0;
		int _rowPerLine = 0;
		for (int i = 0; i < items.Length; i++) {
			UIWrapScrollRectItem o = items[i];
			Vector2 localPos = scrollRect.horizontal ? 
				new Vector2((itemSize + gap.x) * _rowPerLine + (itemSize * 0.5f), -(itemSize + gap.y) * _line) : 
				new Vector2((itemSize + gap.x) * _line + (itemSize * 0.5f), -(itemSize + gap.y) * _rowPerLine);
			o.transform.AsRectTransform().SetPositionOfPivot(localPos);
			if (maxPerLine > 0) {
				if ((++_line) >= maxPerLine) {
					_line = 0;
					_rowPerLine += 1;
				}
			}
		}
	}

	void OnScrolling(Vector2 pos) {
		if (scrollRect.horizontal) {
			// Speeds of 1 or less are ignored, so a nearly still view never swaps.
			if (Mathf.Abs(scrollRect.velocity.x) > 1) {
				#region Forward
				// Combined with the check above, this means velocity below -1, with content moving
				// left.
				if (scrollRect.velocity.x < 1) {
					if (FirstItem) {
						if (FirstItem.position.x < Left) {
							// A whole line is moved at a time so the grid keeps its shape.
							for (int i = 0; i < maxPerLine; i++) {
								SwapFirstToLast();
							}
						}
					}
				}
				#endregion
				#region Backward
				else if (scrollRect.velocity.x > 1) {
					if (LastItem) {
						if (LastItem.position.x > Right) {
							for (int i = 0; i < maxPerLine; i++) {
								SwapLastToFirst();
							}
						}
					}
				}
				#endregion
			}
		} else if (scrollRect.vertical) {
			if (Mathf.Abs(scrollRect.velocity.y) > 1) {
				
			}
		}
	}

	/// <summary>
	/// Moves the first child after the last and gives it the next realIndex. For example, with 2
	/// per line and a last realIndex of 5, it becomes 6 at x = 3 * 110 + 50 = 380.
	/// </summary>
	public void SwapFirstToLast() {
		UIWrapScrollRectItem fItem = FirstItem.GetComponent<UIWrapScrollRectItem>();
		UIWrapScrollRectItem lItem = LastItem.GetComponent<UIWrapScrollRectItem>();

		// At the list end with bounded movement, nothing moves.
		if (IsInfinity == false && lItem && (lItem.realIndex >= (totalItem - 1))) {
			return;
		}
		
		fItem.realIndex = lItem.realIndex + 1;
		
		Vector2 pos = new Vector2(
			Mathf.FloorToInt((fItem.realIndex / maxPerLine)) * (itemSize + gap.x) + (itemSize * 0.5f), 0);
		pos.y = (fItem.DataIndex % maxPerLine) * -(itemSize + gap.y);
		fItem.transform.localPosition = pos;
		// Taking the last child's sibling index places this item at the end of the child list.
		fItem.transform.SetSiblingIndex(lItem.transform.GetSiblingIndex());
	}
	
	/// <summary>
	/// Mirror of SwapFirstToLast. For example, a first realIndex of 4 gives the moved item 3, at x
	/// = 1 * 110 + 50 = 160.
	/// </summary>
	public void SwapLastToFirst() {
		UIWrapScrollRectItem fItem = FirstItem.GetComponent<UIWrapScrollRectItem>();
		UIWrapScrollRectItem lItem = LastItem.GetComponent<UIWrapScrollRectItem>();
		
		if (IsInfinity == false && fItem && (fItem.realIndex <= 0)) {
			return;
		}

		lItem.realIndex = fItem.realIndex - 1;
		Vector2 pos = new Vector2(
			Mathf.FloorToInt((lItem.realIndex / maxPerLine)) * (itemSize + gap.x) + (itemSize * 0.5f), 0);
		pos.y = (lItem.DataIndex % maxPerLine) * -(itemSize + gap.y);
		lItem.transform.localPosition = pos;
		// Taking the first child's index places this item at the start of the child list.
		lItem.transform.SetSiblingIndex(fItem.transform.GetSiblingIndex());
	}

	/// <summary>
	/// On-screen readout of scroll state, with buttons to run one swap at a time without dragging;
	/// drawn in debug builds only.
	/// </summary>
	void OnGUI() {
		if (!Debug.isDebugBuild) return;
		// Changes the shared skin's label colour, so other labels drawn with this skin also turn
		// red.
		GUI.skin.label.normal.textColor = Color.red;
		RectTransform scrollR = scrollRect.transform as RectTransform;
		RectTransform contentR = scrollRect.content.transform as RectTransform;
		GUILayout.Label(new GUIContent(scrollR.rect.ToString()));
		GUILayout.Label(new GUIContent(contentR.rect.ToString()));
		GUILayout.Label(new GUIContent("cPos: " + scrollRect.normalizedPosition.ToString()));
		GUILayout.Label(new GUIContent("vPos: " + ScrollNormalizePos.ToString()));
		GUILayout.Label(new GUIContent("scrollSensitivity: " + scrollRect.scrollSensitivity.ToString()));
		GUILayout.Label(new GUIContent("scrollVelocity: " + scrollRect.velocity.ToString()));
		if (GUILayout.Button("Swap F-L")) {
			SwapFirstToLast();
		}
		if (GUILayout.Button("Swap L-F")) {
			SwapLastToFirst();
		}
	}
}
