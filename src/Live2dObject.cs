/*
 * Wraps a Live2D character model loaded from an asset bundle. Create builds a host GameObject,
 * attaches this component and starts Load on the AssetLoader. The download callback instantiates
 * the prefab, takes its LAppModel and registers it in the static m_ModelList, and loadState moves
 * from NONE to LOADING to VIEW, or back to NONE on failure. Motion methods do nothing until the
 * model exists, and Hide destroys the instance, unloads the bundle and resets the state to NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using live2d;
using live2d.framework;

public class Live2dObject : MonoBehaviour 
{

	public enum LoadState : int
	{
		NONE		= 0,
		LOADING,
		VIEW,
	}

	public const int FADE_MSEC = 500;

	protected ASSET		m_AssetData = new ASSET();

	private GameObject	m_Live2d = null;
	private LAppModel	m_Model = null;

	/// <summary>
	/// Shared by all instances: each loaded model is added here, and Hide removes it again.
	/// </summary>
	public static List<LAppModel> m_ModelList = new List<LAppModel>();

	private int	m_IdleAnimationIndex = 0;

	protected LoadState	loadState = LoadState.NONE;

	private bool eyeTraceFlag = true;

	// Use this for initialization
	void Start () 
	{
	}

	public static Live2dObject Create(Transform Parent,Vector3 Pos, int CharaId)
	{
		// The id is zero-padded to three digits, so 7 becomes the bundle name "007".
		return Create(Parent, Pos, CharaId.ToString ("000"), true);
	}

	
	public static Live2dObject Create(Transform parent,Vector3 pos, string abName, bool eyeTraceFlag = true )
	{
		GameObject prefabData = new GameObject();
		prefabData.name = "Live2D_" + abName;
		prefabData.transform.parent = parent;
		prefabData.transform.localPosition = pos;
		prefabData.transform.localScale = new Vector3(667.0f, 667.0f, 667.0f);

		Live2dObject live2dScript = prefabData.AddComponent<Live2dObject>();

		live2dScript.eyeTraceFlag = eyeTraceFlag;


		live2dScript.m_AssetData	= Utility.packageAssetData(AssetBundleDef.BundleNameType.LIVE_2D, abName);
		// The coroutine runs on AssetLoader.Instance rather than on this component.
		AssetLoader.Instance.StartCoroutine(live2dScript.Load());

		return live2dScript;
	}
	
	public LAppModel	GetModel()
	{
		return m_Model;
	}

	public void playAnimation(int index)
	{
		if (m_Model == null)
		{
			return;
		}
		MotionQueueManager motionManager = m_Model.getMainMotionManager ();
		if (motionManager != null)
		{
			m_Model.initParam();
			AMotion motion = m_Model.getMotion(index);
			// Parameters are reset before each motion, and FADE_MSEC is passed as the motion's
			// fade.
			motionManager.startMotion(m_Model.SetMotionFade(motion, FADE_MSEC), true);
		}
	}

	public void playAnimationIdle(int index)
	{
		if (m_Model == null)
		{
			return;
		}
		MotionQueueManager motionManager = m_Model.getMainMotionManager ();
		if (motionManager != null)
		{
			// Unlike playAnimation, a new motion starts only after the current one has finished,
			// so calling this every frame does not restart a running motion.
			if (motionManager.isFinished())
			{
				m_Model.initParam();
				AMotion motion = m_Model.getMotion(index);
				motionManager.startMotion(m_Model.SetMotionFade(motion, FADE_MSEC), true);
			}
		}
	}

	public IEnumerator Load()
	{
		// Loading is skipped when a model instance already exists, while a tips window is open, or
		// while the bundle is still downloading; loadState is left unchanged in these cases.
		if (m_Live2d != null)
		{
			yield break;
		}
		if(SceneMgr.tipsWindow != null)
		{
			yield break;
		}

		if( AssetBundleManager.isDownloading(m_AssetData.bundleName) )
		{
			yield break;
		}

		loadState	= LoadState.LOADING;

		yield return AssetLoader.Instance.DownloadCoroutine<Object>(m_AssetData.bundleName, m_AssetData.name, (Object temp) =>
		{
			if(temp !=null)
			{
				// すでに割り込みで作成済みだった場合は作成し直さない
				if( m_Live2d == null )
				{
					m_Live2d = (GameObject)Instantiate(temp);

					// The prefab's own y offset is kept, while x and z are zeroed under this
					// object.
					float temp_y	= m_Live2d.transform.localPosition.y;
					m_Live2d.transform.parent = this.transform;
					m_Live2d.transform.localPosition = new Vector3(0f, temp_y, 0f);
					m_Live2d.name	= this.name;
					
					m_Live2d.GetComponent<Renderer>().material.shader = Shader.Find("UI/Default");
			
					m_Model = m_Live2d.GetComponent<LAppModelProxy>().GetModel();
					m_ModelList.Add(m_Model);

					m_Model.eyeTraceFlag = eyeTraceFlag;
					

					loadState	= LoadState.VIEW;
				}
				// 作成済みだった場合は返してしまう
				else
				{
					AssetBundleManager.UnloadAssetBundle(m_AssetData.bundleName);
					loadState	= LoadState.NONE;
				}
			}
			else
			{
				// A null asset also unloads the bundle and returns the state to NONE, so a later
				// Load can try again.
				AssetBundleManager.UnloadAssetBundle(m_AssetData.bundleName);
				loadState	= LoadState.NONE;
			}
		});
	}

	public void Hide()
	{

		// Undoes Load in order: it destroys the instance, unloads its bundle, drops the model from
		// the shared list, then frees unreferenced assets. loadState becomes NONE even when
		// nothing was loaded.
		if (m_Live2d)
		{
			LAppModelProxy proxy = m_Live2d.GetComponent<LAppModelProxy>();

			GameObject.Destroy (m_Live2d);
			AssetBundleManager.UnloadAssetBundle(m_AssetData.bundleName);
			m_ModelList.Remove (m_Model);
			m_Live2d = null;
			m_Model  = null;
			Resources.UnloadUnusedAssets();
		}

		loadState	= LoadState.NONE;
	}

	public void RandamMotion()
	{
		if (m_Model != null)
		{
			m_Model.StartRandomMotion("tap_body", 2);
		}
	}

	public void StartMotion( int No, bool _voiceFlag = true)
	{

		if (m_Model != null)
		{
			m_Model.StartMotion("tap_body", No, 3, false, _voiceFlag);
		}
	}

	void OnDestroy()
	{
		// Clears the whole shared list, including models registered by other Live2dObject
		// instances.
		m_ModelList.Clear ();
	}
	
}
