using System;
using System.IO;
using CoreAudioApi;
namespace App.Options
{
	public static class AppPaths
	{
		public static MMDeviceEnumerator DevEnum = new MMDeviceEnumerator();

		public static string presetsDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Presets");

		/// <summary>
		/// One device friendly name a line; see DeviceFilter.
		/// </summary>
		public static string deviceFilterFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceFilter.txt");
	}
}
