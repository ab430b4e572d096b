/*
 * Builds the world-space area to preload around the camera view. The area is the screen rectangle
 * stretched by loadingVector in the direction of motion. For diagonal motion it adds the two
 * triangles in the corners of that stretched rectangle that the moved screen never reaches. The
 * caller passes the view's lower-left and upper-right corners, then reads CountMainRect,
 * CountDownTriangle and CountUpTriangle into one area.
 */
using UnityEngine;

namespace Game.CityScene.Loading
{
    public class LoadingAreaCounter
    {
        private Vector2 leftDownCorner;
        private Vector2 rightDownCorner;
        private Vector2 leftUpCorner;
        private Vector2 rightUpCorner;

        private Vector2 loadingVector;

        public LoadingAreaCounter(Vector2 leftDownCorner, Vector2 rightUpCorner, Vector2 loadingVector)
        {
            this.leftDownCorner = leftDownCorner;
            this.rightUpCorner = rightUpCorner;
            this.loadingVector = loadingVector;
            // The other two corners are derived once here so each triangle method can start from
            // the corner it needs.
            rightDownCorner = new Vector2(rightUpCorner.x, leftDownCorner.y);
            leftUpCorner = new Vector2(leftDownCorner.x, rightUpCorner.y);
        }

        /// <summary>
        /// Example: corners (0,0) and (10,6) with loadingVector (2,-1) give Rect(0,-1,12,7); the
        /// origin moves only along axes where the vector is negative, and each side grows by the
        /// vector's absolute size.
        /// </summary>
        public Rect CountMainRect()
        {
            var mainRectX = loadingVector.x>0 ? leftDownCorner.x : leftDownCorner.x +loadingVector.x;
            var mainRectY = loadingVector.y>0 ? leftDownCorner.y : leftDownCorner.y + loadingVector.y;
            var width = rightUpCorner.x - leftDownCorner.x + Mathf.Abs(loadingVector.x);
            var height = rightUpCorner.y - leftDownCorner.y + Mathf.Abs(loadingVector.y);
            return new Rect(mainRectX, mainRectY, width, height);
        }

        public LoadingAreaCornerTriangle CountDownTriangle()
        {
            // A near-zero component means motion along one axis; the stretched rectangle then has
            // no uncovered corner, so no triangle is returned.
            if (Mathf.Abs(loadingVector.x) <= 0.01f || Mathf.Abs(loadingVector.y) <= 0.01f)
                return null;

            // Equal signs (up-right or down-left) leave the lower-right and upper-left corners
            // uncovered; opposite signs leave the lower-left and upper-right ones.
            if (Mathf.Sign(loadingVector.x) == Mathf.Sign(loadingVector.y))
                return CountRightDownTriangle();
            else
                return CountLeftDownTriangle();
        }

        private LoadingAreaCornerTriangle CountRightDownTriangle()
        {
            // Example with corners (0,0),(10,6) and vector (2,1): additional is (12,1) and
            // innerVertex is (12,0), giving the triangle (12,0),(10,0),(12,1) in the main rect's
            // lower-right corner. The conditional move lands on the main rect's own corner for
            // either sign of the vector.
            var additional = rightDownCorner + loadingVector;
            var vertexAdditionalMove = new Vector2(loadingVector.x>0 ? loadingVector.x : 0, loadingVector.y>0 ? 0 : loadingVector.y);
            var innerVertex = rightDownCorner + vertexAdditionalMove;
            return new LoadingAreaCornerTriangle(innerVertex, rightDownCorner, additional);
        }

        private LoadingAreaCornerTriangle CountLeftDownTriangle()
        {
            var additional = leftDownCorner + loadingVector;
            var vertexAdditionalMove = new Vector2(loadingVector.x>0 ? 0 : loadingVector.x, loadingVector.y>0 ? 0 : loadingVector.y);
            var innerVertex = leftDownCorner + vertexAdditionalMove;
            return new LoadingAreaCornerTriangle(innerVertex, leftDownCorner, additional);
        }

        public LoadingAreaCornerTriangle CountUpTriangle()
        {
            if (Mathf.Abs(loadingVector.x) <= 0.01f || Mathf.Abs(loadingVector.y) <= 0.01f)
                return null;

            if (Mathf.Sign(loadingVector.x) == Mathf.Sign(loadingVector.y))
                return CountLeftUpTriangle();
            else
                return CountRightUpTriangle();
        }

        private LoadingAreaCornerTriangle CountLeftUpTriangle()
        {
            // With the same corners and vector (2,1) this gives the triangle (0,7),(0,6),(2,7) in
            // the main rect's upper-left corner.
            var additional = leftUpCorner + loadingVector;
            var vertexAdditionalMove = new Vector2(loadingVector.x>0 ? 0 : loadingVector.x, loadingVector.y>0 ? loadingVector.y : 0);
            var innerVertex = leftUpCorner + vertexAdditionalMove;
            return new LoadingAreaCornerTriangle(innerVertex, leftUpCorner, additional);
        }

        private LoadingAreaCornerTriangle CountRightUpTriangle()
        {
            var additional = rightUpCorner + loadingVector;
            var vertexAdditionalMove = new Vector2(loadingVector.x>0 ? loadingVector.x : 0, loadingVector.y>0 ? loadingVector.y : 0);
            var innerVertex = rightUpCorner + vertexAdditionalMove;
            return new LoadingAreaCornerTriangle(innerVertex, rightUpCorner, additional);
        }
    }
}
