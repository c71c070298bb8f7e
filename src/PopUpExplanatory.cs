/*
 * Explanation pop-up built on EventWindow. It shows a title with text, text plus an icon, or a
 * memory image with a rarity icon. Start caches the controls once, and each setter that needs them
 * calls Start itself, so a window filled straight after createPopUpExplanatory works before Unity
 * runs Start. Opening and closing go through the inherited scaleWindowTween, with activeOff or
 * destruction queued on its finish.
 */
using UnityEngine;

public class PopUpExplanatory : EventWindow {
	
	public enum ViewType {
		TEXT_ONLY,
		TEXT_ICON,
	}

	#region enum
	/// <summary>
	/// Entries follow ViewType order and match the child names under Window/Contents that the
	/// setters look up.
	/// </summary>
	public string[] CONTENTS_LABEL = new string[]{
		"TextOnly",
		"TextAndIcon"
	};
	#endregion

	public UIButton iconButton;
	
	private UIPanel panel;
	private UILabel titleLabel;
	private UIButton closeBtn;	
	private UITexture memoryTexture;
	private MemoryRarityIconS rewardMemoryRarityIcon;	//報酬としてメモリアを表示する時のレアリティアイコンのインスタンス
    public ABSprite SpecialIcon;

	/// <summary>
	/// 汎用台詞表示パネルを生成する
	/// </summary>
	/// <returns>The pop up explanatory.</returns>
	/// <param name="parent">親オブジェクト</param>
	public static PopUpExplanatory createPopUpExplanatory( Transform parent )
	{
		var popUpExplanatory = Instantiate(Resources.Load<PopUpExplanatory>("Prefab/Common/PopUpExplantoryWindow")) as PopUpExplanatory;
		popUpExplanatory.transform.parent = parent.transform;
		popUpExplanatory.transform.localPosition = Vector3.zero;
		popUpExplanatory.transform.localScale = Vector3.one;
		return popUpExplanatory;
	}
	
	/// <summary>
	/// Same as the first overload, then sets the root UIPanel depth when the prefab has a UIPanel.
	/// </summary>
	public static PopUpExplanatory createPopUpExplanatory( Transform parent, int Depth )
	{
		var popUpExplanatory = Instantiate(Resources.Load<PopUpExplanatory>("Prefab/Common/PopUpExplantoryWindow")) as PopUpExplanatory;
		popUpExplanatory.transform.parent = parent.transform;
		popUpExplanatory.transform.localPosition = Vector3.zero;
		popUpExplanatory.transform.localScale = Vector3.one;
		
		var panel = popUpExplanatory.GetComponent<UIPanel>();
		if( panel) {
			panel.depth = Depth;
		}
		return popUpExplanatory;
	}

	void Start()
	{
		//すでにAwakeします
		if( titleLabel != null ) return ;

		Awake();

		panel		= gameObject.GetComponent<UIPanel>();
		titleLabel	= gameObject.transform.FindChild ("Window/TitleLabel").GetComponent<UILabel> ();
		closeBtn	= gameObject.transform.FindChild ("Window/PopUpExplantoryCloseBtn").GetComponent<UIButton> ();
	}
	#region 外部データ要求のデータ更新
	/// <summary>
	/// 外部からの初期化　テキストのみ
	/// </summary>
	/// <returns>The data text only.</returns>
	/// <param name="title">ウィンドウのタイトル</param>
	/// <param name="explantory">台詞</param>
	public void setDataTextOnly( string title, string explantory ) {
		if( titleLabel == null ) Start();
		
		titleLabel.text				= title;
		gameObject.transform.FindChild ("Window/Contents/TextOnly").gameObject.SetActive ( true );
		gameObject.transform.FindChild ("Window/Contents/TextOnly/ExplanatoryLabel").GetComponent<UILabel>().text = explantory;
	}

	/// <summary>
	/// 外部からの初期化　アイコン付き
	/// </summary>
	/// <returns>The data icon.</returns>
	/// <param name="title">ウィンドウのタイトル</param>
	/// <param name="explantory">台詞</param>
	/// <param name="iconName">アイコン名</param>
	public void setDataIcon( string title, string explantory, string iconName )
	{
		if( titleLabel == null ) Start();	
		
		titleLabel.text				= title;
		gameObject.transform.FindChild ("Window/Contents/TextAndIcon").gameObject.SetActive ( true );
		gameObject.transform.FindChild ("Window/Contents/TextAndIcon/Sprite").GetComponent<UISprite>().spriteName = iconName;
		gameObject.transform.FindChild ("Window/Contents/TextAndIcon/ExplanatoryLabel").GetComponent<UILabel>().text = explantory;
	}

	/// <summary>
	/// 文字列のみを表示する際にパラメータをセットする
	/// </summary>
	/// <returns>The text only.</returns>
	/// <param name="text">テキスト文字列</param>
	/// <param name="pos">Position.</param>
	public void setTextOnly(string text, Vector3 pos)
	{
		//モードが変わる場合は再設定が必須
		gameObject.transform.FindChild ("Window/Contents").gameObject.SetActive ( true );
		// Unlike the other setters, this neither calls Start nor sets the title, and pos is the
		// label's local position inside TextOnly.
		var objects = gameObject.transform.FindChild ("Window/Contents/TextOnly").gameObject;
		objects.SetActive(true);
		var explanatoryLabel	= objects.transform.FindChild ("ExplanatoryLabel").GetComponent<UILabel> ();
		explanatoryLabel.gameObject.SetActive(true);
		explanatoryLabel.gameObject.transform.localPosition = pos;
		explanatoryLabel.text = text;
	}

