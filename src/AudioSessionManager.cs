/*
 * Keeps a static registry of per-application audio sessions, split into playback and recording
 * lists. Initialize enumerates active render and capture endpoints, skips those DeviceFilter
 * matches by friendly name, attaches a DeviceSessionMonitor and SessionNotifier to each remaining
 * device, and seeds the lists with the device's current sessions. A ProcessWatcher callback drops
 * and disposes the sessions of any process that exits. AllApps is a cached concatenation of both
 * lists that is rebuilt only after the changed flag is set. The filter methods let callers exclude
 * sessions they already hold, such as input or ducked sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using CoreAudioApi;
using AutoDuckRT2;

namespace App.Options
{
    public static class AudioSessionManager
    {
        private static List<AudioSession> recApps = new List<AudioSession>();
        private static List<AudioSession> playApps = new List<AudioSession>();
        /// <summary>
        /// Starts true so the first AllApps read builds the cache instead of returning the null
        /// _allApps.
        /// </summary>
        private static bool changed = true;

        private static ProcessWatcher procWatcher;
        /// <summary>
        /// Keeps each monitor paired with the notifier registered on it, so Shutdown can unregister
        /// exactly that notifier.
        /// </summary>
        private static Dictionary<DeviceSessionMonitor, SessionNotifier> newSessionHandles;

        private static List<AudioSession> _allApps;
    
        public static List<AudioSession> AllApps
        {
            get
            {
                if (changed)
                {
                    if (recApps != null && playApps != null)
                    {
                        // Builds a new list with recording sessions first, so 2 recording and 3
                        // playback sessions give a 5-entry list in that order.
                        _allApps = recApps.Concat(playApps).ToList();
                    }
                    else if (recApps != null)
                    {
                        // With only one list present, the cache is that same list object, not a
                        // copy.
                        _allApps = recApps;
                    }
                    else if (playApps != null)
                    {
                        _allApps = playApps;
                    }
                    else
                    {
                        _allApps = new List<AudioSession>();
                    }

                    // Reads after this return the same cached list until a mutator sets changed
                    // again.
                    changed = false;
                }

                return _allApps;
            }
        }

        public static List<AudioSession> PlaybackApps
        {
            get
            {
                // Returns the live list, so callers see later additions and removals.
                return playApps;
            }
        }

        public static List<AudioSession> RecordingApps
        {
            get
            {
                return recApps;
            }
        }

        public static void Initialize()
        {
            // Shutting down first lets Initialize be called repeatedly without leaving the
            // previous watcher running or notifiers registered.
            Shutdown();
            changed = true;
            recApps = new List<AudioSession>();
            playApps = new List<AudioSession>();
            newSessionHandles = new Dictionary<DeviceSessionMonitor, SessionNotifier>();
            procWatcher = new ProcessWatcher();

            MMDeviceCollection pbdevices = AppPaths.DevEnum.EnumerateAudioEndPoints(EDataFlow.eRender, EDeviceState.DEVICE_STATE_ACTIVE);

            for (int i = 0; i < pbdevices.Count; i++)
            {
                // Devices matched by DeviceFilter get no monitor, and their sessions never appear
                // in any list.
                if (!DeviceFilter.ContainsDevice(pbdevices[i].FriendlyName))
                {
                    DeviceSessionMonitor mgr = new DeviceSessionMonitor(pbdevices[i], DeviceType.PLAYBACK);
                    SessionNotifier handle = new SessionNotifier(mgr);
                    mgr.RegisterSessionHandler(handle);
                    newSessionHandles.Add(mgr, handle);
                    // The notifier is registered before the existing sessions are read.
                    playApps.AddRange(mgr.GetSessions(true));
                }
            }

            MMDeviceCollection recdevices = AppPaths.DevEnum.EnumerateAudioEndPoints(EDataFlow.eCapture, EDeviceState.DEVICE_STATE_ACTIVE);

            for (int i = 0; i < recdevices.Count; i++)
            {
                if (!DeviceFilter.ContainsDevice(recdevices[i].FriendlyName))
                {
                    DeviceSessionMonitor mgr = new DeviceSessionMonitor(recdevices[i], DeviceType.RECORDING);
                    SessionNotifier handle = new SessionNotifier(mgr);
                    mgr.RegisterSessionHandler(handle);
                    newSessionHandles.Add(mgr, handle);
                    recApps.AddRange(mgr.GetSessions(true));
                }
            }

            // The exit callback is attached before Start so no exit reported after Start is
            // missed.
            procWatcher.Add(ProcExited);

            procWatcher.Start();
        }

        private static void ProcExited(ProcessExitEventArgs processEvent)
        {
            uint pid = processEvent.ProcessId;

            // When both lists exist, AllApps is a separate concatenated copy, so RemoveSession
            // changing recApps and playApps does not alter the list being walked.
            foreach (AudioSession session in AllApps)
            {
                if (session.ProcessId == pid)
                {
                    RemoveSession(session);
                    session.Dispose();
                }
            }
        }

        public static void Shutdown()
        {
            if (procWatcher != null)
            {
                procWatcher.Stop();
                procWatcher.Dispose();
            }

            if (newSessionHandles != null)
            {
                // Keys are copied first so the loop walks a fixed snapshot of the monitors.
                foreach (var item in newSessionHandles.Keys.ToList())
                {
                    item.UnregisterSessionHandler(newSessionHandles[item]);
                }

                newSessionHandles.Clear();
            }

            if (recApps != null && playApps != null)
            {
                // Every session in either list is removed and disposed before the lists are
                // cleared.
                foreach (var item in AllApps)
                {
                    RemoveSession(item);
                    item.Dispose();
                }

                recApps.Clear();
                playApps.Clear();
            }

            if (_allApps != null)
            {
                _allApps.Clear();
            }

            // Until Initialize runs again the lists are null, and because changed is set below,
            // AllApps then builds and returns a new empty list.
            recApps = null;
            playApps = null;
            _allApps = null;

            newSessionHandles = null;
            procWatcher = null;
            changed = true;
        }

        public static bool AddSession(AudioSession session)
        {
            Process process = null;

            try
            {
                // GetProcessById throws when no process has that id, so a session whose process
                // has already ended is rejected with false. The Process object is only used for
                // this check and is disposed in the finally block.
                process = Process.GetProcessById(session.ProcessId);
            }
            catch
            {
                return false;
            }
            finally
            {
                if (process != null)
                {
                    process.Dispose();
                }
            }


            // Only RECORDING goes to recApps; any other type is filed as playback.
            if (session.Type == DeviceType.RECORDING)
            {
                // Contains relies on AudioSession equality, so a session already present is not
                // added twice and the call returns false.
                if (!recApps.Contains(session))
                {
                    recApps.Add(session);
                    changed = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (!playApps.Contains(session))
                {
                    playApps.Add(session);
                    changed = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public static void RemoveSession(AudioSession session)
        {
            recApps.Remove(session);
            playApps.Remove(session);
            // changed is set even when the session was in neither list, which only forces a
            // rebuild on the next read.
            changed = true;
        }

        /// <summary>
        /// Returns a new list of playback sessions found in neither caller list; for example,
        /// playback {A,B,C} with input {B} and ducked {C} gives {A}.
        /// </summary>
        public static List<AudioSession> GetFilteredPlaybackSessions(List<AudioSession> inputSessions, List<AudioSession> duckedSessions)
        {
            if (playApps == null)
            {
                // playApps is null here, so this returns null.
                return PlaybackApps;
            }

            try
            {
                if (inputSessions != null && duckedSessions != null)
                {
                    return playApps.Where(s => !duckedSessions.Contains(s) && !inputSessions.Contains(s)).ToList();
                }
                else if (inputSessions != null)
                {
                    return playApps.Where(s => !inputSessions.Contains(s)).ToList();
                }
                else if (duckedSessions != null)
                {
                    return playApps.Where(s => !duckedSessions.Contains(s)).ToList();
                }

                // With both filters null, the live playApps list itself is returned rather than a
                // copy.
                return PlaybackApps;
            }
            catch (Exception)
            {
                // On any exception the unfiltered live list is returned.
                return PlaybackApps;
            }
        }

        /// <summary>
        /// Mirrors GetFilteredPlaybackSessions over the recording list.
        /// </summary>
        public static List<AudioSession> GetFilteredRecordingSessions(List<AudioSession> inputSessions, List<AudioSession> duckedSessions)
        {
            if (recApps == null)
            {
                return RecordingApps;
            }

            try
            {
                if (inputSessions != null && duckedSessions != null)
                {
                    return recApps.Where(s => !duckedSessions.Contains(s) && !inputSessions.Contains(s)).ToList();
                }
                else if (inputSessions != null)
                {
                    return recApps.Where(s => !inputSessions.Contains(s)).ToList();
                }
                else if (duckedSessions != null)
                {
                    return recApps.Where(s => !duckedSessions.Contains(s)).ToList();
                }

                return RecordingApps;
            }
            catch (Exception)
            {
                return RecordingApps;
            }
        }

        public static List<AudioSession> GetFilteredAllSessions(List<AudioSession> inputSessions, List<AudioSession> duckedSessions)
        {
            if (AllApps == null)
            {
                return AllApps;
            }

            try
            {
                // Unlike the playback and recording versions, an empty filter list is treated like
                // null here, so empty inputs fall through to returning the cached AllApps itself.
                if (inputSessions != null && duckedSessions != null && inputSessions.Count() > 0 && duckedSessions.Count() > 0)
                {
                    return AllApps.Where(s => !duckedSessions.Contains(s) && !inputSessions.Contains(s)).ToList();
                }
                else if (inputSessions != null && inputSessions.Count() > 0)
                {
                    return AllApps.Where(s => !inputSessions.Contains(s)).ToList();
                }
                else if (duckedSessions != null && duckedSessions.Count() > 0)
                {
                    return AllApps.Where(s => !duckedSessions.Contains(s)).ToList();
                }

                return AllApps;
            }
            catch (Exception)
            {
                return AllApps;
            }
        }

        public static bool ContainsSession(AudioSession session)
        {
            // Searches playback and recording sessions together through the cache.
            return AllApps.Contains(session);
        }
    }
}
