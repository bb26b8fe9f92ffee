// Stand-in for the LeanTween library: a small tween engine advanced once per frame by EngineHost.Step.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public enum LeanTweenType { linear, easeInQuad, easeOutQuad, easeOutCubic, easeOutQuart, easeInCubic, easeInBack, easeOutBack,
	easeInOutQuad, easeInOutCubic, easeInOutSine, easeInOutBack, easeOutElastic, easeShake }

public class LTDescr {
	internal enum Kind { Value, ValueColor, Move, MoveLocal, MoveX, MoveY, Scale, ScaleY, Rotate, RotateZ, RotateLocal, Alpha, Color }

	public int id;
	internal Kind kind;
	internal GameObject target;
	internal RectTransform rect;    // set for RectTransform tweens: anchoredPosition and Image colour
	internal Vector3 from, to, axis;
	internal Color fromColor, toColor;
	internal float time, passed, delay, direction = 1f;
	internal int loops;             // passes in all: 0 or 1 = once, < 0 = forever
	internal bool pingPong, ignoreTimeScale, started, done;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onStart, onComplete;
	internal Action<float> onUpdateFloat;
	internal Action<Color> onUpdateColor;
	Image image;
	SpriteRenderer sprite;
	TextMeshPro tmp;

	public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
	public LTDescr setDelay(float seconds) { delay = seconds; return this; }
	public LTDescr setOnStart(Action action) { onStart = action; return this; }
	public LTDescr setOnUpdate(Action<float> action) { onUpdateFloat = action; return this; }
	public LTDescr setOnUpdate(Action<Color> action) { onUpdateColor = action; return this; }
	public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
	public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }
	public LTDescr setLoopPingPong(int roundTrips) { pingPong = true; loops = roundTrips < 0 ? -1 : roundTrips * 2; return this; }
	public LTDescr setLoopClamp() { pingPong = false; if (loops == 0) loops = -1; return this; }
	public LTDescr setRepeat(int count) { loops = count; return this; }
	public LTDescr setTo(Vector3 value) { to = value; return this; }
	public LTDescr setIgnoreTimeScale(bool ignore) { ignoreTimeScale = ignore; return this; }

	// Reads the start values once the delay is over, as LeanTween does.
	internal void Begin() {
		started = true;
		Transform t = target.transform;
		if (rect != null) image = target.GetComponent<Image>();
		else if ((sprite = target.GetComponent<SpriteRenderer>()) == null) tmp = target.GetComponent<TextMeshPro>();
		switch (kind) {
			case Kind.Move: from = rect != null ? (Vector3)rect.anchoredPosition : t.position; break;
			case Kind.MoveLocal: from = t.localPosition; break;
			case Kind.MoveX: from.x = rect != null ? rect.anchoredPosition.x : t.position.x; break;
			case Kind.MoveY: from.x = rect != null ? rect.anchoredPosition.y : t.position.y; break;
			case Kind.Scale: from = t.localScale; break;
			case Kind.ScaleY: from.x = t.localScale.y; break;
			case Kind.Rotate:
				from = t.eulerAngles;
				to = new Vector3(ClosestRot(from.x, to.x), ClosestRot(from.y, to.y), ClosestRot(from.z, to.z));
				break;
			case Kind.RotateZ: from.x = t.eulerAngles.z; to.x = ClosestRot(from.x, to.x); break;
			case Kind.RotateLocal: from = t.localEulerAngles; break;
			case Kind.Alpha: from.x = GetColor().a; break;
			case Kind.Color: fromColor = GetColor(); break;
		}
		if (onStart != null) onStart();
	}

	internal void Apply(float ratio) {
		float e = Ease(ease, ratio);
		Vector3 v = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
		Transform t = target.transform;
		switch (kind) {
			case Kind.Value: if (onUpdateFloat != null) onUpdateFloat(v.x); break;
			case Kind.ValueColor: if (onUpdateColor != null) onUpdateColor(Mix(fromColor, toColor, e)); break;
			case Kind.Move: if (rect != null) rect.anchoredPosition = new Vector2(v.x, v.y); else t.position = v; break;
			case Kind.MoveLocal: t.localPosition = v; break;
			case Kind.MoveX:
				if (rect != null) rect.anchoredPosition = new Vector2(v.x, rect.anchoredPosition.y);
				else t.position = new Vector3(v.x, t.position.y, t.position.z);
				break;
			case Kind.MoveY:
				if (rect != null) rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, v.x);
				else t.position = new Vector3(t.position.x, v.x, t.position.z);
				break;
			case Kind.Scale: t.localScale = v; break;
			case Kind.ScaleY: t.localScale = new Vector3(t.localScale.x, v.x, t.localScale.z); break;
			case Kind.Rotate: t.eulerAngles = v; break;
			case Kind.RotateZ: t.eulerAngles = new Vector3(t.eulerAngles.x, t.eulerAngles.y, v.x); break;
			case Kind.RotateLocal:    // to.x holds the degrees around the local axis
				float deg = to.x * e;
				t.localEulerAngles = new Vector3(from.x + axis.x * deg, from.y + axis.y * deg, from.z + axis.z * deg);
				break;
			case Kind.Alpha: Color c = GetColor(); c.a = v.x; SetColor(c); break;
			case Kind.Color: SetColor(Mix(fromColor, toColor, e)); break;
		}
	}

	/// <summary>
	/// This stub reads and writes only the target's own Image, SpriteRenderer or TextMeshPro
	/// colour, and falls back to opaque white when it has none of these. LeanTween's alpha and
	/// color on a GameObject also change the colours of the object's child renderers.
	/// </summary>
	Color GetColor() {
		if (image) return image.color;
		if (sprite) return sprite.color;
		if (tmp) return tmp.color;
		return new Color(1f, 1f, 1f, 1f);
	}

	void SetColor(Color c) {
		if (image) image.color = c;
		else if (sprite) sprite.color = c;
		else if (tmp) tmp.color = c;
	}

	static Color Mix(Color a, Color b, float e) {
		return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
	}

	// The nearest of to, to - 360 and to + 360 to from.
	static float ClosestRot(float from, float to) {
		float best = to;
		if (Math.Abs(to - 360f - from) < Math.Abs(best - from)) best = to - 360f;
		if (Math.Abs(to + 360f - from) < Math.Abs(best - from)) best = to + 360f;
		return best;
	}

	static float Ease(LeanTweenType type, float t) {
		const float s = 1.70158f, s2 = s * 1.525f;
		float u = 1f - t;
		switch (type) {
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return 1f - u * u;
			case LeanTweenType.easeOutCubic: return 1f - u * u * u;
			case LeanTweenType.easeOutQuart: return 1f - u * u * u * u;
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
			case LeanTweenType.easeOutBack: return 1f + u * u * (s - (s + 1f) * u);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * u * u * u;
			case LeanTweenType.easeInOutSine: return (1f - MathF.Cos(MathF.PI * t)) / 2f;
			case LeanTweenType.easeInOutBack:
				return t < 0.5f ? 2f * t * t * ((s2 + 1f) * 2f * t - s2) : 1f - 2f * u * u * ((s2 + 1f) * 2f * u - s2);
			case LeanTweenType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return MathF.Pow(2f, -10f * t) * MathF.Sin((10f * t - 0.75f) * 2f * MathF.PI / 3f) + 1f;
			case LeanTweenType.easeShake: return MathF.Sin(2f * MathF.PI * t);
			default: return t;
		}
	}
}

