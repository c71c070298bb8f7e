// Replacement for the iTween plugin's ValueTo/Stop: an iTween component added to the target moves a float from
// "from" to "to" over "time" seconds (after "delay") on the frame clock, sending "onupdate" with the value to
// "onupdatetarget" each frame and "oncomplete" to "oncompletetarget" at the end (targets default to the tweened object).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float m_From, m_To, m_Time, m_Delay, m_Elapsed;
	string m_OnUpdate, m_OnComplete;
	GameObject m_UpdateTarget, m_CompleteTarget;
	bool m_Stopped;

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.m_From = Arg(args, "from", 0f);
		t.m_To = Arg(args, "to", 0f);
		t.m_Time = Arg(args, "time", 1f);
		t.m_Delay = Arg(args, "delay", 0f);
		t.m_OnUpdate = args["onupdate"] as string;
		t.m_OnComplete = args["oncomplete"] as string;
		t.m_UpdateTarget = (args["onupdatetarget"] as GameObject) ?? target;
		t.m_CompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
	}

	static float Arg(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : fallback;
	}

	/// <summary>Stops every tween running on the target; none of its callbacks run afterwards.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			t.m_Stopped = true;
			Destroy(t);
		}
	}

	void Update()
	{
		if (m_Stopped) return;
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed < m_Delay) return;
		float k = m_Time > 0f ? Mathf.Min(1f, (m_Elapsed - m_Delay) / m_Time) : 1f;
		if (m_OnUpdate != null && m_UpdateTarget != null) m_UpdateTarget.SendMessage(m_OnUpdate, m_From + (m_To - m_From) * k);
		if (k < 1f) return;
		m_Stopped = true;
		if (m_OnComplete != null && m_CompleteTarget != null) m_CompleteTarget.SendMessage(m_OnComplete);
		Destroy(this);
	}
}
