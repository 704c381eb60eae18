// Stand-in for SchellGames.Framework.Version.VersionManager: the version label of the running game,
// read from the game's own version data (StemFramework.Utils.VersionNumber, asset Data/VersionNumber),
// else the game assembly's version.
using System;
using System.Reflection;

namespace SchellGames.Framework.Version
{
	public class VersionManager
	{
		public string VersionLabel
		{
			get
			{
				Type versionNumber = null;
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					versionNumber = versionNumber ?? assembly.GetType("StemFramework.Utils.VersionNumber");
				}
				if (versionNumber == null)
				{
					Assembly entry = Assembly.GetEntryAssembly();
					return entry == null ? "0.0.0.0" : entry.GetName().Version.ToString();
				}
				object data = versionNumber.GetProperty("Instance").GetValue(null);
				if (data == null)
				{
					return versionNumber.Assembly.GetName().Version.ToString();
				}
				return (string)versionNumber.GetProperty("versionNumber").GetValue(data);
			}
		}
	}
}
