/*
 * Carries the id of an exited process that ProcessWatcher hands to each callback.
 */
using System;
namespace App.Options
{
	public class ProcessExitEventArgs : EventArgs
	{
		public ProcessExitEventArgs(uint processId)
		{
			ProcessId = processId;
		}

		public uint ProcessId { get; private set; }
	}
}
