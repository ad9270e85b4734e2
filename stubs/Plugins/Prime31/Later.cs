// Stand-in for the way Prime31's native side answers asynchronously: queued answers run at the start of the
// next frame (the engine's frame hook), so handlers added around the call still receive them;
// a handler's exception is logged, as Unity logs exceptions in plug-in callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	internal static class Later
	{
		static List<Action> queue = new List<Action>();

		internal static void Run(Action a)
		{
			queue.Add(a);
			EngineHost.FrameStarted -= Flush;
			EngineHost.FrameStarted += Flush;
		}

		static void Flush()
		{
			List<Action> now = queue;
			queue = new List<Action>();
			EngineHost.FrameStarted -= Flush;
			foreach (Action a in now)
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
