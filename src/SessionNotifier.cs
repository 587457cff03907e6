/*
 * Wraps each newly created session in an AudioSession tagged with the device's string form and
 * flow. It registers the wrapper with AudioSessionManager and disposes it if AddSession returns
 * false.
 */
using CoreAudioApi;
namespace App.Options
{
	public class SessionNotifier : IAudioSessionNotificationNew
	{
		private DeviceSessionMonitor Device;
		public SessionNotifier(DeviceSessionMonitor devc)
		{
			Device = devc;
		}
		public int OnSessionCreated(AudioSessionControl session)
		{
            var newSession = new AudioSession(session, Device.ToString(), Device.Flow());
			if (!AudioSessionManager.AddSession(newSession))
			{
                newSession.Dispose();
			}
			return 0;
		}
	}
}
