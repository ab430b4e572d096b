/*
 * Declares enums naming value kinds (object, array, string, number, boolean, null) and float
 * widths.
 */
using System;
using System.Runtime.CompilerServices;
namespace DalroNix
{
	public enum JObjectKind
	{
		Object,
		Array,
		String,
		Number,
		Boolean,
		Null
	}
	public enum FloatSize
	{
		Double,
		Single
	}
}
