// Stand-in for the Windows Core Audio wrapper (not on this machine): devices and sessions live in memory,
// and the host members let a program or test play the machine. See README.md.
using System;
namespace CoreAudioApi.Interfaces
{
	public interface IAudioSessionEvents
	{
		int OnDisplayNameChanged(string NewDisplayName, Guid EventContext);

		int OnIconPathChanged(string NewIconPath, Guid EventContext);

		int OnSimpleVolumeChanged(float NewVolume, bool NewMute, Guid EventContext);

		int OnChannelVolumeChanged(uint ChannelCount, IntPtr NewChannelVolumeArray, uint ChangedChannel, Guid EventContext);

		int OnGroupingParamChanged(Guid NewGroupingParam, Guid EventContext);

		int OnStateChanged(AudioSessionState NewState);

		int OnSessionDisconnected(AudioSessionDisconnectReason DisconnectReason);
	}
}
