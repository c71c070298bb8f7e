/*
 * Base component that holds bundle, atlas and asset names for a sprite loader; its Start only logs
 * an error when any name is null.
 */
using UnityEngine;

public class LoadAsset : MonoBehaviour {
	public string bundelName;
	public string atlasName;
	public string assetName;

	protected virtual void Start () {
		if(bundelName == null || atlasName == null || assetName == null){
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "LoadAsset null Data");
		}
	}
}
