using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
namespace App.Options
{
	/// <summary>
	/// Tells every added callback when a process on the machine exits. It reads the running
	/// process ids on a timer and reports each id that was there at the last reading and is gone.
	/// </summary>
	public class ProcessWatcher : IDisposable
	{
		private const int PollMilliseconds = 250;

		private readonly List<Action<ProcessExitEventArgs>> callbacks = new List<Action<ProcessExitEventArgs>>();
		private readonly Timer timer;
		private HashSet<int> running;

		public ProcessWatcher()
		{
			timer = new Timer(Poll);
		}

		public void Add(Action<ProcessExitEventArgs> callback)
		{
			callbacks.Add(callback);
		}

		public void Start()
		{
			running = ReadProcessIds();
			timer.Change(PollMilliseconds, PollMilliseconds);
		}

		public void Stop()
		{
			timer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		public void Dispose()
		{
			timer.Dispose();
		}

		private static HashSet<int> ReadProcessIds()
		{
			HashSet<int> ids = new HashSet<int>();
			foreach (Process process in Process.GetProcesses())
			{
				ids.Add(process.Id);
				process.Dispose();
			}
			return ids;
		}

		private void Poll(object state)
		{
			// Timer calls can overlap; the lock keeps each exit reported once.
			lock (timer)
			{
				HashSet<int> now = ReadProcessIds();
				foreach (int id in running)
				{
					if (!now.Contains(id))
					{
						foreach (Action<ProcessExitEventArgs> callback in callbacks)
						{
							callback(new ProcessExitEventArgs((uint)id));
						}
					}
				}
				running = now;
			}
		}
	}
}
