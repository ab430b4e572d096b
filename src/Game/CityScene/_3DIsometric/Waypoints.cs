/*
 * Collects the world positions of this object's children, in sibling order, as a path for
 * WaypointsSeeker. Children whose name contains "to" keep a zero vector at their index.
 */
using UnityEngine;

namespace Game.CityScene._3DIsometric
{
    public class Waypoints : MonoBehaviour
    {
        Vector3[] _points;

        public Vector3[] WayPoints
        {
            get
            {
                return _points;
            }
        }
        void Awake()
        {
            _points = new Vector3[transform.childCount];

            for (int i = 0; i < _points.Length; i++)
            {
                if(!transform.GetChild(i).name.Contains("to"))
                    _points[i] = transform.GetChild(i).position;
            }
        }
    }
}
