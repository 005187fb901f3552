// Stand-in for iTween: Hash, MoveTo and ScaleTo with the keys x, y, time, islocal, oncomplete, oncompletetarget.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool m_Scale, m_Local;
	float m_Time, m_Elapsed;
	Vector3 m_From, m_To;
	string m_OnComplete;
	GameObject m_CompleteTarget;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true); }

	static void Launch(GameObject target, Hashtable args, bool scale)
	{
		if (target == null) return;
		// A new tween of the same kind replaces the one still running on the object.
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.m_Scale == scale) { old.enabled = false; Destroy(old); }

		iTween tw = target.AddComponent<iTween>();
		tw.m_Scale = scale;
		tw.m_Local = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
		tw.m_Time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		Transform t = target.transform;
		tw.m_From = scale ? t.localScale : (tw.m_Local ? t.localPosition : t.position);
		float x = args.ContainsKey("x") ? Convert.ToSingle(args["x"]) : tw.m_From.x;
		float y = args.ContainsKey("y") ? Convert.ToSingle(args["y"]) : tw.m_From.y;
		// z keeps its start value, as only the x and y keys are read; iTween also takes z.
		tw.m_To = new Vector3(x, y, tw.m_From.z);
		tw.m_OnComplete = args["oncomplete"] as string;
		tw.m_CompleteTarget = args["oncompletetarget"] as GameObject;
		if (tw.m_CompleteTarget == null) tw.m_CompleteTarget = target;
	}

	void Update()
	{
		m_Elapsed += Time.deltaTime;
		// Linear in time; iTween's default ease is easeOutExpo.
		float f = m_Time > 0f ? Math.Min(1f, m_Elapsed / m_Time) : 1f;
		Vector3 v = m_From * (1f - f) + m_To * f;
		if (m_Scale) transform.localScale = v;
		else if (m_Local) transform.localPosition = v;
		else transform.position = v;
		if (f < 1f) return;

		enabled = false;
		Destroy(this);
		if (!string.IsNullOrEmpty(m_OnComplete) && m_CompleteTarget != null)
			m_CompleteTarget.SendMessage(m_OnComplete, SendMessageOptions.DontRequireReceiver);
	}
}