public static class LeanTween {
	static List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;

	static LTDescr Add(GameObject target, LTDescr.Kind kind, Vector3 to, float time) {
		LTDescr d = new LTDescr();
		d.id = ++lastId;
		d.target = target;
		d.kind = kind;
		d.to = to;
		d.time = time;
		tweens.Add(d);
		return d;
	}

	static LTDescr Add(RectTransform rect, LTDescr.Kind kind, Vector3 to, float time) {
		LTDescr d = Add(rect.gameObject, kind, to, time);
		d.rect = rect;
		return d;
	}

	static Vector3 X(float x) { return new Vector3(x, 0f, 0f); }

	public static LTDescr value(GameObject go, float from, float to, float time) {
		LTDescr d = Add(go, LTDescr.Kind.Value, X(to), time);
		d.from = X(from);
		return d;
	}

	public static LTDescr value(GameObject go, Color from, Color to, float time) {
		LTDescr d = Add(go, LTDescr.Kind.ValueColor, Vector3.zero, time);
		d.fromColor = from;
		d.toColor = to;
		return d;
	}

	public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time) {
		return value(go, from, to, time).setOnUpdate(callback);
	}

	public static LTDescr move(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.Move, to, time); }
	public static LTDescr move(RectTransform rect, Vector3 to, float time) { return Add(rect, LTDescr.Kind.Move, to, time); }
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.MoveLocal, to, time); }
	public static LTDescr moveX(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.MoveX, X(to), time); }
	public static LTDescr moveX(RectTransform rect, float to, float time) { return Add(rect, LTDescr.Kind.MoveX, X(to), time); }
	public static LTDescr moveY(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.MoveY, X(to), time); }
	public static LTDescr moveY(RectTransform rect, float to, float time) { return Add(rect, LTDescr.Kind.MoveY, X(to), time); }
	public static LTDescr scale(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.Scale, to, time); }
	public static LTDescr scale(RectTransform rect, Vector3 to, float time) { return Add(rect, LTDescr.Kind.Scale, to, time); }
	public static LTDescr scaleY(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.ScaleY, X(to), time); }
	public static LTDescr rotate(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.Rotate, to, time); }
	public static LTDescr rotateZ(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.RotateZ, X(to), time); }
	public static LTDescr alpha(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.Alpha, X(to), time); }
	public static LTDescr alpha(RectTransform rect, float to, float time) { return Add(rect, LTDescr.Kind.Alpha, X(to), time); }

	public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float degrees, float time) {
		LTDescr d = Add(go, LTDescr.Kind.RotateLocal, X(degrees), time);
		d.axis = axis;
		return d;
	}

	public static LTDescr color(GameObject go, Color to, float time) {
		LTDescr d = Add(go, LTDescr.Kind.Color, Vector3.zero, time);
		d.toColor = to;
		return d;
	}

	public static LTDescr color(RectTransform rect, Color to, float time) {
		LTDescr d = Add(rect, LTDescr.Kind.Color, Vector3.zero, time);
		d.toColor = to;
		return d;
	}

	public static void cancel(GameObject go) {
		foreach (LTDescr d in tweens.ToArray())
			if (d.target == go) Drop(d);
	}

	public static void cancel(int id) {
		LTDescr d = tweens.Find(x => x.id == id);
		if (d != null) Drop(d);
	}

	public static bool isTweening(int id) { return tweens.Exists(x => x.id == id); }

	static void Drop(LTDescr d) {
		d.done = true;
		tweens.Remove(d);
	}

	// Called once per frame by EngineHost.Step. Callbacks may start or cancel tweens meanwhile.
	internal static void Update() {
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.done) continue;
			if (d.target == null) { Drop(d); continue; }
			float dt = d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			if (d.delay > 0f) { d.delay -= dt; continue; }
			if (!d.started) {
				d.Begin();
				if (d.done) continue;
			}
			float ratio;
			if (d.time > 0f) {
				d.passed = Math.Clamp(d.passed + dt * d.direction, 0f, d.time);
				ratio = d.passed / d.time;
			} else ratio = d.direction > 0f ? 1f : 0f;
			d.Apply(ratio);
			if (d.done || (d.direction > 0f ? ratio < 1f : ratio > 0f)) continue;
			if (d.loops == 0 || d.loops == 1) {
				Drop(d);
				if (d.onComplete != null) d.onComplete();
			} else {
				if (d.loops > 1) d.loops--;
				if (d.pingPong) d.direction = -d.direction;
				else d.passed = 0f;
			}
		}
	}
}
