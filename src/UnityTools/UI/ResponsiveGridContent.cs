/*
 * Arranges active children in a grid of equal cells with a fixed aspect ratio, choosing the column
 * count that gives each cell the largest area. UpdateLayout collects the active children and asks
 * RecalculateLayout for grid size, cell size, start point and steps. It then fills the grid row by
 * row from the top-left. RecalculateLayout limits the area to maxWidth and maxHeight, removes the
 * borders, tries each column count through CalculateTotalArea, rounds and caps the cell size, and
 * centres the grid.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityTools.UI {
	public class ResponsiveGridContent : ResponsiveChildControlContent {

		public float leftBorder;
		public float rightBorder;
		public float topBorder;
		public float bottomBorder;
		public float horizontalSpacing;
		public float verticalSpacing;
		
		public float maxWidth;
		public float maxHeight;
		/// <summary>
		/// Height divided by width. The default of 3/4 gives cells 4 wide by 3 high.
		/// </summary>
		public float aspectRatio = 3f/4f;

		public float childMaxWidth;
		public float childMaxHeight;
		
		/// <summary>
		/// Rebuilt on each UpdateLayout and read by RecalculateLayout, so it must be filled before
		/// that call.
		/// </summary>
		protected List<ResponsiveChildView> visibleChilds;
		
		public override void UpdateLayout () {
			base.UpdateLayout ();
			// With no registered children nothing is placed.
			if(childs != null) {
				visibleChilds = new List<ResponsiveChildView>();
				for(int i = 0; i < childs.Count; i++) {
					// Children hidden through activeSelf take no cell and keep their last size and
					// position.
					if(childs[i].gameObject.activeSelf) {
						visibleChilds.Add(childs[i]);
					}
				}
				
				int rows, cols;
				float childWidth, childHeigth;
				float startX, startY;
				float stepX, stepY;
				
				RecalculateLayout(out rows, out cols, out childWidth, out childHeigth,
				                  out startX, out startY, out stepX, out stepY);
				
				int row = 0;
				int col = 0;
				// Steps go right across the columns, then wrap to the next row. stepY is negative,
				// so rows go downward.
				for(int i = 0; i < visibleChilds.Count; i++) {
					float x = startX + col * stepX;
					float y = startY + row * stepY;
					
					visibleChilds[i].Size = new Vector2(childWidth, childHeigth);
					visibleChilds[i].Position = new Vector2(x, y);
					
					col++;
					if(col == cols) {
						col = 0;
						row++;
					}
				}
			}
		}

		protected virtual void RecalculateLayout(out int rows, out int cols,
		                                         out float childWidth, out float childHeight,
		                                         out float startX, out float startY,
		                                         out float stepX, out float stepY) {
			rows = 0;
			cols = 0;
			childWidth = 0f;
			childHeight = 0f;
			startX = 0f;
			startY = 0f;
			stepX = 0f;
			stepY = 0f;
			
			float maxAreaWidth = RectTransform.rect.width;
			float maxAreaHeight = RectTransform.rect.height;
			
			float areaX = 0f;
			float areaY = 0f;
			// A zero or negative maxWidth means no limit. Example: rect 1000 and maxWidth 800 give
			// areaX 100 and an area width of 800.
			if(maxWidth > 0f && maxAreaWidth > maxWidth) {
				areaX = (maxAreaWidth - maxWidth) / 2f;
				maxAreaWidth = maxWidth;
			}
			if(maxHeight > 0f && maxAreaHeight > maxHeight) {
				areaY = (maxAreaHeight - maxHeight) / 2f;
				maxAreaHeight = maxHeight;
			}
			
			float rawAreaWidth = maxAreaWidth - leftBorder - rightBorder;
			float rawAreaHeight = maxAreaHeight - topBorder - bottomBorder;
			
			float maxSquare = 0f;
			
			// Each column count from 1 to the child count is tried with ceil(count / cols) rows.
			// For 5 children that gives 1x5, 2x3, 3x2, 4x2 and 5x1.
			for(int i = 1; i <= visibleChilds.Count; i ++) {
				int neededRows = Mathf.CeilToInt((float)visibleChilds.Count / (float)i);
				if(i * neededRows >= visibleChilds.Count)
				{
					float calcChildWidth;
					float calcChildHeight;
					float square = CalculateTotalArea(rawAreaWidth, rawAreaHeight,
					                                  neededRows, i,
					                                  out calcChildWidth, out calcChildHeight);
					// The strict comparison keeps the smallest column count on ties. With no
					// visible children the loop never runs, so rows and cols stay 0.
					if(square > maxSquare)
					{
						maxSquare = square;
						childWidth = calcChildWidth;
						childHeight = calcChildHeight;
						cols = i;
						rows = neededRows;
					}
				}
			}
			
			// Rounding comes before the caps, and each cap applies on its own, so capping only one
			// side changes the cell's aspect ratio.
			childWidth = Mathf.Round(childWidth);
			childHeight = Mathf.Round(childHeight);
			
			if(childMaxWidth > 0f
			    && childWidth > childMaxWidth) {
				childWidth = childMaxWidth;
			}
			if(childMaxHeight > 0f
			    && childHeight > childMaxHeight) {
				childHeight = childMaxHeight;
			}
			
			// Uses the real grid size after rounding and capping, so the grid is centred in the
			// area inside the borders.
			float actualAreaWidth = cols * childWidth + (cols - 1) * horizontalSpacing;
			float actualAreatHeight = rows * childHeight + (rows - 1) * verticalSpacing;
			
			areaX += (rawAreaWidth - actualAreaWidth) / 2f;
			areaY += (rawAreaHeight - actualAreatHeight) / 2f;
			
			startX = Mathf.Round(areaX + leftBorder);
			// Negated because y runs downward from the top anchor. Example: areaY 20 and topBorder
			// 10 give startY -30.
			startY = -Mathf.Round(areaY + topBorder);
			stepX = Mathf.Round(childWidth + horizontalSpacing);
			stepY = -Mathf.Round(childHeight + verticalSpacing);
		}
		
		protected virtual float CalculateTotalArea(float rawAreaWidth, float rawAreaHeight,
		                                           int rows, int cols,
		                                           out float childWidth, out float childHeight) {
			// Example: an area of 400x300, spacing 0, aspect 0.75, 2x2 grid gives 200 wide and 150
			// high per cell.
			float widthPerChild = (rawAreaWidth - (cols - 1) * horizontalSpacing) / cols;
			float heightPerChild = (rawAreaHeight - (rows - 1) * verticalSpacing) / rows;
			
			float widthByWidth = widthPerChild;
			float heightByWidth = widthPerChild * aspectRatio;
			
			float widthByHeight = heightPerChild / aspectRatio; 
			float HeightByHeigth = heightPerChild;
			
			childWidth = 0f;
			childHeight = 0f;
			
			// Takes the tighter limit and derives the other side. In the example, both width
			// limits are 200, so the cell is 200x150 with area 30000.
			if(aspectRatio < 1) {
				childWidth = (widthByWidth < widthByHeight) ? widthByWidth : widthByHeight;
				childHeight = childWidth * aspectRatio;
			}
			else {
				childHeight = (heightByWidth < HeightByHeigth) ? heightByWidth : HeightByHeigth;
				childWidth = childHeight / aspectRatio;
			}
			return childWidth * childHeight;
		}
		
		
	}
}
