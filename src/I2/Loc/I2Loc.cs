/*
 * Declares localization enums; eLanguageDataFlags uses the distinct bit values 1, 2 and 4, so its
 * flags can be combined.
 */
using UnityEngine;
using System.Security.Cryptography;
namespace I2.Loc
{
	public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms }
	public enum ePluralType { Zero, One, Two, Few, Many, Plural }
	public enum eLanguageDataFlags { DISABLED = 1, KEEP_LOADED = 2, NOT_LOADED = 4}
}
