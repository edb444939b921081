/*
 * Easing curves for UTweenAction.Ease: each maps an action's normalized time (0 to 1) to its
 * progress (0 to 1). The Back curves overshoot: EaseInBack first pulls back below the start,
 * EaseOutBack passes the target and settles on it.
 */
public static class Easing
{
	public delegate float Function(float t);

	const float BACK_OVERSHOOT = 1.70158f;

	public static float EaseIn(float t) {
		return t * t;
	}

	public static float EaseOut(float t) {
		return t * (2f - t);
	}

	public static float EaseInOut(float t) {
		if (t < 0.5f) {
			return 2f * t * t;
		}
		return -1f + (4f - 2f * t) * t;
	}

	public static float EaseInBack(float t) {
		return t * t * ((BACK_OVERSHOOT + 1f) * t - BACK_OVERSHOOT);
	}

	public static float EaseOutBack(float t) {
		t -= 1f;
		return t * t * ((BACK_OVERSHOOT + 1f) * t + BACK_OVERSHOOT) + 1f;
	}
}
