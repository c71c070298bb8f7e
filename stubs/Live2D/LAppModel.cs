// Stand-in for the Live2D sample's model wrapper (LAppModel, LAppModelProxy, LAppLive2DManager): a renderer
// stand-in. It keeps the model's motion queue, flags and voice state and logs what it plays; nothing is drawn.
using System.Collections.Generic;
using live2d;
using UnityEngine;

public class LAppModel
{
	/// <summary>Length of each motion: the placeholder models hold no motion data of their own.</summary>
	public const float MOTION_SECONDS = 3f;

	readonly LAppModelProxy m_Parent;
	readonly MotionQueueManager m_MainMotionManager = new MotionQueueManager();
	int m_Priority;
	AudioSource m_LipSource;
	float m_LipScale;
	bool m_Voice;

	public bool eyeTraceFlag = true;
	public bool lipSyncFlag;

	public LAppModel(LAppModelProxy parent)
	{
		m_Parent = parent;
		LAppLive2DManager.Instance.AddModel(this);
	}

	/// <summary>The component holding this model; it compares equal to null once its object is destroyed.</summary>
	public LAppModelProxy getParent() { return m_Parent; }
	public MotionQueueManager getMainMotionManager() { return m_MainMotionManager; }
	public AMotion getMotion(int index) { return new AMotion("motion_" + index, MOTION_SECONDS); }

	public AMotion SetMotionFade(AMotion motion, int msec)
	{
		motion.fadeInMsec = msec;
		motion.fadeOutMsec = msec;
		return motion;
	}

	/// <summary>Back to the default pose: no priority held, mouth closed.</summary>
	public void initParam() { m_Priority = 0; }

	/// <summary>Starts motion `no` of `group` unless a motion of higher priority is still playing.</summary>
	public void StartMotion(string group, int no, int priority, bool isRandom, bool voiceFlag)
	{
		if (!m_MainMotionManager.isFinished() && priority < m_Priority) return;
		m_Priority = priority;
		m_MainMotionManager.startMotion(new AMotion(group + "_" + no, MOTION_SECONDS), true);
		m_Voice = voiceFlag;
		Debug.Log("[Live2D] " + m_Parent.name + " motion " + group + "_" + no + (voiceFlag ? " with voice" : string.Empty));
	}

	public void StartRandomMotion(string group, int priority) { StartMotion(group, Random.Range(0, 3), priority, true, true); }

	public void SetLipValue(AudioSource source, float scale)
	{
		m_LipSource = source;
		m_LipScale = scale;
	}

	/// <summary>Mouth opening from the voice source's volume while lip sync is on.</summary>
	public float lipValue { get { return lipSyncFlag && m_LipSource != null && m_LipSource.isPlaying ? Mathf.Min(1f, m_LipSource.volume * m_LipScale) : 0f; } }

	public void StopVoice()
	{
		if (m_Voice) Debug.Log("[Live2D] " + m_Parent.name + " voice stopped");
		m_Voice = false;
	}
}

public class LAppModelProxy : MonoBehaviour
{
	LAppModel m_Model;

	public LAppModel GetModel()
	{
		if (m_Model == null) m_Model = new LAppModel(this);
		return m_Model;
	}
}

public class LAppLive2DManager
{
	public static readonly LAppLive2DManager Instance = new LAppLive2DManager();

	readonly List<LAppModel> m_Models = new List<LAppModel>();
	int m_Current;
	public bool touchMode2D { get; private set; }

	internal void AddModel(LAppModel model) { m_Models.Add(model); }

	/// <summary>Shows the next of the loaded models.</summary>
	public void ChangeModel()
	{
		if (m_Models.Count == 0) return;
		m_Current = (m_Current + 1) % m_Models.Count;
		Debug.Log("[Live2D] model " + m_Models[m_Current].getParent().name);
	}

	public void SetTouchMode2D(bool mode) { touchMode2D = mode; }

	public void clearModelList()
	{
		m_Models.Clear();
		m_Current = 0;
	}
}
