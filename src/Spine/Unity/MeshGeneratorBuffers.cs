/*
 * Declares the buffer bundle passed to mesh-generation callbacks and the delegate types for mesh
 * and bone-update hooks.
 */
using UnityEngine;
namespace Spine.Unity
{
	public struct MeshGeneratorBuffers
	{
		/// <summary>
		/// Copying the struct copies the array references, so copies share the same arrays, but
		/// each copy keeps its own vertexCount.
		/// </summary>
		public int vertexCount;
		public Vector3[] vertexBuffer;
		public Vector2[] uvBuffer;
		public Color32[] colorBuffer;
		public MeshGenerator meshGenerator;
	}
	public delegate void MeshGeneratorDelegate (MeshGeneratorBuffers buffers);
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);
}
