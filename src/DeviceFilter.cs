using System;
using System.IO;
using System.Linq;
namespace App.Options
{
	/// <summary>
	/// The devices the user hides: those whose friendly name is a line of the device filter file.
	/// A missing file hides nothing.
	/// </summary>
	public static class DeviceFilter
	{
		public static bool ContainsDevice(string friendlyName)
		{
			return File.Exists(AppPaths.deviceFilterFile) && File.ReadAllLines(AppPaths.deviceFilterFile).Contains(friendlyName);
		}

		public static void LogError(Exception ex)
		{
			Console.Error.WriteLine(ex);
		}
	}
}
