/*
 * Shows a detail window for one memory entry. createInstance loads the prefab, parents it, and
 * sets up either a full-screen image panel or an inline texture, while Awake builds the status
 * widget. setDetailData fills the window for a given memory: the image, addition effects, tweens,
 * buttons and a scrolling special-effect label. displayAddition is state shared across calls: the
 * first setDetailData latches it, changeEImage toggles it and re-runs setDetailData, and
 * closeWindow resets it to -1. openWindow plays the slide-in tween, and closeWindow hides the
 * window and releases its textures and asset bundle.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * メモリ一覧用　スクリーンで使用するクラス
 */

public class MemoryListDetail : MonoBehaviour 
{
	/***** コンポーネント用 *****/
	public UIPanel			panel;					// 表示制限
	/// <summary>
	/// Inline image, used only when the window is not full screen; createInstance hides it
	/// otherwise.
	/// </summary>
	public UITexture		memoryTexture;			// 画像
	public TweenPosition	screenTweenPosition;	// タップした際にウィンドウを開く
	public GameObject		grayBgObject;			// グレーの後ろが透けて見える部分
	public UITexture		chartTexture;			// チャートアニメーション
	public MemoryLockButton	lockButton;				// ロックボタン
	public GameObject		scaleObject;			// スケール
	public UIButton			closeButton;			// クローズボタン
	/*** メモリ詳細用コンポーネント ***/
	public MemoryStatus			memoryStatus;			// ステータス
	/// <summary>
	/// Set only by createInstance in full-screen mode and null otherwise, which is why
	/// setDetailData, changeEImage and closeWindow check it before use.
	/// </summary>
	public FullScreenPanel		memoryFullTexture;		// 全画面表示用
	/// <summary>
	/// Set once by createInstance; picks which branch of setDetailData builds the image.
	/// </summary>
	private bool				isMemoryFullScreen;
	// 切り替え 
	private bool						isWindowCloseDestroy;	// ウィンドウ終了時Desotoryするかどうか
	/// <summary>
	/// Created the first time an inline image is shown, then reused by later setDetailData calls
	/// instead of being recreated.
	/// </summary>
	private AdditionEffect				noFullMemoryAdditionEffect;
	// ストーリー再生
	public UIButton				storyPlayBtn;		
	// スペシャルEffect
	public UIButton				eChangeBtn;
	public	UIScrollView		marqueeScrollView;
	public	GameObject			marqueeObj;
	public	UIPanel				marqueePanel;
	public	UILabel				specialEffectLabel;
	public	TweenPosition		specialEffectTween;

	/***** データ *****/
	private	MemoryData		memoryData = new MemoryData();	// メモリデータ(表示基本データはコピー)
	/// <summary>
	/// Replaced on every setDetailData; closeWindow unloads the bundle named here, so it must
	/// describe the last image loaded.
	/// </summary>
	private	ASSET			assetData = new ASSET();		// 立ち絵アセットデータ(サイズチェックで更新するため)
	/// <summary>
	/// A value of -1 means unset. The first setDetailData copies the memory's addition into it,
	/// changeEImage toggles it, and closeWindow puts it back to -1.
	/// </summary>
	private	int				displayAddition = -1;			// 表示用付加数保存変数
	private bool			isRewardMemory;					// 報酬メモリ（紹介/本踊り）かどうか

