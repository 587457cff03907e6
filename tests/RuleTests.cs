/*
 * Tests the rules for which sessions are listed: when AddSession refuses or accepts a session,
 * which sessions DeviceSessionMonitor.GetSessions keeps, that unfiltered calls hand back the
 * shared lists themselves, and that null session handlers are refused.
 */
using System.Collections.Generic;
using System.Linq;
using App.Options;
using AutoDuckRT2;
using CoreAudioApi;
using Xunit;
using AudioSessionManager = App.Options.AudioSessionManager;

namespace Tests
{
	public class RuleTests : MachineTest
	{
		[Fact]
		public void AddSessionRules()
		{
			MMDevice speakers = Machine.AddDevice("Speakers", EDataFlow.eRender);
			AudioSessionControl control = speakers.AudioSessionManager.OpenSession(Self, "Music", false);
			AudioSessionManager.Initialize();
			AudioSession listed = Assert.Single(AudioSessionManager.PlaybackApps);

			// A session already listed is refused, and so is one whose process has exited;
			// ExitedProcessId waits for a short-lived process to end, matching
			// AudioSession.IsProcessRunning.
			Assert.False(AudioSessionManager.AddSession(listed));
			AudioSessionControl gone = new AudioSessionControl(ExitedProcessId(), "Gone", false);
			Assert.False(AudioSessionManager.AddSession(new AudioSession(gone, "Speakers", DeviceType.PLAYBACK)));

			// One control may back several AudioSession objects; equality is by reference, so each
			// is new and goes into the list of its own type.
			AudioSession recording = new AudioSession(control, "Mic", DeviceType.RECORDING);
			Assert.True(AudioSessionManager.AddSession(recording));
			Assert.Same(recording, Assert.Single(AudioSessionManager.RecordingApps));
			AudioSession playback = new AudioSession(control, "Speakers", DeviceType.PLAYBACK);
			Assert.True(AudioSessionManager.AddSession(playback));
			Assert.Equal(new[] { listed, playback }, AudioSessionManager.PlaybackApps);

			// A session of an exited process opened after Initialize is not added, so AllApps
			// keeps the three listed earlier.
			speakers.AudioSessionManager.OpenSession(ExitedProcessId(), "Gone", false);
			Assert.Equal(3, AudioSessionManager.AllApps.Count);
		}

		[Fact]
		public void GetSessionsKeepsLiveSessionsThatHaveNotExpired()
		{
			MMDevice speakers = Machine.AddDevice("Speakers", EDataFlow.eRender);
			speakers.AudioSessionManager.OpenSession(Self, "Playing", false);
			speakers.AudioSessionManager.OpenSession(Self, "Paused", false).SetState(AudioSessionState.AudioSessionStateInactive);
			speakers.AudioSessionManager.OpenSession(Self, "Closed", false).SetState(AudioSessionState.AudioSessionStateExpired);
			// The system sounds session is kept only by GetSessions(true); Closed (expired) and
			// Gone (exited process) are left out either way.
			speakers.AudioSessionManager.OpenSession(Self, "System", true);
			speakers.AudioSessionManager.OpenSession(ExitedProcessId(), "Gone", false);
			DeviceSessionMonitor monitor = new DeviceSessionMonitor(speakers, DeviceType.PLAYBACK);

			Assert.Equal(new[] { "Playing", "Paused" }, monitor.GetSessions(false).Select(s => s.DisplayName));
			Assert.Equal(new[] { "Playing", "Paused", "System" }, monitor.GetSessions(true).Select(s => s.DisplayName));
		}

		[Fact]
		public void UnfilteredCallsReturnTheSharedLists()
		{
			Machine.AddDevice("Speakers", EDataFlow.eRender).AudioSessionManager.OpenSession(Self, "Music", false);
			AudioSessionManager.Initialize();

			// With nothing to leave out, both calls must return the very list object, not a copy.
			Assert.Same(AudioSessionManager.AllApps, AudioSessionManager.GetFilteredAllSessions(new List<AudioSession>(), new List<AudioSession>()));
			Assert.Same(AudioSessionManager.PlaybackApps, AudioSessionManager.GetFilteredPlaybackSessions(null, null));
		}

		[Fact]
		public void NullSessionHandlersAreRefused()
		{
			DeviceSessionMonitor monitor = new DeviceSessionMonitor(Machine.AddDevice("Speakers", EDataFlow.eRender), DeviceType.PLAYBACK);

			// Passing null must return false rather than register or unregister anything.
			Assert.False(monitor.RegisterSessionHandler(null));
			Assert.False(monitor.UnregisterSessionHandler(null));
		}
	}
}
