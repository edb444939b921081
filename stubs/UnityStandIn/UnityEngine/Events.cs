// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with listeners that are
// called in order and removed by an equal delegate (method groups included).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase {
		readonly List<Delegate> _listeners = new List<Delegate>();

		protected void Add(Delegate call) {
			_listeners.Add(call);
		}

		protected void Remove(Delegate call) {
			// Only the last equal listener is removed, unlike Unity, which removes every matching
			// one.
			int i = _listeners.FindLastIndex(d => d.Equals(call));
			if (i >= 0) {
				_listeners.RemoveAt(i);
			}
		}

		protected Delegate[] Listeners { get { return _listeners.ToArray(); } }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		/// <summary>
		/// Only listeners added by code are called; Unity also calls the persistent ones set in the
		/// Inspector.
		/// </summary>
		public void Invoke() {
			foreach (Delegate d in Listeners) {
				((UnityAction)d)();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0) {
			foreach (Delegate d in Listeners) {
				((UnityAction<T0>)d)(arg0);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase {
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }

		public void Invoke(T0 arg0, T1 arg1) {
			foreach (Delegate d in Listeners) {
				((UnityAction<T0, T1>)d)(arg0, arg1);
			}
		}
	}
}
