/*
 * Declares the TextureLoader contract, which loads into an AtlasPage from a path and unloads a
 * texture object, plus enums naming texture wrap, position, spacing, rotate and blend modes.
 */
using System;
namespace Spine
{
	public interface TextureLoader
	{
		void Load (AtlasPage page, string path);
		void Unload (Object texture);
	}
	public enum TextureWrap { MirroredRepeat, ClampToEdge, Repeat }
	public enum PositionMode { Fixed, Percent }
	public enum SpacingMode { Length, Fixed, Percent }
	public enum RotateMode { Tangent, Chain, ChainScale }
	public enum BlendMode { Normal, Additive, Multiply, Screen }
}
