// Stands in for the iTween tweening plug-in: each call adds an iTween component that tweens its GameObject (all eases linear).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutCubic, easeInQuart, easeInQuint, easeOutQuint, easeInExpo, easeOutExpo, easeInOutExpo, easeOutCirc, easeInOutCirc, linear, spring, easeOutBounce }

	public static class Defaults
	{
		public static bool useRealTime;
	}

	enum Kind { Move, Rotate, RotateAdd, Scale, ShakePosition, ShakeRotation, Value }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed, lastRealTime, fromValue, toValue;
	bool started, realTime, isLocal;
	Vector3 from, to;
	int shakeSide = 1;

	/// <summary>
	/// An odd trailing argument is dropped without notice here, whereas iTween logs an error and
	/// returns null when Hash gets an odd number of arguments.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
	public static void RotateAdd(GameObject target, Vector3 amount, float time) { Launch(target, Kind.RotateAdd, Hash("amount", amount, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Kind.ShakePosition, args); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, Kind.ShakeRotation, args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	// Sets the given scale at once and tweens back to the scale the object had.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Scale, args);
		Vector3 original = target.transform.localScale;
		target.transform.localScale = tween.TargetOf("scale", original);
		tween.args["scale"] = original;
		tween.args.Remove("x"); tween.args.Remove("y"); tween.args.Remove("z");
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.enabled = false;
	}

	public static void Resume(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = true;
			tween.lastRealTime = Time.realtimeSinceStartup;
		}
	}

	// Keys are lower-cased and int/double values become float, as iTween does; unknown keys are ignored.
	static iTween Launch(GameObject target, Kind kind, Hashtable source)
	{
		Hashtable args = new Hashtable();
		foreach (DictionaryEntry e in source)
		{
			object v = e.Value;
			if (v is int) v = (float)(int)v;
			else if (v is double) v = (float)(double)v;
			args[((string)e.Key).ToLowerInvariant()] = v;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = tween.FloatOf("time", 1f);
		tween.delay = tween.FloatOf("delay", 0f);
		tween.isLocal = args["islocal"] is true;
		tween.realTime = Defaults.useRealTime;
		tween.lastRealTime = Time.realtimeSinceStartup;
		return tween;
	}

	float FloatOf(string key, float fallback) { return args[key] is float ? (float)args[key] : fallback; }

	// The key's Vector3 (else the given value), with single axes replaced by the "x", "y", "z" keys.
	Vector3 TargetOf(string key, Vector3 value)
	{
		if (args[key] is Vector3) value = (Vector3)args[key];
		value.x = FloatOf("x", value.x);
		value.y = FloatOf("y", value.y);
		value.z = FloatOf("z", value.z);
		return value;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		if (realTime)
		{
			float now = Time.realtimeSinceStartup;
			dt = now - lastRealTime;
			lastRealTime = now;
		}
		elapsed += dt;
		if (!started)
		{
			if (elapsed < delay) return;
			elapsed -= delay;
			Begin();
		}
		// Progress here is linear whatever "easetype" says, where iTween eases by that argument
		// and uses easeOutExpo when none is given.
		float p = time <= 0f ? 1f : Math.Min(elapsed / time, 1f);
		Apply(p);
		Send("onupdate", kind == Kind.Value ? Lerp(fromValue, toValue, p) : null);
		if (p >= 1f)
		{
			Send("oncomplete", args["oncompleteparams"]);
			Destroy(this);
		}
	}

	// Takes the start values once the delay is over; a running tween of the same kind on the object is replaced.
	void Begin()
	{
		started = true;
		if (kind != Kind.Value)
			foreach (iTween other in gameObject.GetComponents<iTween>())
				if (other != this && other.started && other.kind == kind) Destroy(other);
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move: from = isLocal ? t.localPosition : t.position; to = TargetOf("position", from); break;
			case Kind.Rotate: from = t.localEulerAngles; to = TargetOf("rotation", from); break;
			case Kind.RotateAdd: from = t.localEulerAngles; to = from + TargetOf("amount", Vector3.zero); break;
			case Kind.Scale: from = t.localScale; to = TargetOf("scale", from); break;
			case Kind.ShakePosition: from = isLocal ? t.localPosition : t.position; to = TargetOf("amount", Vector3.zero); break;
			case Kind.ShakeRotation: from = t.localEulerAngles; to = TargetOf("amount", Vector3.zero); break;
			case Kind.Value: fromValue = FloatOf("from", 0f); toValue = FloatOf("to", 0f); break;
		}
		Send("onstart", args["onstartparams"]);
	}

	void Apply(float p)
	{
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move: SetPosition(t, Lerp(from, to, p)); break;
			case Kind.Rotate: case Kind.RotateAdd: t.localEulerAngles = Lerp(from, to, p); break;
			case Kind.Scale: t.localScale = Lerp(from, to, p); break;
			case Kind.ShakePosition: SetPosition(t, from + Shake(p)); break;
			case Kind.ShakeRotation: t.localEulerAngles = from + Shake(p); break;
		}
	}

	void SetPosition(Transform t, Vector3 position)
	{
		if (isLocal) t.localPosition = position;
		else t.position = position;
	}

	// A shake swings to alternate sides each frame, dies away, and ends on the start value.
	Vector3 Shake(float p)
	{
		// Here the shake alternates between the full amount on either side, shrinking as p grows,
		// where iTween picks random offsets within the amount.
		shakeSide = -shakeSide;
		return p >= 1f ? Vector3.zero : to * ((1f - p) * shakeSide);
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return p >= 1f ? b : a + (b - a) * p; }
	static float Lerp(float a, float b, float p) { return p >= 1f ? b : a + (b - a) * p; }

	// Sends a callback named by the key to its "<key>target" (default: the tweened object).
	void Send(string key, object param)
	{
		string method = args[key] as string;
		if (method == null) return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
	}
}
