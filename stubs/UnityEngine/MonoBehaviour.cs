// Stand-in for the Unity engine: MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, onEnabled, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCo(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartByName(methodName, false, null); }
		public Coroutine StartCoroutine(string methodName, object value) { return StartByName(methodName, true, value); }
		Coroutine StartByName(string methodName, bool hasArg, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, hasArg, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object r;
			if (!Engine.Call(this, m, m.GetParameters().Length == 1 ? new[] { value } : null, out r) || r == null) return null;
			return Engine.StartCo(this, (IEnumerator)r, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCo(this, methodName); }
		public void StopAllCoroutines() { Engine.StopCo(this, null); }
		public void Invoke(string methodName, float time)
		{
			Engine.AddTimer(time, this, () =>
			{
				var m = Engine.FindMethod(GetType(), methodName, false, null);
				object r;
				if (m == null) Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				else Engine.Call(this, m, null, out r);
			});
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;

		internal bool Ready
		{
			get
			{
				var www = wait as WWW;
				// A yielded WWW blocks this thread until the request ends, where Unity resumes the
				// coroutine on a later frame without blocking.
				if (www != null) { www.WaitDone(); return true; }
				if (wait is WaitForSeconds) return Time.timeD >= until;
				// Any other yielded value, a Coroutine included, waits one frame; Unity waits for
				// a yielded Coroutine to finish.
				return Time.frameCount >= frame;
			}
		}

		internal void Resume()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (done) return;
			if (!more) { Stop(); return; }
			wait = routine.Current;
			var w = wait as WaitForSeconds;
			if (w != null) until = Time.timeD + w.seconds;
			else frame = Time.frameCount + 1;
		}

		internal void Stop()
		{
			done = true;
			Engine.coroutines.Remove(this);
		}
	}
}
