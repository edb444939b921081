/*
 * An action that UTweenManager runs on a UTweenable node, in the manner of cocos2d: a change over a
 * duration (ScaleTo, RotateTo, RotateBy, MoveTo, FadeToWidget), a wait (DelayTime), a call
 * (CallFunc), or a combination: a sequence (a.then(b)), an eased action (Ease), a repeat (Repeat,
 * RepeatForever). Every factory takes the duration first. "To" actions go from wherever the node is
 * when they begin. An action holds the state of one run, so each runAction gets a freshly built one;
 * a repeat begins its inner action anew on every round.
 */
using UnityEngine;

public class UTweenAction
{
	float _duration;
	float _elapsed;
	bool _stopped;
	UTweenable _node;

	protected UTweenAction(float duration) {
		_duration = duration > 0f ? duration : 0f;
	}

	public UTweenAction then(UTweenAction next) {
		return new Sequence(this, next);
	}

	public static UTweenAction DelayTime(float duration) {
		return new UTweenAction(duration);
	}

	public static UTweenAction CallFunc(CallbackVoid func) {
		return new Call(func);
	}

	public static UTweenAction Ease(Easing.Function easing, UTweenAction action) {
		return new Eased(easing, action);
	}

	public static UTweenAction ScaleTo(float duration, float scale) {
		return new ScaleToAction(duration, scale);
	}

	public static UTweenAction RotateTo(float duration, float angle) {
		return new RotateToAction(duration, angle);
	}

	public static UTweenAction RotateBy(float duration, float angle) {
		return new RotateByAction(duration, angle);
	}

	public static UTweenAction MoveTo(float duration, Vector2 position) {
		return new MoveToAction(duration, position);
	}

	public static UTweenAction FadeToWidget(float duration, float alpha) {
		return new FadeToWidgetAction(duration, alpha);
	}

	public static UTweenAction Repeat(UTweenAction action, int times) {
		return new Repeated(action, times);
	}

	public static UTweenAction RepeatForever(UTweenAction action) {
		return new Forever(action);
	}

	// Begins a run of the action on the node.
	internal virtual void start(UTweenable node) {
		_node = node;
		_elapsed = 0f;
	}

	// Moves the action on by dt seconds. Returns the part of dt left over when the action has ended
	// (0 or more), or a negative number while it goes on.
	internal virtual float step(float dt) {
		_elapsed += dt;
		if (_elapsed >= _duration) {
			update(1f);
			return _elapsed - _duration;
		}
		update(_elapsed / _duration);
		return -1f;
	}

	// Cancels the action where it stands: nothing of it happens any more.
	internal virtual void stop() {
		_stopped = true;
	}

	// Applies the action at a point of its run: 0 is the start, 1 the end (eased points may overshoot).
	protected virtual void update(float t) {
	}

	protected UTweenable node {
		get {
			return _node;
		}
	}

	static float lerp(float from, float to, float t) {
		return from * (1f - t) + to * t;
	}

	class Sequence : UTweenAction
	{
		UTweenAction _first;
		UTweenAction _second;
		bool _on_second;

		public Sequence(UTweenAction first, UTweenAction second) : base(first._duration + second._duration) {
			_first = first;
			_second = second;
		}

		internal override void start(UTweenable node) {
			base.start(node);
			_on_second = false;
			_first.start(node);
		}

		internal override float step(float dt) {
			if (!_on_second) {
				float left = _first.step(dt);
				if (left < 0f || _stopped) {
					return -1f;
				}
				_on_second = true;
				_second.start(node);
				dt = left;
			}
			return _second.step(dt);
		}

		internal override void stop() {
			base.stop();
			_first.stop();
			_second.stop();
		}
	}

	class Call : UTweenAction
	{
		CallbackVoid _func;
		bool _called;

		public Call(CallbackVoid func) : base(0f) {
			_func = func;
		}

		internal override void start(UTweenable node) {
			base.start(node);
			_called = false;
		}

		internal override float step(float dt) {
			if (!_called && !_stopped) {
				_called = true;
				if (_func != null) {
					_func();
				}
			}
			return dt;
		}
	}

	class Eased : UTweenAction
	{
		Easing.Function _easing;
		UTweenAction _inner;

