/*
 * Grows a GridLayoutGroup's RectTransform height to fit its children. Start records the original
 * height, then calls AutoAdjust and schedules both AutoAdjust and AutoFixHeight every second.
 * AutoAdjust must run before AutoFixHeight because it sets columnCount and originWidth. The height
 * only ever grows past the original.
 */
namespace Common.Layout {
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	///<summary>
	/// 設置Layout尺寸
	///</summary>
	public class LayoutAutoFixHeight : MonoBehaviour {
		/// <summary>
		/// Y軸偏移問題
		/// </summary>
		public int offestY;

		private int columnCount;
		private float originWidth;
		private float originHeight;

		// Use this for initialization
		void Start() {

			RectTransform rt = this.gameObject.GetComponent<RectTransform>();
			// Captured once, before AutoAdjust changes the anchors. It is the minimum height the
			// grid keeps.
			originHeight = rt.rect.height;
			AutoAdjust();
			// InvokeRepeating looks methods up by their string names, so renaming either method
			// quietly stops these calls.
			InvokeRepeating("AutoAdjust", 0f, 1.0f);
			InvokeRepeating("AutoFixHeight", 0f, 1.0f);
		}

		public void AutoFixHeight() {
			// Rows are rounded up; for example, 7 children in 3 columns gives ceil(2.33), which is
			// 3 rows.
			int rowCount = System.Convert.ToInt16(System.Math.Ceiling(((float)this.gameObject.transform.childCount / columnCount)));
			float padingTop = gameObject.GetComponent<GridLayoutGroup>().padding.top;
			float padingBottom = gameObject.GetComponent<GridLayoutGroup>().padding.bottom;
			float height = gameObject.GetComponent<GridLayoutGroup>().cellSize.y;
			float spacing = gameObject.GetComponent<GridLayoutGroup>().spacing.y;

			// Example: a cell height of 100, spacing of 10, 3 rows, offestY of 0 and padding of 5
			// and 5 give 330 - 10 + 10 = 330.
			float newHeight = ((height + spacing) * rowCount) - spacing - offestY + padingTop + padingBottom;
			// When the anchors stretch horizontally, originWidth is 0, so sizeDelta.x = 0 keeps
			// the width equal to the anchor span.
			if (originHeight < newHeight) {
				this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(originWidth, newHeight);
			}


		}

		private void AutoAdjust() {
			RectTransform rt = this.gameObject.GetComponent<RectTransform>();
			originWidth = rt.rect.width;
			// With a top-center pivot, extra height extends downward.
			rt.pivot = new Vector2(0.5f, 1.0f);
			float minX = rt.anchorMin.x;
			float maxX = rt.anchorMax.x;
			// Stretched horizontal anchors take their width from the parent, so sizeDelta.x must
			// be 0 rather than the measured width.
			if (minX != maxX) {
				originWidth = 0f;
			}
			float minY = rt.anchorMin.y;
			float maxY = rt.anchorMax.y;
			// Vertical stretch is turned into a fixed middle anchor, so that sizeDelta.y becomes
			// the real height that AutoFixHeight sets.
			if (minY != maxY) {
				rt.anchorMin = new Vector2(minX, 0.5f);
				rt.anchorMax = new Vector2(maxX, 0.5f);
				rt.sizeDelta = new Vector2(0f, originHeight);
			}

			GridLayoutGroup gridLayoutGroup = gameObject.GetComponent<GridLayoutGroup>();
			if (gridLayoutGroup.constraint == GridLayoutGroup.Constraint.FixedColumnCount) {
				columnCount = gridLayoutGroup.constraintCount;
			}
			else {
				float width = gridLayoutGroup.cellSize.x;
				// Without a fixed column count, columns = floor(width / cell width), at least 1 as
				// the grid itself lays out; e.g. 350 / 100 gives 3.
				columnCount = System.Math.Max((short)1, System.Convert.ToInt16(System.Math.Floor(rt.rect.width / width)));
			}
		}
	}

}