	/**
	 * 生成
	 * _parent : 親transform
	 * _localPosition : ローカル位置
	 * _isMemoryFullScreen : 全画面表示か　戻るボタンでクローズするか
	 */
	public static MemoryListDetail createInstance(Transform _parent, Vector3 _localPosition, bool _isMemoryFullScreen = true)
	{
		MemoryListDetail prefab = Object.Instantiate(Resources.Load<MemoryListDetail>("Prefab/MemoryList/Dynamic/MemoryDetail")) as MemoryListDetail;
		prefab.gameObject.transform.parent = _parent;
		prefab.gameObject.transform.localPosition = _localPosition;
		prefab.gameObject.transform.localScale = Vector3.one;
		// Window panel depth is fixed at 9 and the marquee panel sits one above it so the
		// scrolling label draws over the window.
		prefab.panel.depth = 9;
		prefab.isMemoryFullScreen = _isMemoryFullScreen;
		prefab.marqueePanel.depth = prefab.panel.depth + 1;
		
		if (_isMemoryFullScreen)
		{
			// The full-screen panel is parented under the tweened transform so it slides with the
			// window, and the status object is registered in the panel's changeViewObjectList.
			prefab.memoryFullTexture = FullScreenPanel.createInstance(prefab.screenTweenPosition.transform, Vector3.zero, false, "Prefab/Common/");
			prefab.memoryFullTexture.changeViewObjectList.Add(prefab.memoryStatus.gameObject);
		}
		else
		{
			// Stays hidden until setDetailData activates it for the inline mode.
			prefab.memoryTexture.gameObject.SetActive(false);
		}
		
		return prefab;
	}

	// Use this for initialization
	private void Awake()
	{
		// The status widget is also placed under the tweened transform; its background is hidden
		// and the chart texture starts disabled.
		memoryStatus = MemoryStatus.createMemoryStatus(screenTweenPosition.gameObject.transform);
		memoryStatus.setTweenPos(MemoryListDef.STATUS_POSITION);
		memoryStatus.hideBG();
		chartTexture.enabled = false;
	}

	/**
	 * ウィンドウを開くときの情報設定
	 */
	public void setDetailData(MemoryData _detailData, bool isRewardMemory = false, bool isCloseDestroy = false, bool isChartStart = true)
	{
		// レジェンドEffectがある状態で取得すると落ちる時があるため先に削除
		if (memoryFullTexture != null && memoryFullTexture.fullScreenTexture != null)
		{
			memoryFullTexture.fullScreenTexture.mainTexture = null;
			RaidMemoryEffect[] raidMemoryEffect = memoryFullTexture.fullScreenTexture.GetComponentsInChildren<RaidMemoryEffect>();
			if (raidMemoryEffect != null)
			{
				foreach (RaidMemoryEffect effect in raidMemoryEffect)
				{
					Destroy(effect.gameObject);
				}
			}
		}

		// Activation comes first so the window is visible before its contents are filled, even on
		// reuse after activeOff.
		gameObject.SetActive(true);
		// memoryData keeps the caller's object while _detailData becomes a copy, so the addition
		// override below changes only what is displayed; the rarity checks further down read
		// memoryData's real addition.
		memoryData = _detailData;
		_detailData = new MemoryData(memoryData);
		memoryStatus.setData(_detailData, isChartStart);
		// Only the first call after creation or closeWindow latches the real addition; later calls
		// from changeEImage keep the toggled value.
		if (displayAddition < 0)
		{
			displayAddition = _detailData.addition;
		}
		_detailData.addition = displayAddition;
		this.isRewardMemory = isRewardMemory;
		// Reward memories hide level and experience, show an addition of 0 and use the reward
		// level display.
		if (isRewardMemory)
		{
			memoryStatus.changeViewLvExp(false);
			memoryStatus.setAddLabel(0);
			memoryStatus.setRewardLv();
		}
		
		isWindowCloseDestroy = isCloseDestroy;
		
		// The large asset is resolved from the copy, which carries the displayed addition.
		assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, _detailData);
		
