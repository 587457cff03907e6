// Stand-in for the Windows Core Audio wrapper (not on this machine): devices and sessions live in memory,
// and the host members let a program or test play the machine. See README.md.
using System.Collections.Generic;
using System.Linq;
namespace CoreAudioApi
{
	/// <summary>
	/// One machine's devices; every device of the stand-in is active.
	/// </summary>
	public class MMDeviceEnumerator
	{
		private readonly List<MMDevice> devices = new List<MMDevice>();

		public MMDeviceCollection EnumerateAudioEndPoints(EDataFlow dataFlow, EDeviceState state)
		{
			return new MMDeviceCollection(devices.Where(d => d.DataFlow == dataFlow).ToList());
		}

		/// <summary>
		/// Host: a device is plugged in.
		/// </summary>
		public MMDevice AddDevice(string friendlyName, EDataFlow dataFlow)
		{
			MMDevice device = new MMDevice(friendlyName, dataFlow);
			devices.Add(device);
			return device;
		}
	}
}
