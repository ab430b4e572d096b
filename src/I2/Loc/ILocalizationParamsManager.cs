/*
 * Contract that resolves a named parameter to a string value.
 */
using I2.Loc;
using UnityEngine;
namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue (string Param);
	}
}
