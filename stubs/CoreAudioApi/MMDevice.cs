// Stand-in for the Windows Core Audio wrapper (not on this machine): devices and sessions live in memory,
// and the host members let a program or test play the machine. See README.md.
namespace CoreAudioApi
{
	public class MMDevice
	{
		public MMDevice(string friendlyName, EDataFlow dataFlow)
		{
			FriendlyName = friendlyName;
			DataFlow = dataFlow;
			AudioSessionManager = new AudioSessionManager();
		}

		public string FriendlyName { get; private set; }

		public EDataFlow DataFlow { get; private set; }

		public AudioSessionManager AudioSessionManager { get; private set; }
	}
}