		public Eased(Easing.Function easing, UTweenAction inner) : base(inner._duration) {
			_easing = easing;
			_inner = inner;
		}

		internal override void start(UTweenable node) {
			base.start(node);
			_inner.start(node);
		}

		protected override void update(float t) {
			// The end is the end, whatever rounding the curve has there.
			if (_easing == null || t == 1f) {
				_inner.update(t);
			} else {
				_inner.update(_easing(t));
			}
		}

		internal override void stop() {
			base.stop();
			_inner.stop();
		}
	}

	class Repeated : UTweenAction
	{
		UTweenAction _inner;
		int _times;
		int _done;

		public Repeated(UTweenAction inner, int times) : base(inner._duration * Mathf.Max(times, 0)) {
			_inner = inner;
			_times = times;
		}

		internal override void start(UTweenable node) {
			base.start(node);
			_done = 0;
			_inner.start(node);
		}

		internal override float step(float dt) {
			while (_done < _times) {
				float left = _inner.step(dt);
				if (left < 0f || _stopped) {
					return -1f;
				}
				_done++;
				if (_done < _times) {
					_inner.start(node);
				}
				dt = left;
			}
			return dt;
		}

		internal override void stop() {
			base.stop();
			_inner.stop();
		}
	}

	class Forever : UTweenAction
	{
		UTweenAction _inner;

		public Forever(UTweenAction inner) : base(inner._duration) {
			_inner = inner;
		}

		internal override void start(UTweenable node) {
			base.start(node);
			_inner.start(node);
		}

		internal override float step(float dt) {
			while (!_stopped) {
				float left = _inner.step(dt);
				if (left < 0f || _stopped) {
					break;
				}
				_inner.start(node);
				// A round that takes no time runs once a frame.
				if (_inner._duration <= 0f || left <= 0f) {
					break;
				}
				dt = left;
			}
			return -1f;
		}

		internal override void stop() {
			base.stop();
			_inner.stop();
		}
	}

	class ScaleToAction : UTweenAction
	{
		float _target;
		Vector2 _from;

		public ScaleToAction(float duration, float scale) : base(duration) {
			_target = scale;
		}

		internal override void start(UTweenable node) {
			base.start(node);
			_from = node.getScale();
		}

		protected override void update(float t) {
			node.setScale(new Vector2(lerp(_from.x, _target, t), lerp(_from.y, _target, t)));
		}
	}

	class RotateToAction : UTweenAction
	{
		float _target;
		float _from;
		float _delta;

		public RotateToAction(float duration, float angle) : base(duration) {
			_target = angle;
		}

		internal override void start(UTweenable node) {
			base.start(node);
			_from = node.getRotation();
			// The short way round: a node at 350 degrees goes to 10 through 0.
			_delta = (_target - _from) % 360f;
			if (_delta > 180f) {
				_delta -= 360f;
			} else if (_delta < -180f) {
				_delta += 360f;
			}
		}

		protected override void update(float t) {
			node.setRotation(_from + _delta * t);
		}
	}

	class RotateByAction : UTweenAction
	{
		float _angle;
		float _from;

		public RotateByAction(float duration, float angle) : base(duration) {
			_angle = angle;
		}

		internal override void start(UTweenable node) {
			base.start(node);
			_from = node.getRotation();
		}

		protected override void update(float t) {
			node.setRotation(_from + _angle * t);
		}
	}

	class MoveToAction : UTweenAction
	{
		Vector2 _target;
		Vector2 _from;

		public MoveToAction(float duration, Vector2 position) : base(duration) {
			_target = position;
		}

		internal override void start(UTweenable node) {
			base.start(node);
			_from = node.getPosition();
		}

		protected override void update(float t) {
			node.setPosition(new Vector2(lerp(_from.x, _target.x, t), lerp(_from.y, _target.y, t)));
		}
	}

	class FadeToWidgetAction : UTweenAction
	{
		float _target;
		float _from;

		public FadeToWidgetAction(float duration, float alpha) : base(duration) {
			_target = alpha;
		}

		internal override void start(UTweenable node) {
			base.start(node);
			_from = node.getAlphaWidget();
		}

		protected override void update(float t) {
			node.setAlphaWidget(lerp(_from, _target, t));
		}
	}
}
