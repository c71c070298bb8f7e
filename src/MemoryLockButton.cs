/*
 * Toggles the server-side lock of one user memory. setData shows the button only when the id is in
 * AppMgr.memoryDataList. A tap posts the inverted lock state, shows a loading circle and pauses
 * the detail charts. webCallBackLock then resumes the charts and applies the flag from the
 * response to the cached data and the sprite.
 */
using UnityEngine;

public class MemoryLockButton : MonoBehaviour {

	private const string LOCK_SPRITE_NAME = "lock_btn";
	private const string UNLOCK_SPRITE_NAME = "unlock_btn";
	public UISprite sprite;
	public UIButton button;
	public MemoryListDetail detail; 
	public long userMemoryId;

	public void setData(long userMemoryId){
		this.userMemoryId = userMemoryId;

		if(AppMgr.memoryDataList.ContainsKey((int)userMemoryId)){
			MemoryData data = AppMgr.memoryDataList[(int)userMemoryId];
			setLockFlag(data.isLock);
			this.gameObject.SetActive(true);
		} else {
			this.gameObject.SetActive(false);
		}
	}

	private void setLockFlag(bool flag){
		if(AppMgr.memoryDataList.ContainsKey((int)userMemoryId)){
			AppMgr.memoryDataList[(int)userMemoryId].isLock = flag;
			// Locked memories show lock_btn, and unlocked ones show unlock_btn.
			button.normalSprite = flag ? LOCK_SPRITE_NAME : UNLOCK_SPRITE_NAME;
		}
	}


	public void tapLockButton(){
		SceneMgr sm = AppMgr.getSceneBaseManager();
		// Indexes without a check; setData hides the button when the id is absent.
		MemoryData memoryObj = AppMgr.memoryDataList[(int)userMemoryId];

		WWWForm postParameter = new WWWForm();
		postParameter.AddField("user_memory_id", userMemoryId.ToString());
		// Sends the opposite of the cached state: a locked memory sends 0, and an unlocked one
		// sends 1.
		postParameter.AddField("lock", memoryObj.isLock ? 0 : 1);

		sm.webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "memory/list/lock", webCallBackLock, postParameter );
		sm.openCircleLoading (0.502F);
		if(detail!=null && detail.getMemoryStatus() != null && detail.getMemoryStatus().getChart() != null){
			detail.getMemoryStatus().getChart().progressStop();
		}

		if(detail!=null && detail.getMemoryStatus() != null && detail.getMemoryStatus().getChartSecond() != null){
			detail.getMemoryStatus().getChartSecond().progressStop();
		}

	}
	
	public void webCallBackLock(string text){
		SceneMgr sm = AppMgr.getSceneBaseManager();
		sm.hideCircleLoading();
		if(detail!=null && detail.getMemoryStatus() != null && detail.getMemoryStatus().getChart() != null){
			detail.getMemoryStatus().getChart().progressStart();
		}
		if(detail!=null && detail.getMemoryStatus() != null && detail.getMemoryStatus().getChartSecond() != null){
			detail.getMemoryStatus().getChartSecond().progressStart();
		}

		var dic = MiniJSON.Json.Deserialize( text ) as System.Collections.Generic.Dictionary<string, object>;
		
		// Any nonzero flag means locked: {"flag":1} shows lock_btn, and {"flag":0} shows
		// unlock_btn.
		setLockFlag(!(System.Convert.ToInt32(dic["flag"]) == 0));
	}


}
