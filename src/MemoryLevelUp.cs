/*
 * Shows a memory level-up popup. Create instantiates the prefab under a parent, copies the memory
 * texture with an L-size AdditionEffect, and fills the old and new level labels. It also moves the
 * status window under the popup, hides the given chart and stores a finish callback. While the
 * popup lives, Update keeps that chart hidden and activates the status window once to start its
 * charts. Start and Close switch the header and footer edit mode on and off, and Close restores
 * the chart and invokes the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemoryLevelUp : EventWindow
{

	public List<GameObject> m_VHRotateSprites;
	public UIButton m_Bg;
	public UITexture m_Texture;
	public GameObject m_TextureParent;
	public UILabel m_Level;
	public UILabel m_NewLevel;
	public UITexture prodBgTexture;

	private GameObject m_Chart = null;

	private MemoryStatus m_StatusWindow;

	private EventDelegate.Callback	m_onFinish = null;


	public static MemoryLevelUp Create (Transform Parent ,int Level,MemoryData memoryData, bool bHorizontal, UITexture Texture,MemoryStatus StatusWindow, GameObject Chart, EventDelegate.Callback onFinish = null)
	{
		GameObject obj = Instantiate(Resources.Load("Prefab/MemoryMix/Dynamic/MemoryLevelUp")) as GameObject;
		
		MemoryDef.MemoryDirection dir = MemoryDef.MemoryDirection.VERTICAL;
		if( bHorizontal )
		{
			dir = MemoryDef.MemoryDirection.HORIZONTAL;
		}
		
		obj.transform.parent        	= Parent;
		obj.transform.localScale		= Vector3.one;
		obj.transform.localPosition     = Vector3.zero;
		obj.transform.localRotation		= Quaternion.identity;

		MemoryLevelUp script = obj.GetComponent<MemoryLevelUp>();
	
		script.m_Texture.mainTexture = Texture.mainTexture;
		script.m_Texture.MakePixelPerfect ();
		// The texture frame is scaled by direction; MEMORY_DIRECTION_SIZE is indexed by the enum
		// value of VERTICAL or HORIZONTAL.
		script.m_TextureParent.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE [ (int)dir ];

		AdditionEffect effect = AdditionEffect.createInstance (script.m_Texture.transform, null);
		effect.setData (memoryData, AdditionEffect.MemorySizeType.L, true);
		effect.changeTexSize (script.m_Texture);

		script.m_Level.text = Level.ToString ();
		script.m_NewLevel.text = memoryData.memoryStatus.lv.ToString ();

		StatusWindow.transform.parent = obj.transform;
		StatusWindow.transform.localScale = Vector3.one;
		StatusWindow.setTweenPos (new Vector3 (1155, -500, 0));
		StatusWindow.GetComponent<TweenPosition> ().delay = 0.8f;
		StatusWindow.GetComponent<TweenPosition> ().tweenFactor = 0;
		StatusWindow.GetComponent<TweenPosition> ().PlayForward ();
		// The tween is primed and the window hidden here; Update activates it on the next frame
		// and starts both chart progresses.
		StatusWindow.gameObject.SetActive (false);
		script.m_Chart = Chart;
		script.m_onFinish = onFinish;
		script.m_StatusWindow = StatusWindow;
		script.m_StatusWindow.gameObject.GetComponent<ABSprite>().enabled = true;

		if( AppMgr.nowScene == SurfDef.Scene.SCENE_HOME)
		{
			PresentBox.changeChartPanelView( true );
		} 

		if( bHorizontal )
		{
			foreach( GameObject obj2 in script.m_VHRotateSprites )
			{
				// rotation.z is the quaternion's z component, not degrees, so an unrotated sprite
				// turns by exactly 90 degrees.
				float rot = obj2.transform.rotation.z;
				rot += 90f;
				obj2.transform.Rotate (0, 0, rot);				
			}
		}

		if( Chart != null )
		{
			Chart.SetActive( false );
		}



		return script;
	}


	public void setBGTexture( Texture2D bgTexture )
	{
		prodBgTexture.mainTexture = bgTexture;
	}

	public void Close()
	{
		SceneMgr sm = AppMgr.getSceneBaseManager();
		sm.ixheaderEdit(false);
		sm.ixfooterEdit(false);

		if( m_Chart != null )
		{
			m_Chart.SetActive( true );
		}
		// Cleared before the callback so Update stops hiding the chart.
		m_Chart = null;

		if (m_onFinish != null) {
			m_onFinish ();
		}

		if (AppMgr.nowScene == SurfDef.Scene.SCENE_HOME) {
			PresentBox.changeChartPanelView (false);
		}
	}

	// Use this for initialization
	void Start () 
	{
		SceneMgr sm = AppMgr.getSceneBaseManager();
		sm.ixheaderEdit(true);
		sm.ixfooterEdit(true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( m_Chart != null )
		{
			m_Chart.SetActive(false);
		}

		if(!m_StatusWindow.gameObject.activeInHierarchy){
			m_StatusWindow.gameObject.SetActive(true);
			m_StatusWindow.getChart().progressStart();
			m_StatusWindow.getChartSecond().progressStart();
		}
	}
}
