// Stand-in for the Windows Core Audio wrapper (not on this machine): devices and sessions live in memory,
// and the host members let a program or test play the machine. See README.md.
namespace CoreAudioApi
{
	public enum EDeviceState
	{
		DEVICE_STATE_ACTIVE
	}
}
