/*
 * Runs UTweenActions on UTweenable nodes, moving them on every frame by the frame's time. A node may
 * run several actions at once and may belong to another GameObject than the manager. stopAllActions
 * cancels a node's actions where they stand, so that their pending CallFuncs never happen; the
 * actions of a destroyed node end the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class UTweenManager : MonoBehaviour
{
	class RunningAction {
		public UTweenable node;
		public UTweenAction action;
		public float delay;
		public bool started;
		public bool stopped;
	}

	List<RunningAction> _running = new List<RunningAction>();

	public void runAction(UTweenable node, UTweenAction action, float delay = 0f) {
		if (node == null || action == null) {
			return;
		}
		RunningAction run = new RunningAction();
		run.node = node;
		run.action = action;
		run.delay = delay;
		_running.Add(run);
		if (delay <= 0f) {
			startRun(run);
		}
	}

	public void stopAllActions(UTweenable node) {
		foreach (RunningAction run in _running.ToArray()) {
			if (ReferenceEquals(run.node, node)) {
				run.stopped = true;
				run.action.stop();
				_running.Remove(run);
			}
		}
	}

	void startRun(RunningAction run) {
		run.started = true;
		run.action.start(run.node);
	}

	void Update() {
		float dt = Time.deltaTime;
		// Callbacks may run or stop actions while this goes on: it works on a copy and skips what they stopped.
		foreach (RunningAction run in _running.ToArray()) {
			if (run.stopped) {
				continue;
			}
			if (run.node == null) {
				_running.Remove(run);
				continue;
			}
			float time = dt;
			if (!run.started) {
				run.delay -= time;
				if (run.delay > 0f) {
					continue;
				}
				time = -run.delay;
				startRun(run);
			}
			bool done = run.action.step(time) >= 0f;
			if (done && !run.stopped) {
				_running.Remove(run);
			}
		}
	}
}
