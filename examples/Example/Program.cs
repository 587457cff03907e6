/*
 * Builds an in-memory machine with two playback devices and a capture device, hides Headphones
 * through the device filter file, and opens one session per device before the library's
 * AudioSessionManager is initialized. It then prints the playback and recording lists, and prints
 * playback again after each change: a session opened later, that session expiring, and the child
 * process being killed. Last it saves a preset, reads it back with XmlSerializer to show its name,
 * and calls Shutdown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using App.Options;
using CoreAudioApi;
using AudioSessionManager = App.Options.AudioSessionManager;

namespace Example
{
	/// <summary>
	/// Plays a machine through the Core Audio stand-in, then uses the library as its caller would.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			uint self = (uint)Process.GetCurrentProcess().Id;
			// The sleep process lives for 60 seconds, long enough to own a listed session before
			// it is killed further down.
			Process child = Process.Start("sleep", "60");

			MMDeviceEnumerator machine = new MMDeviceEnumerator();
			AppPaths.DevEnum = machine;
			MMDevice speakers = machine.AddDevice("Speakers", EDataFlow.eRender);
			MMDevice headphones = machine.AddDevice("Headphones", EDataFlow.eRender);
			MMDevice microphone = machine.AddDevice("Microphone", EDataFlow.eCapture);
			// DeviceFilter.ContainsDevice matches whole lines against friendly names, so the
			// Hidden session on Headphones is the one expected to be left out.
			File.WriteAllText(AppPaths.deviceFilterFile, "Headphones\n");

			speakers.AudioSessionManager.OpenSession(self, "Example", false);
			speakers.AudioSessionManager.OpenSession((uint)child.Id, "sleep", false);
			headphones.AudioSessionManager.OpenSession(self, "Hidden", false);
			microphone.AudioSessionManager.OpenSession(self, "Recorder", false);

			AudioSessionManager.Initialize();
			Print("Playback", AudioSessionManager.PlaybackApps);
			Print("Recording", AudioSessionManager.RecordingApps);

			// Opened after Initialize, so it can only reach the lists through the OnSessionCreated
			// call that OpenSession makes on each registered notifier.
			AudioSessionControl chat = speakers.AudioSessionManager.OpenSession(self, "Chat", false);
			Print("Playback after a new session", AudioSessionManager.PlaybackApps);

			// SetState calls OnStateChanged on each handler registered on the session, which is
			// how expiry reaches the listed AudioSession.
			chat.SetState(AudioSessionState.AudioSessionStateExpired);
			Print("Playback after it expired", AudioSessionManager.PlaybackApps);

			child.Kill();
			// The exit is noticed asynchronously, so this waits up to 50 × 100 ms = 5 s for the
			// child's session to leave the playback list.
			for (int i = 0; i < 50 && AudioSessionManager.PlaybackApps.Any(s => s.ProcessId == child.Id); i++)
			{
				Thread.Sleep(100);
			}
			Print("Playback after sleep exited", AudioSessionManager.PlaybackApps);

			new PresetFile(new PresetData(), "Evening").Save("evening.preset");
			// Save was given only a file name, so the file is looked for under
			// AppPaths.presetsDir.
			string preset = Path.Combine(AppPaths.presetsDir, "evening.preset");
			using (StreamReader reader = new StreamReader(preset))
			{
				Console.WriteLine("Preset saved to " + preset + ": " + ((PresetFile)new XmlSerializer(typeof(PresetFile)).Deserialize(reader)).Name);
			}

			AudioSessionManager.Shutdown();
		}

		/// <summary>
		/// Writes one indented line for each session: device name, display name and process id.
		/// </summary>
		private static void Print(string title, List<AudioSession> sessions)
		{
			Console.WriteLine(title + ":");
			foreach (AudioSession session in sessions)
			{
				Console.WriteLine("  " + session.DeviceName + ": " + session.DisplayName + " (" + session.ProcessId + ")");
			}
		}
	}
}
