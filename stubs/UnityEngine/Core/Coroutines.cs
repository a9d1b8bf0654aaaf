// Stand-in for the Unity engine: coroutines and yield instructions (null, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, nested IEnumerator, Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal bool _done;
		internal Coroutine _waitingOn;            // child coroutine this one waits for
		internal Coroutine _nested;               // nested IEnumerator run as part of this one
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();
		internal object _wait;                    // null, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, AsyncOperation
		internal int _resumeFrame;
		internal float _resumeAt;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Defaults to done, so yielding an AsyncOperation here resumes at once unless the host
		/// sets it otherwise; in Unity it tracks a real load.
		/// </summary>
		public bool isDone { get; internal set; } = true;
	}
}

namespace EngineHost
{
	using UnityEngine;

	/// <summary>The coroutine scheduler behind MonoBehaviour.StartCoroutine.</summary>
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> All = new List<Coroutine>();
		internal static bool InEndOfFramePhase;

		static int NextFrame => Loop.InFrame ? Time.frameCount + 1 : Time.frameCount;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner == null || !owner.gameObject.activeInHierarchy || !owner.gameObject.InScene)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + (owner == null ? "null" : owner.name) + "' is inactive!");
				return null;
			}
			var c = new Coroutine { _owner = owner, _routine = routine };
			All.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			if (c == null || c._done) return;
			c._done = true;
			if (c._nested != null) Stop(c._nested);
		}
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var c in All.ToArray()) if (c._owner == (object)owner) Stop(c);
		}

		/// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
		static void Step(Coroutine c)
		{
			while (!c._done)
			{
				bool more;
				try { more = c._routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (!more) { Finish(c); return; }
				object y = c._routine.Current;
				c._wait = null;
				switch (y)
				{
					case null:
						c._wait = null; c._resumeFrame = NextFrame; return;
					case WaitForSeconds w:
						c._wait = w; c._resumeFrame = NextFrame; c._resumeAt = Time.time + w.m_Seconds; return;
					case WaitForEndOfFrame e:
						c._wait = e; c._resumeFrame = Loop.InFrame && !InEndOfFramePhase ? Time.frameCount : NextFrame; return;
					case WaitForFixedUpdate f:
						// Unity resumes this after the next FixedUpdate; there is no physics step
						// here, so it resumes on the next frame like a yield of null.
						c._wait = f; c._resumeFrame = NextFrame; return;
					case CustomYieldInstruction cy:
						if (!KeepWaiting(c, cy)) continue;
						c._wait = cy; c._resumeFrame = NextFrame; return;
					case AsyncOperation op:
						if (op.isDone) continue;
						c._wait = op; c._resumeFrame = NextFrame; return;
					case Coroutine other:
						if (other._done) continue;
						c._waitingOn = other; other._waiters.Add(c); return;
					case IEnumerator nested:
						var child = new Coroutine { _owner = c._owner, _routine = nested };
						c._nested = child;
						All.Add(child);
						Step(child);
						if (child._done) { c._nested = null; continue; }
						c._waitingOn = child; child._waiters.Add(c); return;
					default:
						c._wait = null; c._resumeFrame = NextFrame; return;
				}
			}
		}

		static bool KeepWaiting(Coroutine c, CustomYieldInstruction cy)
		{
			try { return cy.keepWaiting; }
			catch (Exception e) { Debug.LogException(e); c._done = true; return false; }
		}

		static void Finish(Coroutine c)
		{
			c._done = true;
			foreach (var w in c._waiters.ToArray())
			{
				if (w._done || w._waitingOn != c) continue;
				w._waitingOn = null;
				if (w._nested == c) w._nested = null;
				if (OwnerAlive(w)) Step(w);
			}
			c._waiters.Clear();
		}

		static bool OwnerAlive(Coroutine c) => c._owner != null && c._owner.gameObject != null && c._owner.gameObject.activeInHierarchy && c._owner.gameObject.InScene;


		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c._done || c._waitingOn != null) return false;
			if (Time.frameCount < c._resumeFrame) return false;
			switch (c._wait)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= c._resumeAt - 1e-4f;
				case CustomYieldInstruction cy: return !endOfFrame && !KeepWaiting(c, cy);
				case AsyncOperation op: return !endOfFrame && op.isDone;
				default: return !endOfFrame;
			}
		}

		/// <summary>One pass over the waiting coroutines (normal phase after Update, or the end-of-frame phase).</summary>
		internal static void RunPhase(bool endOfFrame)
		{
			InEndOfFramePhase = endOfFrame;
			try
			{
				foreach (var c in All.ToArray())
				{
					if (c._done) continue;
					if (!OwnerAlive(c)) { if (c._owner == null || c._owner._destroyed || c._owner.gameObject == null || !c._owner.gameObject.InScene) Stop(c); continue; }
					if (Ready(c, endOfFrame)) Step(c);
				}
			}
			finally { InEndOfFramePhase = false; }
			All.RemoveAll(x => x._done);
		}

		/// <summary>True while a live coroutine waits on null, end of frame, fixed update, a WWW/custom instruction or an async operation.</summary>
		internal static bool HoldsSettle()
		{
			foreach (var c in All)
			{
				if (c._done || c._waitingOn != null || !OwnerAlive(c)) continue;
				if (c._wait is WaitForSeconds) continue;
				return true;
			}
			return false;
		}

		internal static void Clear() { foreach (var c in All) c._done = true; All.Clear(); }
	}
}
