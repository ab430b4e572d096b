/*
 * Forces a fixed isometric orientation every frame, tilting by the X angle and turning by
 * rotationByY, which overrides any other rotation.
 */
using UnityEngine;

namespace Game.CityScene._3DIsometric
{
    public class Isometric3DObject : MonoBehaviour
    {
        public float rotationByY = 45;

        private float rotationByX = 35.625f;

        void Update()
        {
            transform.rotation = GetQuaternion(rotationByX, rotationByY);
        }

        Quaternion GetQuaternion(float xRot, float yRot)
        {
            return Quaternion.AngleAxis(-xRot, Vector3.right) * Quaternion.AngleAxis(-yRot, Vector3.up);
        }
    }
}
