/*
 * Tests the session lists AudioSessionManager builds from the in-memory devices, plus preset
 * saving and FlagSet. Each test adds devices and sessions to Machine, calls Initialize, then
 * drives changes through OpenSession, SetDisplayName, SetState or by killing a child process, and
 * checks PlaybackApps, RecordingApps and AllApps. MachineTest points AppPaths at a new machine and
 * temporary folder and calls Shutdown after each test.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using App.Options;
using AutoDuckRT2;
using CoreAudioApi;
using Xunit;
using AudioSessionManager = App.Options.AudioSessionManager;

namespace Tests
{
	public class JobTests : MachineTest
	{
		[Fact]
		public void InitializeListsEachDeviceKindAndSkipsFilteredDevices()
		{
			Machine.AddDevice("Speakers", EDataFlow.eRender).AudioSessionManager.OpenSession(Self, "Music", false);
			Machine.AddDevice("Hidden", EDataFlow.eRender).AudioSessionManager.OpenSession(Self, "Secret", false);
			Machine.AddDevice("Mic", EDataFlow.eCapture).AudioSessionManager.OpenSession(Self, "Call", false);
			// Hidden is named in the filter file, so its Secret session must appear in neither
			// list.
			File.WriteAllText(AppPaths.deviceFilterFile, "Hidden\n");

			AudioSessionManager.Initialize();

			AudioSession music = Assert.Single(AudioSessionManager.PlaybackApps);
			Assert.Equal(new[] { "Speakers", "Music" }, new[] { music.DeviceName, music.DisplayName });
			Assert.Equal(DeviceType.PLAYBACK, music.Type);
			AudioSession call = Assert.Single(AudioSessionManager.RecordingApps);
			Assert.Equal(DeviceType.RECORDING, call.Type);
			// AllApps is expected to hold the recording session before the playback one.
			Assert.Equal(new[] { call, music }, AudioSessionManager.AllApps);
		}

		[Fact]
		public void NewSessionJoinsTheListOfItsDeviceKind()
		{
			MMDevice mic = Machine.AddDevice("Mic", EDataFlow.eCapture);
			AudioSessionManager.Initialize();

			// Opened after Initialize, so the session reaches the lists only through the
			// OnSessionCreated notification.
			mic.AudioSessionManager.OpenSession(Self, "Call", false);

			Assert.Equal("Call", Assert.Single(AudioSessionManager.RecordingApps).DisplayName);
			Assert.Empty(AudioSessionManager.PlaybackApps);
			Assert.Single(AudioSessionManager.AllApps);
		}

		[Fact]
		public void SessionEventsReachTheListedSession()
		{
			AudioSessionControl control = Machine.AddDevice("Speakers", EDataFlow.eRender).AudioSessionManager.OpenSession(Self, "Music", false);
			AudioSessionManager.Initialize();

			// SetDisplayName calls OnDisplayNameChanged on each registered handler; the listed
			// session must show the new name.
			control.SetDisplayName("Radio");
			Assert.Equal("Radio", Assert.Single(AudioSessionManager.PlaybackApps).DisplayName);

			// Expiry must remove the session from its kind's list and from AllApps alike.
			control.SetState(AudioSessionState.AudioSessionStateExpired);
			Assert.Empty(AudioSessionManager.PlaybackApps);
			Assert.Empty(AudioSessionManager.AllApps);
		}

		[Fact]
		public void ExitedProcessSessionsLeaveTheLists()
		{
			MMDevice speakers = Machine.AddDevice("Speakers", EDataFlow.eRender);
			using (Process child = Process.Start("sleep", "60"))
			{
				speakers.AudioSessionManager.OpenSession((uint)child.Id, "sleep", false);
				speakers.AudioSessionManager.OpenSession(Self, "Music", false);
				AudioSessionManager.Initialize();
				// Both sessions are listed while the child still runs.
				Assert.Equal(2, AudioSessionManager.AllApps.Count);

				child.Kill();
				child.WaitForExit();
				// The exit is observed by polling, so wait up to 200 × 50 ms = 10 s for AllApps to
				// shrink to one.
				for (int i = 0; i < 200 && AudioSessionManager.AllApps.Count > 1; i++)
				{
					Thread.Sleep(50);
				}
			}

			Assert.Equal("Music", Assert.Single(AudioSessionManager.PlaybackApps).DisplayName);
			Assert.Single(AudioSessionManager.AllApps);
		}

		[Fact]
		public void ShutdownEmptiesAndUnregistersAndInitializeListsAgain()
		{
			MMDevice speakers = Machine.AddDevice("Speakers", EDataFlow.eRender);
			AudioSessionControl music = speakers.AudioSessionManager.OpenSession(Self, "Music", false);
			AudioSessionManager.Initialize();

			AudioSessionManager.Shutdown();

			// After Shutdown, AllApps is expected empty while PlaybackApps is expected null
			// further down.
			Assert.Empty(AudioSessionManager.AllApps);
			// With the lists gone, a handler still registered would throw here.
			music.SetState(AudioSessionState.AudioSessionStateExpired);
			// A session opened after Shutdown must not be added, so PlaybackApps stays null.
			speakers.AudioSessionManager.OpenSession(Self, "Radio", false);
			Assert.Null(AudioSessionManager.PlaybackApps);

			// Initialize reads the devices again; Music has expired, so only Radio is listed.
			AudioSessionManager.Initialize();
			Assert.Equal("Radio", Assert.Single(AudioSessionManager.PlaybackApps).DisplayName);
		}

		[Fact]
		public void FilteredSessionsLeaveOutThePassedLists()
		{
			MMDevice speakers = Machine.AddDevice("Speakers", EDataFlow.eRender);
			foreach (string name in new[] { "A", "B", "C" })
			{
				speakers.AudioSessionManager.OpenSession(Self, name, false);
			}
			Machine.AddDevice("Mic", EDataFlow.eCapture).AudioSessionManager.OpenSession(Self, "D", false);
			AudioSessionManager.Initialize();
			// Each list is picked from AllApps by display name.
			List<AudioSession> a = Named("A"), b = Named("B"), d = Named("D");

			// Leaving out A and B from playback leaves C; a null list of sessions to leave out is
			// accepted, and leaving out D empties recording.
			Assert.Equal(Named("C"), AudioSessionManager.GetFilteredPlaybackSessions(a, b));
			Assert.Empty(AudioSessionManager.GetFilteredRecordingSessions(null, d));
			// Leaving out A and D from all sessions leaves B then C, in AllApps order.
			Assert.Equal(Named("B", "C"), AudioSessionManager.GetFilteredAllSessions(a, d));
		}

		[Fact]
		public void GetActiveSessionsListsOnlyActiveSessions()
		{
			MMDevice speakers = Machine.AddDevice("Speakers", EDataFlow.eRender);
			speakers.AudioSessionManager.OpenSession(Self, "Playing", false);
			// Paused is made inactive, so GetActiveSessions(true) must return only Playing.
			speakers.AudioSessionManager.OpenSession(Self, "Paused", false).SetState(AudioSessionState.AudioSessionStateInactive);

			List<AudioSession> sessions = new DeviceSessionMonitor(speakers, DeviceType.PLAYBACK).GetActiveSessions(true);

			Assert.Equal("Playing", Assert.Single(sessions).DisplayName);
		}

		[Fact]
		public void SaveCreatesThePresetsFolderAndWritesThePreset()
		{
			// Save gets only a file name; the file must land in AppPaths.presetsDir, a folder
			// MachineTest has not created.
			new PresetFile(new PresetData(), "Evening").Save("evening.preset");

			using (StreamReader reader = new StreamReader(Path.Combine(AppPaths.presetsDir, "evening.preset")))
			{
				PresetFile preset = (PresetFile)new XmlSerializer(typeof(PresetFile)).Deserialize(reader);
				Assert.Equal("Evening", preset.Name);
				// Expression must come back non-null after deserializing.
				Assert.NotNull(preset.Expression);
			}
		}

		[Fact]
		public void FlagSetSetsAllNineFlags()
		{
			// The constructor argument sets all nine flags, and SetAllFlags(false) must clear each
			// of them.
			FlagSet flags = new FlagSet(true);
			Assert.All(Flags(flags), Assert.True);

			flags.SetAllFlags(false);
			Assert.All(Flags(flags), Assert.False);
		}

		private static List<AudioSession> Named(params string[] names)
		{
			// Keeps AllApps order, so comparisons with Named depend on that order.
			return AudioSessionManager.AllApps.Where(s => names.Contains(s.DisplayName)).ToList();
		}

		private static bool[] Flags(FlagSet f)
		{
			return new[] { f.IsVisible, f.IsLocked, f.IsActive, f.IsExpanded, f.IsSelected, f.IsChecked, f.IsReadOnly, f.IsHidden, f.IsPinned };
		}
	}
}
