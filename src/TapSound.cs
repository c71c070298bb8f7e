/*
 * Plays the configured sound effect on click through the SoundManager taken from the current scene
 * manager.
 */
using UnityEngine;

public class TapSound : MonoBehaviour {
	
	protected static SoundManager m_SoundMgr = null;
	public SurfDef.SE SEType;

	protected static SoundManager soundMgr { get {
			// The cache is static and shared by all instances; if no scene manager is found, it is
			// logged and the lookup is tried again on the next access, and Unity's null check also
			// triggers a new lookup once the cached manager is destroyed.
			if (m_SoundMgr == null) {
				// シーンからSoundManagerを取ってくる
				SceneMgr sceneMgr = AppMgr.getSceneBaseManager();
				if (sceneMgr) {
					m_SoundMgr = sceneMgr.objSound;
				} else {
					AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "TapSound:SceneMgr Not Found");
				}
			}
			return m_SoundMgr;
		} }
	
	
	public string comment;
	
	
	void OnClick()
	{
		playSE();
	}

	public  void playSE(float fDelay = 0.0f, bool bOneShot = true, GameObject playObj = null)
	{
		// SE
		if (soundMgr) {
			// When no SoundManager can be found, the call quietly does nothing.
			soundMgr.DelayPlaySE (SEType, fDelay, bOneShot, playObj);
		}
	}

}
