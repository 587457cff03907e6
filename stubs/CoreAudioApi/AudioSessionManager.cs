// Stand-in for the Windows Core Audio wrapper (not on this machine): devices and sessions live in memory,
// and the host members let a program or test play the machine. See README.md.
using System.Collections.Generic;
namespace CoreAudioApi
{
	/// <summary>
	/// The sessions of one device, expired ones included, and the notifiers told of new ones.
	/// </summary>
	public class AudioSessionManager
	{
		private readonly List<AudioSessionControl> sessions = new List<AudioSessionControl>();
		private readonly List<IAudioSessionNotificationNew> notifiers = new List<IAudioSessionNotificationNew>();

		public IReadOnlyList<AudioSessionControl> Sessions
		{
			get { return sessions; }
		}

		public void RegisterSessionNotification(IAudioSessionNotificationNew notifier)
		{
			notifiers.Add(notifier);
		}

		public void UnregisterSessionNotification(IAudioSessionNotificationNew notifier)
		{
			notifiers.Remove(notifier);
		}

		/// <summary>
		/// Host: a program opens an active session on this device.
		/// </summary>
		public AudioSessionControl OpenSession(uint processId, string displayName, bool isSystemSounds)
		{
			AudioSessionControl session = new AudioSessionControl(processId, displayName, isSystemSounds);
			sessions.Add(session);
			foreach (IAudioSessionNotificationNew notifier in notifiers.ToArray())
			{
				notifier.OnSessionCreated(session);
			}
			return session;
		}
	}
}
