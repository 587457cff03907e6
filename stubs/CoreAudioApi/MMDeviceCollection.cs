// Stand-in for the Windows Core Audio wrapper (not on this machine): devices and sessions live in memory,
// and the host members let a program or test play the machine. See README.md.
using System.Collections.Generic;
namespace CoreAudioApi
{
	public class MMDeviceCollection
	{
		private readonly List<MMDevice> devices;

		public MMDeviceCollection(List<MMDevice> devices)
		{
			this.devices = devices;
		}

		public int Count
		{
			get { return devices.Count; }
		}

		public MMDevice this[int index]
		{
			get { return devices[index]; }
		}
	}
}
