// Stand-in for the iTween asset: ValueTo tweens that send their value to a method of the target every frame.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuart, easeInQuart }

	Hashtable args;
	float elapsed;
	bool stopped;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>Sends onupdate the value from "from" to "to" over "time" seconds after "delay", and exactly "to" at the end.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		target.AddComponent<iTween>().args = args;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.components.OfType<iTween>().ToArray())
		{
			t.stopped = true;
			Destroy(t);
		}
	}

	float Arg(string key, float fallback) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback; }

	void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		float delay = Arg("delay", 0), time = Arg("time", 1);
		if (elapsed < delay) return;
		float t = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
		EaseType ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutQuart;
		float e = ease == EaseType.linear ? t : ease == EaseType.easeInQuart ? t * t * t * t : 1 - (float)Math.Pow(1 - t, 4);
		float from = Arg("from", 0), to = Arg("to", 0);
		gameObject.SendMessage((string)args["onupdate"], t >= 1 ? to : from + (to - from) * e);
		if (t >= 1)
		{
			stopped = true;
			Destroy(this);
		}
	}
}
