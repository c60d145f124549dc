// Replacement for the iTween add-on (not available here): MoveTo, RotateTo and ScaleTo over scaled
// time, with the keys the game passes (time, delay, easetype, looptype, position, rotation, y,
// scale, islocal, onupdate, oncomplete, oncompletetarget, oncompleteparams; any case). A new tween
// of a kind replaces the one of that kind running on the object. Callbacks go by SendMessage.
// Without an easetype a tween runs linearly.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutExpo, easeOutSine, easeInOutSine, easeInOutQuad }
	public enum LoopType { none, pingPong }

	class Tween
	{
		public string kind;
		public Hashtable args;
		public Vector3 from, to;
		public float elapsed;
		public bool running, back;
	}

	Dictionary<string, Tween> tweens = new Dictionary<string, Tween>();

	public static void MoveTo(GameObject target, Hashtable args) { launch(target, "move", args); }
	public static void RotateTo(GameObject target, Hashtable args) { launch(target, "rotate", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { launch(target, "scale", args); }

	static void launch(GameObject target, string kind, Hashtable args)
	{
		Hashtable keys = new Hashtable();
		foreach (DictionaryEntry e in args)
			keys[((string)e.Key).ToLower()] = e.Value;
		iTween runner = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
		runner.tweens[kind] = new Tween { kind = kind, args = keys };
	}

	float number(Tween t, string key) { return t.args.ContainsKey(key) ? Convert.ToSingle(t.args[key]) : 0; }
	bool local(Tween t) { return t.args.ContainsKey("islocal") && (bool)t.args["islocal"]; }

	Vector3 current(Tween t)
	{
		if (t.kind == "move")
			return local(t) ? transform.localPosition : transform.position;
		if (t.kind == "rotate")
			return local(t) ? transform.localRotation.eulerAngles : transform.eulerAngles;
		return transform.localScale;
	}

	void apply(Tween t, Vector3 v)
	{
		if (t.kind == "move" && local(t))
			transform.localPosition = v;
		else if (t.kind == "move")
			transform.position = v;
		else if (t.kind == "rotate" && local(t))
			transform.localRotation = Quaternion.Euler(v);
		else if (t.kind == "rotate")
			transform.rotation = Quaternion.Euler(v);
		else
			transform.localScale = v;
	}

	void begin(Tween t)
	{
		t.running = true;
		t.from = current(t);
		t.to = t.from;
		string key = t.kind == "move" ? "position" : t.kind == "rotate" ? "rotation" : "scale";
		if (t.args.ContainsKey(key))
			t.to = (Vector3)t.args[key];
		if (t.kind == "rotate")
		{
			if (t.args.ContainsKey("y"))
				t.to.y = number(t, "y");
			// Each angle turns the short way round.
			for (int i = 0; i < 3; i++)
				t.to[i] = t.from[i] + ((t.to[i] - t.from[i]) % 360 + 540) % 360 - 180;
		}
	}

	static float ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInOutExpo:
				if (t <= 0 || t >= 1)
					return t;
				return t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : 1 - Mathf.Pow(2, 10 - 20 * t) / 2;
			case EaseType.easeOutSine:
				return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeInOutSine:
				return (float)(1 - Math.Cos(t * Math.PI)) / 2;
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2;
		}
		return t;
	}

	void Update()
	{
		foreach (Tween t in new List<Tween>(tweens.Values))
		{
			if (!tweens.ContainsValue(t))
				continue;
			t.elapsed += Time.deltaTime;
			if (t.elapsed < number(t, "delay"))
				continue;
			if (!t.running)
				begin(t);
			// A tween without a time key ends in its first step here, where iTween's default time
			// is one second.
			float duration = number(t, "time");
			float done = duration > 0 ? Mathf.Clamp01((t.elapsed - number(t, "delay")) / duration) : 1;
			// Without an easetype this stub eases linearly, while iTween's default is easeOutExpo.
			float eased = ease(t.args.ContainsKey("easetype") ? (EaseType)t.args["easetype"] : EaseType.linear, done);
			apply(t, t.back ? Vector3.Lerp(t.to, t.from, eased) : Vector3.Lerp(t.from, t.to, eased));
			if (t.args.ContainsKey("onupdate"))
				SendMessage((string)t.args["onupdate"], SendMessageOptions.DontRequireReceiver);
			if (done < 1 || !tweens.ContainsValue(t))
				continue;
			if (t.args.ContainsKey("looptype") && (LoopType)t.args["looptype"] == LoopType.pingPong)
			{
				t.back = !t.back;
				t.elapsed = number(t, "delay");
				continue;
			}
			tweens.Remove(t.kind);
			if (t.args.ContainsKey("oncomplete"))
			{
				GameObject target = t.args.ContainsKey("oncompletetarget") ? (GameObject)t.args["oncompletetarget"] : gameObject;
				target.SendMessage((string)t.args["oncomplete"], t.args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
