/*
 * Contract for anything that exposes a readable and writable LanguageSourceData instance.
 */
using UnityEngine;
namespace I2.Loc
{
	public interface ILanguageSource
	{
		LanguageSourceData SourceData { get; set; }
	}
}
