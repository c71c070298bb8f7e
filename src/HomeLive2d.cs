/*
 * Loads a character's Live2D model only while its world x position lies strictly between -2 and 2,
 * and hides it once it leaves that range. Once per second it also hides the model if the model or
 * its parent is gone.
 */
using UnityEngine;

public class HomeLive2d : Live2dObject {

	public CharaData charaData;

	private static float SHOW_RANGE_MAX = 2f;
	private static float SHOW_RANGE_MIN = -2f;
  private static float RELOAD_TIME    = 1f;

	private float reloadTimer;

	void Start () {
		m_AssetData = Utility.packageAssetData( AssetBundleDef.BundleNameType.LIVE_2D, charaData.GetLive2DAssetName() );
	}

	void Update () {

		reloadTimer -= Time.deltaTime;

		if(reloadTimer <= 0){
			reloadTimer = RELOAD_TIME;
			if(GetModel() == null || GetModel().getParent() == null){
				Hide();
			}
		}
		
    if ( transform.position.x > SHOW_RANGE_MIN && transform.position.x < SHOW_RANGE_MAX ) {

			if( loadState == LoadState.NONE ){
			  StartCoroutine( Load() );
				// The check timer restarts when loading begins, so the missing-model check does
				// not run in the same second the load starts.
				reloadTimer = RELOAD_TIME;
			}

    } else {
      if ( loadState == LoadState.VIEW ) Hide();
    }
	}
}
