/*
 * Reacts to events from one audio session. A display name change refreshes the session, expiry
 * removes it from AudioSessionManager and disposes it, and becoming active adds it to the manager
 * and refreshes it. Every other event is ignored, and each callback returns 0.
 */
using CoreAudioApi;
using CoreAudioApi.Interfaces;
using System;
namespace App.Options
{
	internal class SessionEventsHandler : IAudioSessionEvents
	{
		private AudioSession Session;
		public SessionEventsHandler(AudioSession _session)
		{
			Session = _session;
		}

		public int OnChannelVolumeChanged(uint ChannelCount, IntPtr NewChannelVolumeArray, uint ChangedChannel, Guid EventContext)
		{
			return 0;
		}

		public int OnDisplayNameChanged(string NewDisplayName, Guid EventContext)
		{
			Session.Refresh();
			return 0;
		}

		public int OnGroupingParamChanged(Guid NewGroupingParam, Guid EventContext)
		{
			return 0;
		}

		public int OnIconPathChanged(string NewIconPath, Guid EventContext)
		{
			return 0;
		}

		public int OnSessionDisconnected(AudioSessionDisconnectReason DisconnectReason)
		{
			return 0;
		}

		public int OnSimpleVolumeChanged(float NewVolume, bool NewMute, Guid EventContext)
		{
			return 0;
		}

		public int OnStateChanged(AudioSessionState NewState)
		{
			switch (NewState)
			{
			case AudioSessionState.AudioSessionStateExpired:
				AudioSessionManager.RemoveSession(Session);
                Session.Dispose();
				// Clearing the field drops this handler's reference to the disposed session.
				Session = null;
				break;
			case AudioSessionState.AudioSessionStateActive:
				// The session is registered with AudioSessionManager first, then its data is
				// re-read.
				AudioSessionManager.AddSession(Session);
                Session.Refresh();
				break;
			case AudioSessionState.AudioSessionStateInactive:
				break;
			}
			return 0;
		}
	}
}
