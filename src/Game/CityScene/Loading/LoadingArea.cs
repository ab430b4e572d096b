/*
 * Value type that decides whether a rectangle belongs to a loading region made of a main rectangle
 * with up to two corner triangles cut away. Contains passes when the rectangle overlaps the main
 * rectangle and is not inside either triangle, and it always passes when ShowAll is set.
 */
using UnityEngine;

namespace Game.CityScene.Loading
{
	public struct LoadingArea
	{
		private Rect mainRect;

		private LoadingAreaCornerTriangle downTriangle;
		private LoadingAreaCornerTriangle upTriangle;

		/// <summary>
		/// if true, no checking is required
		/// </summary>
		public bool ShowAll;

		public LoadingArea(Rect mainRect, LoadingAreaCornerTriangle downTriangle, LoadingAreaCornerTriangle upTriangle)
		{
			this.mainRect = mainRect;
			this.downTriangle = downTriangle;
			this.upTriangle = upTriangle;
			ShowAll = false;
		}

		public bool Contains(Rect rect)
		{
			// && binds tighter than ||, so ShowAll alone makes this true.
			return ShowAll || IsInsideRect(rect) && !IsInsideTriangles(rect);
		}

		bool IsInsideRect(Rect rect)
		{
			// This is an overlap test, not a containment test: any shared area or touching edge
			// counts, and only a rectangle entirely to one side is rejected.
			if (mainRect.xMin > rect.xMax || mainRect.xMax < rect.xMin
			   || mainRect.yMin > rect.yMax || mainRect.yMax < rect.yMin)
			{
				return false;
			}
			return true;
		}

		bool IsInsideTriangles(Rect rect)
		{
			// A null triangle counts as not containing the rectangle, so a missing corner cuts
			// nothing away.
			var inDown = downTriangle != null && downTriangle.FullyContains(rect);
			var inUp = upTriangle != null && upTriangle.FullyContains(rect);
			return inDown || inUp;
		}

		void DrawLoadingArea()
		{
			DrawRect(mainRect, Color.white);
			if (downTriangle != null)
			{
				downTriangle.Draw();
			}
			if (upTriangle != null)
			{
				upTriangle.Draw();
			}
		}

		private void DrawRect(Rect rect, Color color)
		{
			Debug.DrawLine(rect.min, new Vector2(rect.xMin, rect.yMax), color);
			Debug.DrawLine(new Vector2(rect.xMin, rect.yMax), rect.max, color);
			Debug.DrawLine(rect.max, new Vector2(rect.xMax, rect.yMin), color);
			Debug.DrawLine(new Vector2(rect.xMax, rect.yMin), rect.min, color);
		}
	}
}