		if (isMemoryFullScreen)
		{
			// Old addition effects are destroyed before new ones are made, so repeated calls from
			// changeEImage don't stack effects on the texture.
			if (memoryFullTexture.additionEffect != null)
			{
				Destroy(memoryFullTexture.additionEffect.gameObject);
			}
			if (memoryFullTexture.addtionEffectRarity6 != null)
			{
				Destroy(memoryFullTexture.addtionEffectRarity6.gameObject);
			}
			
			// なかに子供として置く
			memoryFullTexture.additionEffect = AdditionEffect.createInstance(memoryFullTexture.fullScreenTexture.transform, null);
			memoryFullTexture.additionEffect.setData(_detailData, AdditionEffect.MemorySizeType.L, true);
			memoryFullTexture.additionEffect.changeTexSize(memoryFullTexture.fullScreenTexture);
			
			// 向きに応じて、トゥイーンの値を変更
			switch (_detailData.direction)
			{
			// Horizontal images tween from MEMORY_POSITION at the horizontal scale to the origin
			// with TWEEN_ROTATION; the vertical case uses no rotation.
			case MemoryDef.MemoryDirection.HORIZONTAL:
				// トゥイーン情報をセット
				memoryFullTexture.setTweenFromInfo(MemoryFullScreenDef.MEMORY_POSITION, Vector3.zero, MemoryFullScreenDef.MEMORY_SCALE_HORIZON, 0.0f);
				memoryFullTexture.setTweenToInfo(Vector3.zero, MemoryFullScreenDef.TWEEN_ROTATION,
				                                 MemoryFullScreenDef.TWEEN_SCALE_HORIZON, 1.0f);
				// The rarity-6 effect tweens are set only when the memory is at maximum rarity and
				// its real addition reaches RARITY6_NEED_ADDITION, the same rule that shows
				// eChangeBtn.
				if (memoryData.rarity >= SurfDef.RARITY_MAX && memoryData.addition >= MemoryDef.RARITY6_NEED_ADDITION)
				{
					memoryFullTexture.setTweenRarity6FromInfo(MemoryFullScreenDef.RARITY6_EFFECT_TWEEN_FROM_HORIZON);
					memoryFullTexture.setTweenRarity6ToInfo(MemoryFullScreenDef.RARITY6_EFFECT_TWEEN_TO_HORIZON);
				}
				// Started on AssetLoader.Instance rather than on this component, so the load isn't
				// tied to this object's active state.
				AssetLoader.Instance.StartCoroutine(memoryFullTexture.setMemoryTexture(assetData, _detailData.direction, true));
				break;
			case MemoryDef.MemoryDirection.VERTICAL:
				// トゥイーン情報をセット
				memoryFullTexture.setTweenFromInfo(MemoryFullScreenDef.MEMORY_POSITION, Vector3.zero, MemoryFullScreenDef.MEMORY_SCALE_VERTICAL, 0.0f);
				memoryFullTexture.setTweenToInfo(Vector3.zero, Vector3.zero, MemoryFullScreenDef.TWEEN_SCALE_VERTICAL, 1.0f);
				if (memoryData.rarity >= SurfDef.RARITY_MAX && memoryData.addition >= MemoryDef.RARITY6_NEED_ADDITION)
				{
					memoryFullTexture.setTweenRarity6FromInfo(MemoryFullScreenDef.RARITY6_EFFECT_TWEEN_FROM_VERTICAL);
					memoryFullTexture.setTweenRarity6ToInfo(MemoryFullScreenDef.RARITY6_EFFECT_TWEEN_TO_VERTICAL);
				}
				AssetLoader.Instance.StartCoroutine(memoryFullTexture.setMemoryTexture(assetData, _detailData.direction, true));
				break;
			// An unknown direction is only logged; no tween is set and no texture load starts.
			default:
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknow direction=" + _detailData.direction);
				break;
			}
		}
		else 
		{
			// 向きに応じて、スケールを変更
			switch (_detailData.direction)
			{
			// Inline mode sets only a scale on scaleObject; there are no tweens here.
			case MemoryDef.MemoryDirection.HORIZONTAL:
				scaleObject.transform.localScale = MemoryFullScreenDef.MEMORY_SCALE_HORIZON;
				break;
			case MemoryDef.MemoryDirection.VERTICAL:
				scaleObject.transform.localScale = MemoryFullScreenDef.MEMORY_SCALE_VERTICAL;
				break;
			default:
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknow direction=" + _detailData.direction);
				break;
			}
			
			// The loading placeholder size is looked up from MEMORY_DIRECTION_LOADING_OBJ_SIZE by
			// the direction's integer value.
			memoryTexture.gameObject.SetActive(true);
			// 画像にアセットデータを渡してテクスチャ表示
			AssetLoader.Instance.StartCoroutine(Utility.texture2DSetUITexture(memoryTexture, assetData, true, true, 
			                                                                        MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)_detailData.direction]));
			
			if (noFullMemoryAdditionEffect == null)
			{
				// なかに子供として置く
				noFullMemoryAdditionEffect = AdditionEffect.createInstance(memoryTexture.transform, null);
			}
			noFullMemoryAdditionEffect.setData(_detailData, AdditionEffect.MemorySizeType.L, true);
			noFullMemoryAdditionEffect.changeTexSize(memoryTexture);
		}

		// ボタンデータセット
		lockButton.setData(_detailData.userMemoryID);

		// The image-change button appears only for maximum rarity with an addition not below
		// RARITY6_NEED_ADDITION.
		eChangeBtn.gameObject.SetActive(memoryData.rarity >= SurfDef.RARITY_MAX 
			&& !(memoryData.addition < MemoryDef.RARITY6_NEED_ADDITION));

		// It is also hidden in the profile scene whenever ProfileMgr returns a friend character ID
		// above 0.
		if (AppMgr.nowScene == SurfDef.Scene.SCENE_PROFILE && ProfileMgr.getfriendCharacterID() > 0)
		{
			eChangeBtn.gameObject.SetActive(false);
		}

		// changeEImage passes false here, so toggling the image does not restart the chart.
		if (isChartStart)
		{
			memoryStatus.getChart().progressStart();
		}
		memoryStatus.changeButton.TapChangeButton(true);

		// The story button is hidden first so a reused window doesn't keep the previous memory's
		// button; EventDelegate.Set replaces earlier listeners, so repeated calls register it only
		// once.
		storyPlayBtn.gameObject.SetActive(false);
		// ストーリー再生
		if (memoryData.storyData.id > 0)
		{
			storyPlayBtn.gameObject.SetActive(true);
			EventDelegate.Set(storyPlayBtn.onClick, openConfirmationPopup);
		}

		// スペシャルEffect用Label計算
		specialEffectLabel.text = memoryData.specialEffectText;
		// The marquee is rebuilt for the new text on every call.
		settingSpecialEffectMarqueeTween();
	}

	/// <summary>
	/// Toggles the displayed addition and redraws. For example, with memoryData.addition = 7 and a
	/// threshold at or below 7, displayAddition goes from 7 to 0, then back to 7 on the next call.
	/// </summary>
	public void changeEImage()
	{
		if (displayAddition >= MemoryDef.RARITY6_NEED_ADDITION)
		{
			displayAddition = 0;
		}
		else
		{
			displayAddition = memoryData.addition;
		}

		// The old texture is cleared before setDetailData starts loading the new one.
		if (memoryFullTexture != null && memoryFullTexture.fullScreenTexture != null)
		{
			memoryFullTexture.fullScreenTexture.mainTexture = null;
		}

		setDetailData(memoryData, isRewardMemory, isWindowCloseDestroy, false);
	}

	/// <summary>
	/// ContextMenu lets this method be run from the Inspector.
	/// </summary>
	[ContextMenu("ResetMarquee")]
	private void settingSpecialEffectMarqueeTween()
	{
		marqueeObj.SetActive(false);
		// Clearing onFinished stops a handler from a previous label firing on the new one.
		specialEffectTween.onFinished.Clear();

		if (specialEffectLabel.text != string.Empty)
		{
			marqueePanel.depth = panel.depth + 1;
			marqueeObj.SetActive(true);
			// x is the scroll view's x minus the clip softness. The first pass runs from -x
			// leftward by the label's width, and its duration is the text length × 2 ×
			// EXPLANATORY_CHANGE_TIME, so 10 characters take 20 × that time.
			float x = marqueeScrollView.transform.localPosition.x - marqueeScrollView.panel.clipSoftness.x;
			Vector3 defPos = new Vector3(-x, 0.0f, 0.0f);

			specialEffectTween.gameObject.transform.localPosition = defPos;
			specialEffectTween.from = defPos;
			specialEffectTween.enabled = true;
			specialEffectTween.to = new Vector3(-(x + specialEffectLabel.width), 0.0f, 0.0f);
			specialEffectTween.duration = specialEffectLabel.text.Length * 2 * HeaderDef.EXPLANATORY_CHANGE_TIME;
			specialEffectTween.ResetToBeginning();
			specialEffectTween.PlayForward();

			EventDelegate.Set(specialEffectTween.onFinished, endSpecialEffectMarqueeTween);
		}
	}

	/// <summary>
	/// The second pass starts from +x instead and runs to the same end point, taking
	/// EXPLANATORY_DEFAULT_TIME longer than the first pass.
	/// </summary>
	private void endSpecialEffectMarqueeTween()
	{
		float x = marqueeScrollView.transform.localPosition.x - marqueeScrollView.panel.clipSoftness.x;
		Vector3 defPos = new Vector3(x, 0.0f, 0.0f);
		
		specialEffectTween.from = defPos;
		specialEffectTween.delay = 0.0f;
		specialEffectTween.duration = HeaderDef.EXPLANATORY_DEFAULT_TIME + specialEffectLabel.text.Length * 2 * HeaderDef.EXPLANATORY_CHANGE_TIME;
		specialEffectTween.ResetToBeginning();
		specialEffectTween.PlayForward();

		// This handler removes itself, so the marquee stops after this pass until
		// settingSpecialEffectMarqueeTween runs again.
		EventDelegate.Remove(specialEffectTween.onFinished, endSpecialEffectMarqueeTween);
	}

	public void setWindowDepth(int depth = 9)
	{
		// The marquee panel is kept one above the window panel whatever depth is given.
		panel.depth = depth;
		marqueePanel.depth = panel.depth + 1;
	}

	// クローズボタン追加
	public void setCloseButton()
	{
		// EventDelegate.Add appends, so each call adds closeWindow to the button once more.
		closeButton.gameObject.SetActive(true);
		EventDelegate.Add(closeButton.onClick, closeWindow);
	}

	// 開く時の処理
	public void openWindow()
	{
		// activeOff is removed from the tween's finish list so the forward play can't hide the
		// window.
		EventDelegate.Remove(screenTweenPosition.onFinished, activeOff);
		screenTweenPosition.PlayForward();
		grayBgObject.SetActive(true);
		
		memoryStatus.changeButton.TapChangeButton(true);
	}
	
	// 閉じる時の処理
	public void closeWindow()
	{
		// When activeOff destroys the object, Unity defers the Destroy to the end of the frame, so
		// the cleanup below still runs.
		activeOff();
		grayBgObject.SetActive(false);

		//画像解放
		if (memoryFullTexture != null)
		{
			memoryFullTexture.releaseTexture();
		}

		// Resetting here lets the next setDetailData latch the next memory's own addition.
		displayAddition = -1;	//矢印用付加数初期化

		// Unloads the bundle from the last setDetailData, then lets Unity free any assets that are
		// no longer referenced.
		AssetBundleManager.UnloadAssetBundle(assetData.bundleName);
		Resources.UnloadUnusedAssets();
	}
	
	// Trueで閉じた後、Destroy
	public void activeOff()
	{
		// The window is always hidden, and destroyed only when setDetailData was given
		// isCloseDestroy.
		gameObject.SetActive(false);
		
		// 移動メモリ詳細閉じた時にこれを使ったら、mixのほうが見えなくなる
		if (isWindowCloseDestroy)
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// ストーリー再生
	/// </summary>
	private void openConfirmationPopup()
	{
		// ストーリー再生中はチャートを停止
		memoryStatus.getChart().progressStop();
		// The story is layered two above the scene header's panel depth, or at 50 when there is no
		// header; the chart's progressStart is passed in two callback positions.
		SceneMgr script = AppMgr.getSceneBaseManager();
		StoryPlayer.Play(script, memoryData.storyData.id, memoryData.masterMemoryID, script.header != null ? script.header.panel.depth + 2 : 50, memoryStatus.getChart().progressStart, null, false, true, memoryStatus.getChart().progressStart);
	}

	// メモリーステータス取得
	public MemoryStatus getMemoryStatus()
	{
		return memoryStatus;
	}

	// MemoryData取得
	public MemoryData getMemoryData()
	{
		// Returns the caller's object, not the copy that carries the displayed addition.
		return memoryData;
	}
}
