/*
 * A reward popup that can show an event banner and, for memory rewards, open a full-screen memory
 * detail on tap. createInstance places the prefab under a parent at zero position and unit scale.
 * setBanner and createFullScreenPanel destroy the previous banner or detail before creating a new
 * one.
 */
using UnityEngine;

public class PopUpEventGeneralReward : MonoBehaviour
{
    /// <summary>
    /// バナー情報を更新
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="json">PHP向け情報の格納分</param>
    public void setBanner(int id, System.Collections.IDictionary json)
    {
        // Any earlier banner is destroyed first, so repeated calls leave only one banner.
        if (this.banner)
        {
            Destroy(this.banner.gameObject);
        }

		this.banner = Banner.createInstance(windowTween.transform);
		this.banner.setData(id ,json, null, null);

        //Depth位置情報変更
        int nowDepth = bgGridSprite.depth + 1;
        // The depths sit just above the background. For example, with bgGridSprite.depth 4 the
        // banner and TextBG get 5 and BannerText gets 6.
        this.banner.GetComponent<ABSprite>().depth = nowDepth;
        this.banner.transform.FindChild("TextBG").transform.GetComponent<ABSprite>().depth = nowDepth;
        this.banner.transform.FindChild("BannerText").transform.GetComponent<UILabel>().depth = nowDepth + 1;
    }

    public static PopUpEventGeneralReward createInstance(Transform parentTransform)
    {
        //通常ウィンドウ
		PopUpEventGeneralReward window = Instantiate(Resources.Load<PopUpEventGeneralReward>("Prefab/Training/Dynamic/PopUpEventGeneralReward"));
        window.gameObject.transform.parent = parentTransform;
        window.gameObject.transform.localPosition = Vector3.zero;
        window.gameObject.transform.localScale = Vector3.one;

        return window;
    }

    public ABSprite bgGridSprite;

    public Banner banner;
    public UIButton nextBtn;

	public ABSprite rewardSprite;
	public UILabel rewardLabel;
	public UITexture rewardTexture;
	public ABSprite raritySprite;
	public ABSprite memoryBGSprite;
	
	public TweenScale windowTween;
	
	//思い出リストのDetail
	private MemoryListDetail rewardMemoryDetail;
	private MemoryData rewardMemoryData;
	public UIButton RewardMemoryButton;
	public GameObject rewardScaleObject;

	public void setMemoryTextureTap(MemoryData _rewardMemorydata)
	{
		rewardMemoryData = _rewardMemorydata;
		if(RewardMemoryButton != null){
			// The click handler reads rewardMemoryData when it fires, so it shows the data stored
			// just above.
			EventDelegate.Add(RewardMemoryButton.onClick, new EventDelegate.Callback(createFullScreenPanel));
		}


	}
	
	private void createFullScreenPanel()
	{
		// A detail left from an earlier tap is destroyed before a new one is created under the
		// NGUI root.
		if(rewardMemoryDetail != null){
			Destroy(rewardMemoryDetail.gameObject);
		}

		rewardMemoryDetail = MemoryListDetail.createInstance(
			AppMgr.getSceneBaseManager().objNGUIRoot.transform,
			MemoryDef.DETAIL_WINDOW_CREATE_POSITION,
			false);
		
		rewardMemoryDetail.gameObject.SetActive(true);
		rewardMemoryDetail.setDetailData(rewardMemoryData, true, true, true);
		rewardMemoryDetail.setWindowDepth(30);
		rewardMemoryDetail.openWindow();
	}
	
}
