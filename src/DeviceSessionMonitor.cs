/*
 * Wraps one audio device and its flow direction, and lists that device's audio sessions as
 * AudioSession objects tagged with the device's friendly name and flow. Session notification
 * handlers are attached and detached through the device's session manager. The two listings
 * differ: one keeps only active sessions, while the other keeps any session that has not expired
 * and returns nothing for filtered devices. Both drop the system sounds session unless asked for
 * it, and drop sessions whose process is not running.
 */
using System;
using System.Collections.Generic;
using CoreAudioApi;
namespace App.Options
{
	public class DeviceSessionMonitor
	{
		private MMDevice device;

		private AutoDuckRT2.DeviceType flow;

		public MMDevice Device()
		{
			return device;
		}

		private void SetDevice(MMDevice value)
		{
			device = value;
		}

		public AutoDuckRT2.DeviceType Flow()
		{
			return flow;
		}

		protected void SetFlow(AutoDuckRT2.DeviceType value)
		{
			flow = value;
		}

		public DeviceSessionMonitor(MMDevice device, AutoDuckRT2.DeviceType flow)
		{
			SetDevice(device);
			SetFlow(flow);
		}

		/// <summary>
		/// Returns false without registering when either the handler or the device is null; true
		/// only says the call returned without throwing.
		/// </summary>
		public bool RegisterSessionHandler(SessionNotifier handler)
		{
			if (handler != null && Device() != null)
			{
				Device().AudioSessionManager.RegisterSessionNotification(handler);
				return true;
			}
			return false;
		}

		public bool UnregisterSessionHandler(SessionNotifier handler)
		{
			if (handler != null && Device() != null)
			{
				Device().AudioSessionManager.UnregisterSessionNotification(handler);
				return true;
			}
			return false;
		}

		public List<AudioSession> GetActiveSessions(bool includeSystemSounds)
		{
			List<AudioSession> list = new List<AudioSession>();
			// The device is used without a null check or try/catch, so a null device or a session
			// manager exception propagates to the caller.
			MMDevice mmDevice = this.Device();
			for (int i = 0; i < mmDevice.AudioSessionManager.Sessions.Count; i++)
			{
				// With includeSystemSounds false, only the system sounds session is skipped.
				if (includeSystemSounds || !mmDevice.AudioSessionManager.Sessions[i].IsSystemIsSystemSoundsSession)
				{
					if (mmDevice.AudioSessionManager.Sessions[i].State == AudioSessionState.AudioSessionStateActive)
					{
						AudioSessionControl session = mmDevice.AudioSessionManager.Sessions[i];
						if (AudioSession.IsProcessRunning(session))
						{
							// ToString() supplies the device friendly name as the session's device
							// label.
							list.Add(new AudioSession(session, ToString(), Flow()));
						}
					}
				}
			}
			return list;
		}

		public List<AudioSession> GetSessions(bool includeSystemSounds)
		{
			List<AudioSession> list = new List<AudioSession>();
			MMDevice mmDevice = Device();
			// Devices matched by DeviceFilter.ContainsDevice on their friendly name yield an empty list
			// without their sessions being read.
			if (!DeviceFilter.ContainsDevice(mmDevice.FriendlyName))
			{
				// An exception while reading sessions goes to DeviceFilter.LogError, and the sessions added
				// before it are still returned.
				try
				{
					// Count is read once before the loop, whereas GetActiveSessions rereads it on
					// each pass.
					int count = mmDevice.AudioSessionManager.Sessions.Count;
					for (int i = 0; i < count; i++)
					{
						if (includeSystemSounds || !mmDevice.AudioSessionManager.Sessions[i].IsSystemIsSystemSoundsSession)
						{
							// Inactive sessions are kept here.
							if (mmDevice.AudioSessionManager.Sessions[i].State != AudioSessionState.AudioSessionStateExpired)
							{
								AudioSessionControl session = mmDevice.AudioSessionManager.Sessions[i];
								if (AudioSession.IsProcessRunning(session))
								{
									list.Add(new AudioSession(session, ToString(), Flow()));
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					DeviceFilter.LogError(ex);
				}
			}
			return list;
		}

		public override string ToString()
		{
			return Device().FriendlyName;
		}
	}
}
