using System;
using System.Diagnostics;
using System.IO;
using App.Options;
using CoreAudioApi;
using Xunit;
using AudioSessionManager = App.Options.AudioSessionManager;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Each test gets a new stand-in machine, and the presets folder and device filter file in a
	/// temporary folder. AudioSessionManager is static, so each test ends with Shutdown.
	/// </summary>
	public abstract class MachineTest : IDisposable
	{
		protected static readonly uint Self = (uint)Process.GetCurrentProcess().Id;
		protected readonly MMDeviceEnumerator Machine = new MMDeviceEnumerator();
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		protected MachineTest()
		{
			Directory.CreateDirectory(folder);
			AppPaths.DevEnum = Machine;
			AppPaths.presetsDir = Path.Combine(folder, "Presets");
			AppPaths.deviceFilterFile = Path.Combine(folder, "DeviceFilter.txt");
		}

		protected static uint ExitedProcessId()
		{
			using (Process process = Process.Start("true"))
			{
				process.WaitForExit();
				return (uint)process.Id;
			}
		}

		public void Dispose()
		{
			AudioSessionManager.Shutdown();
			Directory.Delete(folder, true);
		}
	}
}
