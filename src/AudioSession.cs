using System;
using System.Diagnostics;
using AutoDuckRT2;
using CoreAudioApi;
namespace App.Options
{
	/// <summary>
	/// Wraps one audio session of a device. While it lives, a SessionEventsHandler registered on
	/// the session passes expiry, re-activation and name changes to AudioSessionManager.
	/// Equality is by reference.
	/// </summary>
	public class AudioSession : IDisposable
	{
		private readonly AudioSessionControl control;
		private readonly SessionEventsHandler handler;

		public AudioSession(AudioSessionControl session, string deviceName, DeviceType type)
		{
			control = session;
			DeviceName = deviceName;
			Type = type;
			Refresh();
			handler = new SessionEventsHandler(this);
			control.RegisterAudioSessionNotification(handler);
		}

		public string DeviceName { get; private set; }

		public DeviceType Type { get; private set; }

		public string DisplayName { get; private set; }

		public int ProcessId
		{
			get { return (int)control.ProcessID; }
		}

		public void Refresh()
		{
			DisplayName = control.DisplayName;
		}

		public void Dispose()
		{
			control.UnregisterAudioSessionNotification(handler);
		}

		/// <summary>
		/// True when the session's process can still be opened by id, the rule AddSession applies.
		/// </summary>
		public static bool IsProcessRunning(AudioSessionControl session)
		{
			try
			{
				using (Process.GetProcessById((int)session.ProcessID))
				{
					return true;
				}
			}
			catch
			{
				return false;
			}
		}
	}
}
