/*
 * Contract for loading a Unity object of a given type from a path.
 */
using System;
using UnityEngine;
namespace I2.Loc
{
	public interface IResourceManager_Bundles
	{
		UnityEngine.Object LoadFromBundle(string path, Type assetType );
	}
}
