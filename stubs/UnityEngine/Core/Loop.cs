// Stand-in for the Unity engine: host side (not Unity API). EngineHost.Loop runs frames: posted callbacks, Start,
// Update, coroutines, LateUpdate, end-of-frame coroutines, deferred Destroy; and waits for network work to settle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace EngineHost
{
	public static class Loop
	{
		public const float FrameDelta = 1f / 30f;

		static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
		static readonly List<Func<bool>> s_busyChecks = new List<Func<bool>>();
		static readonly SemaphoreSlim s_signal = new SemaphoreSlim(0);
		static int s_work;

		internal static bool InFrame { get; private set; }

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>Exceptions logged through Debug.LogException (messages, coroutines, callbacks), oldest first; cleared by Reset.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Thread-safe: the callback runs on the main thread at the next frame.</summary>
		public static void Post(Action a)
		{
			if (a == null) return;
			s_posted.Enqueue(a);
			s_signal.Release();
		}

		public static void BeginWork() => Interlocked.Increment(ref s_work);
		public static void EndWork() { Interlocked.Decrement(ref s_work); s_signal.Release(); }
		public static bool NetworkBusy => Volatile.Read(ref s_work) > 0;

		/// <summary>Other parts (tweens) report that they are still running; kept across Reset.</summary>
		public static void AddBusyCheck(Func<bool> isBusy) { if (isBusy != null) lock (s_busyChecks) s_busyChecks.Add(isBusy); }

		public static void RunFrame()
		{
			if (InFrame) throw new InvalidOperationException("RunFrame is not reentrant");
			InFrame = true;
			try
			{
				Time.BeginFrame(FrameDelta);
				int n = s_posted.Count;
				for (int i = 0; i < n && s_posted.TryDequeue(out var a); i++)
				{
					try { a(); } catch (Exception e) { Debug.LogException(e); }
				}
				Lifecycle.RunStarts();
				Lifecycle.RunMessage("Update");
				Coroutines.RunPhase(false);
				Lifecycle.RunMessage("LateUpdate");
				Coroutines.RunPhase(true);
				Scene.ProcessDestroys();
			}
			finally
			{
				InputState.EndFrame();
				Time.EndFrame();
				InFrame = false;
			}
		}

		static bool BusyCheckTrue()
		{
			Func<bool>[] checks;
			lock (s_busyChecks) checks = s_busyChecks.ToArray();
			foreach (var c in checks)
			{
				try { if (c()) return true; } catch (Exception e) { Debug.LogException(e); }
			}
			return false;
		}

		static bool Settled() => !NetworkBusy && s_posted.IsEmpty && !BusyCheckTrue() && !Coroutines.HoldsSettle() && !Scene.DestroyPending && !Lifecycle.StartPending();

		/// <summary>While network work is in flight and nothing is queued, blocks (up to 30 s) until it ends or a callback is posted.</summary>
		static void WaitForNetwork()
		{
			var until = DateTime.UtcNow.AddSeconds(30);
			while (NetworkBusy && s_posted.IsEmpty)
			{
				var left = until - DateTime.UtcNow;
				if (left <= TimeSpan.Zero) break;
				s_signal.Wait(left < TimeSpan.FromMilliseconds(200) ? left : TimeSpan.FromMilliseconds(200));
			}
			while (s_signal.CurrentCount > 0 && s_signal.Wait(0)) { }
		}

		/// <summary>Runs frames until two consecutive settled frames (or maxFrames, or a quit); returns the frames run.</summary>
		public static int RunUntilSettled(int maxFrames = 3000)
		{
			int frames = 0, settled = 0;
			while (frames < maxFrames && !QuitRequested)
			{
				WaitForNetwork();
				RunFrame();
				frames++;
				if (Settled()) { if (++settled >= 2) break; }
				else settled = 0;
			}
			return frames;
		}

		/// <summary>Runs seconds / FrameDelta frames (waiting on network work like RunUntilSettled), then RunUntilSettled().</summary>
		public static void RunFor(float seconds)
		{
			int n = (int)Math.Round(seconds / FrameDelta);
			for (int i = 0; i < n && !QuitRequested; i++)
			{
				WaitForNetwork();
				RunFrame();
			}
			RunUntilSettled();
		}

		/// <summary>Destroys every scene object, clears queues, coroutines, the PlayerPrefs cache (not the file), time and input.</summary>
		public static void Reset()
		{
			Scene.Clear();
			Coroutines.Clear();
			while (s_posted.TryDequeue(out _)) { }
			while (s_signal.CurrentCount > 0 && s_signal.Wait(0)) { }
			PlayerPrefs.ClearCache();
			Time.Reset();
			InputState.Reset();
			UnityEngine.EventSystems.EventSystem.ResetCurrent();
			QuitRequested = false;
			lock (Exceptions) Exceptions.Clear();
		}
	}
}
