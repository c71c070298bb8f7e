/*
 * Runs the options scene. Three sliders change BGM, sound-effect and voice volume on the sound
 * object as they move, and three check boxes toggle stored 0/1 flags. Start loads the current
 * volumes and flags, then draws each box from the two-entry sprite array. A check box toggle is
 * written to encrypted prefs and saved at once, but volumes are written only when backKey runs.
 * The back key first closes an open present box and otherwise returns to the home scene.
 */
using UnityEngine;

public class OptionMgr : SceneMgr
{
	public VoiceList m_TestVoices;

	private int memoryEffectFlag;

	private int notificationFlag;

	private int vibFlag;

	[SerializeField]
	private GameObject checkBoxObj;

	private UIButton checkBoxButton;

	[SerializeField]
	private UIButton nortificationCheckBoxButton;

	[SerializeField]
	private UIButton vibCheckBox;

	/// <summary>
	/// Index 0 is the checked sprite and index 1 the unchecked one, so a flag of 0 means on. Stored
	/// flags must stay 0 or 1 to index this array.
	/// </summary>
	private string[] boxImagePath = new string[2]
	{
		"check_on",
		"check_off"
	};

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		header.setBackKey(new EventDelegate.Callback(backKey), SurfDef.SCENE_NAME[(int)SurfDef.Scene.SCENE_OPTION]);
		// The sliders start from the sound object's current volumes, so the controls match
		// playback before anything changes.
		objNGUIRoot.transform.FindChild("BoxFrame/BGMFrame/Slider").GetComponent<UISlider>().value = objSound.volumeBgmGet();
		objNGUIRoot.transform.FindChild("BoxFrame/SEFrame/Slider").GetComponent<UISlider>().value  = objSound.volumeSeGet();
		objNGUIRoot.transform.FindChild("BoxFrame/VOFrame/Slider").GetComponent<UISlider>().value = objSound.volumeVoGet();
		EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
		this.isNextLoading = false;

		memoryEffectFlag = EncryptPlayerPrefs.GetInt (SurfDef.PLAYER_PREFS_NAME [(int)SurfDef.PLAYER_PREFS.MEMORY_EFFECT_FLG]);

		notificationFlag = EncryptPlayerPrefs.GetInt (SurfDef.PLAYER_PREFS_NAME [(int)SurfDef.PLAYER_PREFS.NORTIFICATION]);

		vibFlag = EncryptPlayerPrefs.GetInt (SurfDef.PLAYER_PREFS_NAME [(int)SurfDef.PLAYER_PREFS.BATTERY_VIB_FLG]);

		checkBoxButton = checkBoxObj.GetComponent<UIButton>();

		checkBoxButton.normalSprite = boxImagePath[memoryEffectFlag];

		nortificationCheckBoxButton.normalSprite = boxImagePath[notificationFlag];

		vibCheckBox.normalSprite = boxImagePath[vibFlag];
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void setValueChangeBGM()
	{
		// UIProgressBar.current is the slider raising this callback, so each handler must be bound
		// only to its own slider. The change takes effect at once but is persisted only in
		// backKey.
		objSound.volumeBgmSet(UIProgressBar.current.value );
	}

	public void setValueChangeSE()
	{
		objSound.volumeSeSet(UIProgressBar.current.value );
	}

	public void setValueChangeVO()
	{
		objSound.volumeVoSet(UIProgressBar.current.value);
	}

	public void releaseValueChangeVO()
	{
		// On release, a random clip from m_TestVoices plays through PlaySE.
		objSound.PlaySE( m_TestVoices.GetRandClip() , true );
	}
	public void releaseValueChangeSE()
	{
		objSound.PlaySE(SurfDef.SE.START , true );
	}

	/* 戻るキー */
	public void backKey()
	{
		EncryptPlayerPrefs.Set( SurfDef.PLAYER_PREFS_NAME[ (int)SurfDef.PLAYER_PREFS.BGM ] , objSound.volumeBgmGet() );
		EncryptPlayerPrefs.Set( SurfDef.PLAYER_PREFS_NAME[ (int)SurfDef.PLAYER_PREFS.SE ] , objSound.volumeSeGet() );
		EncryptPlayerPrefs.Set( SurfDef.PLAYER_PREFS_NAME[ (int)SurfDef.PLAYER_PREFS.VO ] , objSound.volumeVoGet() );

		// While the present box is shown, the back key only restores the options header, so
		// leaving the scene needs a second press.
		if (header.presentBox.gameObject.activeSelf) {
			header.startBackKey( SurfDef.SCENE_NAME[(int)SurfDef.Scene.SCENE_OPTION] );
			header.hideExplanatory();
		}else{
			changeScene( SurfDef.Scene.SCENE_HOME );
		}
	}

	public override void tapBackKeyMgr(){
		backKey();
	}

	private void pushPresentBoxBtn(){
		header.startBackKey("プレゼント");
		header.presentBox.openWindow();
	}

	private void presentNoPopupCloseEvent(){
		header.presentBox.updateBalloon();
		header.presentBox.closePresnetWindow();
		header.startBackKey( SurfDef.SCENE_NAME[(int)SurfDef.Scene.SCENE_OPTION] );
		header.hideExplanatory();
	}

	public void setMemoryEffectCheckBox(){
		// Turning 1 into 0 turns the box on. For example, a stored 1 shows check_off; a tap makes
		// it 0, sets OptionDef.memoryEffectCheck true, shows check_on and saves at once.
		if(memoryEffectFlag == 1){
			memoryEffectFlag = 0;
			OptionDef.memoryEffectCheck = true;
		}else{
			memoryEffectFlag = 1;
			OptionDef.memoryEffectCheck = false;
		}
		checkBoxButton.normalSprite = boxImagePath[memoryEffectFlag];
		EncryptPlayerPrefs.Set (SurfDef.PLAYER_PREFS_NAME [(int)SurfDef.PLAYER_PREFS.MEMORY_EFFECT_FLG], memoryEffectFlag);
		EncryptPlayerPrefs.Save ();

	}

	public void setNortificationCheckBox(){
		if(notificationFlag == 1){
			notificationFlag = 0;
			OptionDef.nortificationCheck = true;
		}else{
			notificationFlag = 1;
			OptionDef.nortificationCheck = false;
		}
		nortificationCheckBoxButton.normalSprite = boxImagePath[notificationFlag];
		EncryptPlayerPrefs.Set (SurfDef.PLAYER_PREFS_NAME [(int)SurfDef.PLAYER_PREFS.NORTIFICATION], notificationFlag);
		EncryptPlayerPrefs.Save ();

	}

	public void setVibCheckBox(){
		// Unlike the other two toggles, this sets no OptionDef field; the flag is kept only in
		// prefs.
		if(vibFlag == 1){
			vibFlag = 0;
		}else{
			vibFlag = 1;
		}
		vibCheckBox.normalSprite = boxImagePath[vibFlag];
		EncryptPlayerPrefs.Set (SurfDef.PLAYER_PREFS_NAME [(int)SurfDef.PLAYER_PREFS.BATTERY_VIB_FLG], vibFlag);
		EncryptPlayerPrefs.Save ();

	}

}