	public void setMemoryIcon( string title, string explantory, int memoryID, int rarity, MemoryDef.MemoryDirection direction, bool isSpecialTextView = false ) {
		//タイトル文字列　説明文　MemoryID レアリティ

		if( titleLabel == null ) Start();	
		
		titleLabel.text				= title;
		// Memory mode hides the Contents groups and shows the Memory group instead; setTextOnly
		// turns Contents back on.
		gameObject.transform.FindChild ("Window/Contents").gameObject.SetActive ( false );
		gameObject.transform.FindChild ("Window/Memory/ExplanatoryLabel").GetComponent<UILabel>().text = explantory;
		var objects = gameObject.transform.FindChild ("Window/Memory").gameObject;
		objects.SetActive ( true );

		//レアリティアイコンをセット
		if(rewardMemoryRarityIcon == null)
			rewardMemoryRarityIcon = MemoryRarityIconS.createInstance( objects.transform, new Vector3(46f, -50f));
		rewardMemoryRarityIcon.setRarity( rarity, true );
		rewardMemoryRarityIcon.setDepth( 8 );
		
		memoryTexture = objects.transform.FindChild ( "MemoryScale/MemoryTexture" ).gameObject.transform.GetComponent<UITexture>();
		// The image is loaded only while the texture is empty, so later calls keep the image
		// already set; the loading coroutine runs on this component.
		if( memoryTexture.mainTexture == null ) {
			// This MemoryData carries only the ID and rarity into packageMemoryIconAssetData.
			MemoryData memoryData = new MemoryData();
			memoryData.masterMemoryID = memoryID;
			memoryData.rarity = rarity;

			ASSET memoryIconAssetData = Utility.packageMemoryIconAssetData( AssetBundleDef.BundleNameType.MEMORY_S, memoryData );			
			StartCoroutine( Utility.texture2DSetUITexture( memoryTexture, memoryIconAssetData, true, true ) );
		}

        // Hidden first so that an icon shown by an earlier call does not stay visible when the
        // flag is false.
        SpecialIcon.gameObject.SetActive(false);
        if (isSpecialTextView)
        {
            SpecialIcon.MakePixelPerfect();
            SpecialIcon.gameObject.SetActive(true);
        }
	}
	#endregion
	public void setRewardIconBtnEvent( EventDelegate.Callback _eventFunction ) {
		if( iconButton != null ) {
			// Existing handlers are cleared so only the latest callback runs; nothing happens when
			// iconButton is null.
			iconButton.onClick.Clear();
			EventDelegate.Add( iconButton.onClick, _eventFunction);
		}
	}

	public void setPanelDepth( int depth ) {
		// Fetched lazily because this can be called before Start has cached panel.
		if( panel == null ) {
			panel = gameObject.GetComponent<UIPanel>();
		}
		panel.depth = depth;
	}

	public void setCloseBtn( MonoBehaviour callBackObj, string callBackMethod ) {
		if( closeBtn == null ) Start();
		
		// Handlers are appended, so each call adds one more; this overload resolves callBackMethod
		// by name on callBackObj.
		EventDelegate.Add ( closeBtn.onClick, new EventDelegate( callBackObj, callBackMethod ) );
	}
	
	public void setCloseBtn( EventDelegate.Callback callback ) {
		if( closeBtn == null ) Start();
		EventDelegate.Add ( closeBtn.onClick, new EventDelegate(callback) );
	}

	public override void openWindow()
	{
		if( scaleWindowTween == null ) Start();
		
		// Drops the activeOff callback that an earlier closeWindow queued; otherwise the forward
		// tween's finish would deactivate the window just opened.
		EventDelegate.Remove(scaleWindowTween.onFinished, new EventDelegate.Callback(activeOff));
		base.openWindow();
	}
	
	public override void closeWindow(){
		// activeOff runs once the reverse tween finishes, so the window shrinks before it is
		// deactivated.
		EventDelegate.Add(scaleWindowTween.onFinished, new EventDelegate.Callback(activeOff));
		scaleWindowTween.PlayReverse();
	}
	
	public void setCloseDestoryWindow()
	{
		if(closeBtn == null){
			closeBtn		= transform.FindChild ( "Window/PopUpExplantoryCloseBtn" ).GetComponent<UIButton>();
		}
		EventDelegate.Add(closeBtn.onClick, new EventDelegate(closeDestoryWindow));
	}
	
	private void closeDestoryWindow()
	{
		// All finish handlers, including any queued activeOff, are cleared so that only
		// destruction runs after the reverse tween.
		scaleWindowTween.onFinished.Clear ();
		EventDelegate.Add(scaleWindowTween.onFinished, () => {
			Destroy(this.gameObject);
		});
		scaleWindowTween.PlayReverse();
	}

	public override void activeOff(){
		base.activeOff();

        // The header's colliders are updated only when the current scene manager has a header.
        if (AppMgr.getSceneBaseManager().header != null)
        {
            AppMgr.getSceneBaseManager().header.collideEnableAll(false, true);
        }
	}
}
