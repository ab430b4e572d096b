/*
 * Byte-backed marker for a translation: Normal is 1 and AutoTranslated is 2.
 */
namespace I2.Loc
{
	public enum TranslationFlag : byte
	{
		Normal = 1,
		AutoTranslated = 2,
	}
}
