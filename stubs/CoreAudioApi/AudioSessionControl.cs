// Stand-in for the Windows Core Audio wrapper (not on this machine): devices and sessions live in memory,
// and the host members let a program or test play the machine. See README.md.
using System;
using System.Collections.Generic;
using CoreAudioApi.Interfaces;
namespace CoreAudioApi
{
	public class AudioSessionControl
	{
		private readonly List<IAudioSessionEvents> handlers = new List<IAudioSessionEvents>();

		public AudioSessionControl(uint processId, string displayName, bool isSystemSounds)
		{
			ProcessID = processId;
			DisplayName = displayName;
			IsSystemIsSystemSoundsSession = isSystemSounds;
			State = AudioSessionState.AudioSessionStateActive;
		}

		public uint ProcessID { get; private set; }

		public string DisplayName { get; private set; }

		public AudioSessionState State { get; private set; }

		public bool IsSystemIsSystemSoundsSession { get; private set; }

		public void RegisterAudioSessionNotification(IAudioSessionEvents handler)
		{
			handlers.Add(handler);
		}

		public void UnregisterAudioSessionNotification(IAudioSessionEvents handler)
		{
			handlers.Remove(handler);
		}

		/// <summary>
		/// Host: the program changes its session's state. Handlers may unregister during the call,
		/// so a copy is looped over.
		/// </summary>
		public void SetState(AudioSessionState state)
		{
			State = state;
			foreach (IAudioSessionEvents handler in handlers.ToArray())
			{
				handler.OnStateChanged(state);
			}
		}

		/// <summary>
		/// Host: the program renames its session.
		/// </summary>
		public void SetDisplayName(string displayName)
		{
			DisplayName = displayName;
			foreach (IAudioSessionEvents handler in handlers.ToArray())
			{
				handler.OnDisplayNameChanged(displayName, Guid.Empty);
			}
		}
	}
}
