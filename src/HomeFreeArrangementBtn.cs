/*
 * Places and styles a home-screen button from JSON data and sends the player to a scene when it is
 * tapped. createInstance parents a new instance, and setInfo sets its position, sprite, scale,
 * label, target scene, event ID and end time. Update turns the button off once AppMgr.nowDateTime
 * reaches the end time.
 */
using UnityEngine;
using System.Collections;
using System;

public class HomeFreeArrangementBtn : MonoBehaviour {

  public ABSprite iconSprite;
	public UILabel iconLabel;
  public UIButton iconButton;

  private DateTime endTime;
  private SurfDef.Scene     changeSceneID = SurfDef.Scene.SCENE_NULL;
  private int               changeEventID;

  public static HomeFreeArrangementBtn createInstance(Transform parent) {
		string path = "Prefab/Home/HomeFreeArrangementBtn";
		HomeFreeArrangementBtn obj = Instantiate( Resources.Load<HomeFreeArrangementBtn>( path ) );
		obj.transform.parent = parent;
		obj.transform.localScale = Vector3.one;

		return obj;
	}

	void Update () {
	
    // Once disabled the button is not checked again, and nothing shown here turns it back on.
    if(!iconButton.enabled)return;

    if(AppMgr.nowDateTime >= endTime){
      iconButton.enabled = false;
    }
	}

  public void setInfo(IDictionary jsonData) {
    
    transform.localPosition =
      new Vector3(Convert.ToSingle(jsonData["position_x"]),
                  Convert.ToSingle(jsonData["position_y"]),0);
    

    iconSprite.m_AtlasName =  Convert.ToString(jsonData["atlas_name"]);
    iconSprite.spriteName =   Convert.ToString(jsonData["sprite_name"]);
    iconSprite.MakePixelPerfect();


    transform.localScale = new Vector3(Convert.ToSingle(jsonData["scale_x"]),
                                       Convert.ToSingle(jsonData["scale_y"]),
                                       1);
    // The scale is applied after MakePixelPerfect, and it is also stored in m_PerfectAfterScale on
    // the sprite.
    iconSprite.m_PerfectAfterScale = transform.localScale;

    iconLabel.text           = Convert.ToString(jsonData["btn_name"]);
    iconLabel.fontSize       = Convert.ToInt32(jsonData["label_size"]);
    changeSceneID            = (SurfDef.Scene)Convert.ToInt32(jsonData["next_scene_id"]);
    changeEventID            = Convert.ToInt32(jsonData["event_open_id"]);
    // Convert.ToDateTime throws if end_date is not a parseable date.
    endTime                  = Convert.ToDateTime(jsonData["end_date"]);
  }

  public void pushBtn() {
		// Both IDs are cleared first, so only the one picked below carries changeEventID into the
		// next scene.
		BannerList.eventSceneChangeID = 0;
		AnnounceWindow.announceOpenSceneID = 0;

		switch (changeSceneID) {
		case SurfDef.Scene.SCENE_TRAINING:
		// Training and gacha scenes get the event ID through BannerList; every other scene gets it
		// through AnnounceWindow.
		case SurfDef.Scene.SCENE_GASHA: BannerList.eventSceneChangeID = changeEventID;  break;
		default: AnnounceWindow.announceOpenSceneID = changeEventID; break;
		}
    AppMgr.getSceneBaseManager().changeScene(changeSceneID);
  }

}
