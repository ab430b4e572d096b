using System;
using Core;

namespace Game.VersionChecker
{
	/// <summary>
	/// Версия билда и тип билда
	/// </summary>
	public static class BuildVersionAndType 
	{
		/// <summary>
		/// Compared against the store version; only the first three components matter.
		/// </summary>
		public static readonly Version Current = new Version(1, 24, 566);
		public static readonly BuildType CurrentBuildType = BuildType.Release;
	}
}
