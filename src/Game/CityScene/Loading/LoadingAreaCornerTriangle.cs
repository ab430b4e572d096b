/*
 * Right triangle that cuts a corner off a loading area. a is the right-angle corner, b shares a's
 * y and c shares a's x. A rectangle counts as inside when its corner farthest from a lies on a's
 * side of the hypotenuse from b to c.
 */
using UnityEngine;

namespace Game.CityScene.Loading
{
	public class LoadingAreaCornerTriangle
	{
		private Vector2 a;
		private Vector2 b;
		private Vector2 c;

		// left corner is a
		bool isRightCornerMinX;
		// up corner is a
		bool isRightCornerMinY;

		public LoadingAreaCornerTriangle(Vector2 a, Vector2 b, Vector2 c)
		{
			this.a = a;
			// Whichever of b and c shares a's y becomes b, and whichever shares a's x becomes c,
			// so the order of those two arguments does not matter.
			this.b = b.y == a.y ? b : c;
			this.c = b.x == a.x ? b : c;

			isRightCornerMinX = this.a.x < this.b.x;
			isRightCornerMinY = this.a.y < this.c.y;
		}

		public bool FullyContains(Rect rect)
		{
			return IsUnderDiagonalSide(rect);
		}

		bool IsUnderDiagonalSide(Rect rect)
		{
			Vector2 point = GetCheckingPoint(rect);
			if (isRightCornerMinX)
			{
				return point.x < GetXOnDiagonalSide(point.y);
			}
			return point.x > GetXOnDiagonalSide(point.y);
		}

		Vector2 GetCheckingPoint(Rect rect)
		{
			return new Vector2(isRightCornerMinX ? rect.xMax : rect.xMin,
							   isRightCornerMinY ? rect.yMax : rect.yMin);
		}

		float GetXOnDiagonalSide(float y)
		{
			// Solves the line through b and c for x; with b (4,0), c (0,4) and y = 1, this gives
			// (0-4)(1-0)/4 + 4 = 3.
			return (c.x - b.x) * (y - b.y) / (c.y - b.y) + b.x;
		}

		public void Draw()
		{
			Debug.DrawLine(a, b);
			Debug.DrawLine(b, c);
			Debug.DrawLine(c, a);
		}
	}
}
