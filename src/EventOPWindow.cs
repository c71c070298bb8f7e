/*
 * Shows an event popup that steps through a list of textures and then either closes or moves to
 * another scene. setData must run before openWindow: it builds the texture ID list, putting the
 * tutorial IDs first for new users and then the comma-separated IDs from the JSON, and it stores
 * the scene to open afterwards. openWindow plays the panel scale tween, and when that tween
 * finishes it shows the texture at m_TextureViewCount. Each tap on m_TextureBtn advances that
 * count. It then either plays the texture tween in reverse and shows the next texture, or, after
 * the last texture, closes the window or changes scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EventOPWindow : MonoBehaviour {

  public TweenScale              m_TweenScalePanel;
  public TweenScale              m_TweenScaleTexture;
  public ABTexture               m_EventTexture;
	public UIButton								 m_TextureBtn;

	private int										 m_TextureViewCount;
  private List<int>              m_TextureIDList = new List<int>();
  private SurfDef.Scene          nextScene       = SurfDef.Scene.SCENE_NULL;

  public static EventOPWindow createInstance(Transform _parent) {

    EventOPWindow eventOPWindow =
                  Instantiate(Resources.Load<EventOPWindow>
                             ("Prefab/Home/Dynamic/EventOPWindow"));

    eventOPWindow.transform.parent        = _parent;
    eventOPWindow.transform.localScale    = Vector3.one;
    eventOPWindow.transform.localPosition = Vector3.zero;

    return eventOPWindow;
  }

  public void setData(IDictionary _jsonData, bool _isNewUser) {

		// With null data the string is empty, and Split then gives a single empty entry, which the
		// IsNullOrEmpty checks below skip. For example, "3,5" gives entries 3 and 5.
		string idTextures = _jsonData != null ? Convert.ToString(_jsonData["texture_id_list"]) : string.Empty;
		string[] idTextures_new = idTextures.Split(',');

		m_TextureIDList.Clear();

		if ( _isNewUser ) {
			
			string[] tutorialTexture = ServerDefine.Instance.getString("tutorial_def/tutorial_op_texture").Split(','); 
			foreach(string texture in tutorialTexture){
				
				if(!string.IsNullOrEmpty(texture)){
					// int.Parse throws on any entry that is not an integer, so a bad ID stops
					// setData partway through.
					m_TextureIDList.Add(int.Parse(texture));
				}
			}
		}

		foreach(string texture in idTextures_new){

			if(!string.IsNullOrEmpty(texture)){
				m_TextureIDList.Add(int.Parse(texture));
			}
		}

		if( _jsonData != null ){
      // This scene is used only after the last texture is tapped. A value of zero or less closes
      // the window instead of changing scene.
      nextScene = (SurfDef.Scene)Convert.ToInt32(_jsonData["open_scene_id"]);

      BannerList.eventSceneChangeID = 
           Convert.ToInt32(_jsonData["open_event_id"]);
    }else{
      // Without JSON data, tapping past the last texture goes to the title scene.
      nextScene = SurfDef.Scene.SCENE_TITLE;   
    }
  }

  public void openWindow() {

    m_TweenScalePanel.onFinished.Clear();

    // The handler clears itself after the first run, so later plays of the panel tween do not open
    // the texture again.
    EventDelegate.Add(m_TweenScalePanel.onFinished, () => {

      openEventTexture();

      m_TweenScalePanel.onFinished.Clear();
    });

    m_TextureBtn.onClick.Clear();

		EventDelegate.Add(m_TextureBtn.onClick, ()=>{
			tapEventTexture();
		});

    m_TweenScalePanel.ResetToBeginning();
    m_TweenScalePanel.gameObject.SetActive(true);
    
		m_TweenScalePanel.PlayForward();
  }

  public void closeWindow() {
    
    // Clearing the scene and event ID keeps a closed window from carrying a pending scene change.
    nextScene = SurfDef.Scene.SCENE_NULL;

    BannerList.eventSceneChangeID = 0;

    m_TweenScalePanel.onFinished.Clear();

    // The object is deactivated only after the reverse tween finishes, so the closing animation
    // stays visible.
    EventDelegate.Add(m_TweenScalePanel.onFinished, () => {

      gameObject.SetActive(false);
    });
    
    m_TweenScalePanel.PlayReverse();

		HomeMgr homeManager = (HomeMgr)AppMgr.getSceneBaseManager ();
		homeManager.CreatePickUpBanner ();
  }

  private void openEventTexture() {

		// This guard covers an empty list and a count that has already passed the end.
		if ( m_TextureViewCount >= m_TextureIDList.Count ) {
			return;
		}

    m_EventTexture.bundleType  = AssetBundleDef.BundleNameType.EVENT_OP;
		// Format "d2" pads to at least two digits, so ID 7 becomes "07" and ID 12 stays "12".
		m_EventTexture.textureName = m_TextureIDList[m_TextureViewCount].ToString("d2");
    
    m_TweenScaleTexture.onFinished.Clear();
    m_TweenScaleTexture.gameObject.SetActive(true);
    
    m_TweenScaleTexture.PlayForward();
  }

  private void tapEventTexture() {

		m_TextureViewCount++;

    if ( m_TextureViewCount >= m_TextureIDList.Count ) {
      
      if ( nextScene <= 0 ) closeWindow();
      else AppMgr.getSceneBaseManager().changeScene( nextScene );
      
    }else{
      
      // openEventTexture also clears onFinished, so this one-shot handler runs once per tap. It
      // shows the next texture only after the reverse tween ends.
      EventDelegate.Add(m_TweenScaleTexture.onFinished, () => {

        m_TweenScaleTexture.onFinished.Clear();

        openEventTexture();
      });
      
      m_TweenScaleTexture.PlayReverse();
    }
  }

}
