/*
 * Plays a scripted story as a sequence of actions. The static factories instantiate the player
 * prefab under the first UI root, then either fetch the story from the web API or take a
 * dictionary directly, optionally behind a confirmation popup. LoadStoryData converts the raw
 * dictionaries into ActionData entries, awaiting downloads, and then the player tweens in and
 * plays the first action. Each tap or auto timer advances currentActionIndex through playAction,
 * which drives the text box, log, sounds, BGM and the keyed objects in storyObjects. PlayEnd runs
 * once: it tweens out, restores the earlier BGM clip if one was recorded, destroys the player and
 * then fires onFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// ストーリープレイヤー
/// </summary>
public partial class StoryPlayer : TweenEffect {
	/// <summary>
	/// PlayEnd yields the returned enumerator before the closing tween, but only on the natural end
	/// reached from tapNext, not on skip or after an error popup.
	/// </summary>
	public delegate IEnumerator CompleteCallback();	//完了時コールバック（ストーリー自体は全て終わったが、再生中の演出を最後まで再生する場合など）
	/// <summary>
	/// tapNext resets nextTapTimeCnt to this value and Update counts it down, so calls closer
	/// together than 0.05 s are ignored.
	/// </summary>
	private const float NEXT_TAP_TIME = 0.05f;	//タップが効くまでのインターバル

	/// <summary>
	/// playAction compares bgmFileName with these two strings; any other value, null included,
	/// falls to the default branch and is handed to PlayBGM.
	/// </summary>
	private const string BGM_STOP_STR = "Stop";	//BGMを止めるフラグ
	private const string BGM_FADE_STOP_STR = "FadeStop";	//BGMを止めるフラグ

	/// <summary>
	/// An object built by StoryObjectData.Create is stored under its key, and later actions with
	/// the same key call UpdateData on it instead of creating a new one.
	/// </summary>
	public interface IStoryObject {
		void UpdateData(ActionData.StoryObjectData data);
	}

	/// <summary>
	/// OnValidate gives these panels consecutive depths in list order starting at bottomDepth; with
	/// bottomDepth 1 and three panels they get 1, 2 and 3.
	/// </summary>
	public List<UIPanel> panelSortList;
	public int bottomDepth;
	[Space]
	public UILabel titleUpLabel;
	public UILabel titleLabel;
	public UILabel subTitleUpLabel;
	public UILabel subTitleLabel;
	public UIButton skipButton;
	public UIButton skipButton2;

	public StoryTextBox textBox;
	public StoryTextLog textLog;
	public Transform objectParent;
	[Space]
	public string title;
	public string subTitle;

	public MonoBehaviour messageTarget;
	/// <summary>
	/// Filled in order by LoadStoryData; currentActionIndex always points at the next entry to
	/// play.
	/// </summary>
	private List<ActionData> actions = new List<ActionData>();
	public CompleteCallback onComplete;
	[HideInInspector]
	public List<EventDelegate> onFinish = new List<EventDelegate>();
	/// <summary>
	/// Invoked only when the confirmation popup is cancelled; onFinish does not run on that path.
	/// </summary>
	EventDelegate.Callback onPopupClose;
	private SceneMgr sceneMgr;
	private int currentActionIndex;
	/// <summary>
	/// The BGM clip that was playing when the player was created; PlayEnd puts it back and restarts
	/// it.
	/// </summary>
	private AudioClip prebBgmClip = null;

	MessageBox messageBox = null;

	/// <summary>
	/// Keyed by the object names found under "objects" in the story data.
	/// </summary>
	private Dictionary<string, IStoryObject> storyObjects = new Dictionary<string, IStoryObject>();
	private float nextTapTimeCnt = NEXT_TAP_TIME;
	private bool popupViewFlag = false;

	/// <summary>
	/// Set as the last step of LoadStoryData; loadedPlay waits on it.
	/// </summary>
	private bool isLoadedFlag = false;

	/// <summary>
	/// Lets PlayEnd run only once, for example when skip is tapped while the closing tween is still
	/// running.
	/// </summary>
	private bool isEndingFlag = false;

	/// <summary>
	/// Static, so it is shared by every StoryPlayer and by every caller of playEffects, StoryProd
	/// included; playAction skips and clears it at each step.
	/// </summary>
	private static List<ActionData.EffectData> nowEffects = new List<ActionData.EffectData>();

	private void Start() {
		// Clearing here keeps entries left by an earlier player from being skipped on this
		// player's first action.
		nowEffects.Clear();
	}

	#region GUI
	/// <summary>
	/// Create also calls this directly, so the labels and panel depths are applied at runtime and
	/// not only in the editor.
	/// </summary>
	void OnValidate() {
		if (titleLabel) titleLabel.text = title;
		if (subTitleLabel) subTitleLabel.text = subTitle;

		int depth = this.bottomDepth;
		foreach (UIPanel panel in this.panelSortList) {
			panel.depth = depth++;
		}
	}
	#endregion

	#region 生成
	/// <summary>
	/// Returns null when no UIRoot exists, and every public factory then returns null too. The
	/// prefab is loaded from Resources under Prefab/Story/Dynamic/ plus prefabName.
	/// </summary>
	private static StoryPlayer Create(SceneMgr sceneMgr, int depth = 1, bool hideSkipButton = false, string prefabName = "StoryPlayer") {
		if (UIRoot.list.Count <= 0) return null;

		StoryPlayer player = GameObject.Instantiate(Resources.Load<StoryPlayer>("Prefab/Story/Dynamic/" + prefabName));

		player.transform.parent = UIRoot.list[0].transform;
		player.transform.localScale = Vector3.one;
		player.transform.localPosition = Vector3.zero;

		player.transform.localScale = Vector3.one;
		player.sceneMgr = sceneMgr;
		// Recorded before any story BGM starts so PlayEnd can restore it.
		player.prebBgmClip = sceneMgr.objSound.BGMsource.clip;
		player.bottomDepth = depth;

		// Hiding the skip button swaps skipButton off and skipButton2 on.
		if(hideSkipButton) {
			if(player.skipButton) player.skipButton.gameObject.SetActive(false);
			if(player.skipButton2) player.skipButton2.gameObject.SetActive(true);
		}

		// Reapplies the panel depths, because bottomDepth has just been replaced by the depth
		// argument.
		player.OnValidate();

		return player;
	}

	/// <summary>
	/// 指定IDのストーリーを再生します
	/// </summary>
	/// <returns>The play.</returns>
	/// <param name="sceneMgr">Scene manage.</param>
	/// <param name="storyMasterId">Story master identifier.</param>
    /// <param name="_masterMemoryId">Master Memory Id</param>
	public static StoryPlayer Play(SceneMgr sceneMgr, int storyMasterId, int _masterMemoryId, int depth = 1, EventDelegate.Callback finishCallback = null, CompleteCallback completeCallback = null, bool hideSkipButton = false, bool popupView = false, EventDelegate.Callback popUpCloseCallback = null) {
		// The story arrives later through webCallBackPlay; the loading indicator stays up until
		// the opening tween finishes, or until an error or cancel closes it.
		StoryPlayer player = Create(sceneMgr, depth, hideSkipButton);
		if(player == null) return null;

		EventDelegate.Add(player.onFinish, finishCallback);
		player.onComplete = completeCallback;
		player.onPopupClose = popUpCloseCallback;
		// Stored rather than acted on here, because the popup can only be built once the web
		// response is in.
		player.popupViewFlag = popupView;

		WWWForm param = new WWWForm();
		param.AddField("master_story_id", storyMasterId);
		param.AddField("master_memory_id", _masterMemoryId);
		sceneMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "story/list/play", player.webCallBackPlay, param);
		sceneMgr.openCircleLoading(0.502f);

		return player;
	}

	/// <summary>
	/// 指定データのストーリーを再生します
	/// </summary>
	/// <returns>The play.</returns>
	/// <param name="sceneMgr">Scene manage.</param>
	/// <param name="storyData">Story data.</param>
	public static StoryPlayer Play(SceneMgr sceneMgr, IDictionary storyData, int depth = 1, EventDelegate.Callback finishCallback = null, CompleteCallback completeCallback = null, bool hideSkipButton = false, bool popupView = false, EventDelegate.Callback popUpCloseCallback = null) {
		// Unlike the id overload, this one uses the popup choice at once instead of storing it in
		// popupViewFlag.
		StoryPlayer player = Create(sceneMgr, depth, hideSkipButton);
		if(player == null) return null;

		EventDelegate.Add(player.onFinish, finishCallback);
		player.onComplete = completeCallback;
		player.onPopupClose = popUpCloseCallback;

		sceneMgr.openCircleLoading(0.502f);

        if (popupView) {
            player.popUpView(storyData);
        } else {
            player.playData(storyData);
        }

		return player;
	}

	/// <summary>
	/// With playFlag false the data is only loaded, and loadedPlay must be called later to show and
	/// start the player.
	/// </summary>
	public static StoryPlayer simplePlay(SceneMgr sceneMgr, IDictionary storyData, string prefabName, int depth = 1, EventDelegate.Callback finishCallback = null, CompleteCallback completeCallback = null,bool playFlag = true) {
		StoryPlayer player = Create (sceneMgr, depth, false, prefabName);
		if(player == null) return null;

		EventDelegate.Add(player.onFinish, finishCallback);
		player.onComplete = completeCallback;

		if(sceneMgr != null){
			sceneMgr.openCircleLoading(0.502f);
		}

		if(playFlag){
			player.playData(storyData);
		}else{
			// The coroutine runs on sceneMgr because this player is deactivated on the next line,
			// and Unity does not run coroutines on an inactive object.
			sceneMgr.StartCoroutine (player.LoadStoryData (storyData));
			player.gameObject.SetActive (false);
		}

		return player;
	}

	/// <summary>
	/// ロード済みストーリーの再生
	/// </summary>
	/// <returns>The play.</returns>
	public IEnumerator loadedPlay(){
		// Waits for LoadStoryData, then runs the same opening sequence that playData passes as its
		// onFinished.
		yield return new WaitUntil (()=>isLoadedFlag);

		SceneMgr mgr = AppMgr.getSceneBaseManager ();
		mgr.ixheaderEdit (true);
		mgr.ixfooterEdit (true);

		gameObject.SetActive (true);
		// When the opening tween ends, the first action plays; the post-increment turns index 0
		// into 1 after actions[0] is played.
		EventDelegate.Add (this.playForward (false).onFinished, ()=>{
			sceneMgr.hideCircleLoading ();
			textBox.gameObject.SetActive (true);
			if (actions.Count > 0) {
				playAction (actions [currentActionIndex++]);
			}
		}, true);
	}
	#endregion
	#region 通信
	/// <summary>
	/// In popup mode the error check is left to popUpView; otherwise an error message shows a popup
	/// whose OK button ends the story.
	/// </summary>
	public void webCallBackPlay(string text) {
		Dictionary<string, object> data = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        if (popupViewFlag) {
            popUpView(data);
        }else if (data.ContainsKey("error_message") && data["error_message"] != null) {
            createErrorPopup(Convert.ToString(data["error_message"]));
            sceneMgr.hideCircleLoading();
        }else {
            playData(data);
        }
	}
    /// <summary>
    /// Indexing through IDictionary returns null for a missing key on a Dictionary rather than
    /// throwing, so absent fields read as null here.
    /// </summary>
    void popUpView(IDictionary data) {
        if (data["error_message"] != null) {
            string message = Convert.ToString(data["error_message"]);
            createErrorPopup(message);
            sceneMgr.hideCircleLoading();
            return;
        }
        string storyName = Convert.ToString(data["story_name"]);
        title = Convert.ToString(data["event_name"]);
        // Convert.ToString(null) returns an empty string, so both a missing and an empty
        // event_name switch the name to memory_name.
        if (title == string.Empty) {
            storyName = Convert.ToString(data["memory_name"]);
        }

        // storyName is passed as format argument 0 of StoryAlbumDef.CONFIRMATION_TEXT.
        string popUpText = String.Format(StoryAlbumDef.CONFIRMATION_TEXT, storyName);

        messageBox = MessageBox.Create(sceneMgr.objNGUIRoot.transform, MessageBoxDef.MessageBoxType.CANCEL_OK, popUpText, "確認");
        // OK leaves the loading indicator up, because playData hides it only after loading and the
        // opening tween.
        EventDelegate.Callback okCallback = () => {
            messageBox.Destroy();
            playData(data);
        };
        messageBox.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, okCallback);

        // Cancel hides the loading indicator, destroys the player without PlayEnd, and then
        // notifies onPopupClose.
        EventDelegate.Callback cancelCallback = () => {
            messageBox.Destroy();
            sceneMgr.hideCircleLoading();
            Destroy(gameObject);
            if (onPopupClose != null) {
                onPopupClose();
            }
        };
        messageBox.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, cancelCallback);
    }

    /// <summary>
    /// The header and footer calls made here with true are undone with false in PlayEnd, unless the
    /// scene is the battle scene.
    /// </summary>
    void playData(IDictionary data) {
        SceneMgr mgr = AppMgr.getSceneBaseManager ();
        mgr.ixheaderEdit (true);
        mgr.ixfooterEdit (true);
        EventDelegate.Callback onFinished = () => {
            EventDelegate.Add(this.playForward(false).onFinished, () => {
                sceneMgr.hideCircleLoading ();
                textBox.gameObject.SetActive (true);
                if (actions.Count > 0) {
                    playAction (actions [currentActionIndex++]);
                }
            }, true);
        };
        StartCoroutine (LoadStoryData (data,onFinished));
    }

    /// <summary>
    /// The OK button runs PlayEnd with complete false, so onComplete is skipped but onFinish still
    /// runs.
    /// </summary>
    public void createErrorPopup(string message) {
        MessageBox mb = MessageBox.Create(transform, MessageBoxDef.MessageBoxType.OK, message, "確認");
        mb.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, () => {
            mb.hideAnimation();
            StartCoroutine(PlayEnd());
        });
        mb.showAnimation();
    }


    /// <summary>
    /// Missing title or sub_title keys read as null through IDictionary and keep the current
    /// values, but "actions" must be a list of dictionaries. Each raw action becomes one ActionData
    /// appended in order, and absent keys leave fields null so playAction skips them.
    /// </summary>
    IEnumerator LoadStoryData(IDictionary storyData,EventDelegate.Callback onFinished = null) {
		textBox.gameObject.SetActive(false);
		textLog.gameObject.SetActive(false);

		if(storyData["title"] != null) title = Convert.ToString(storyData["title"]);
		if(storyData["sub_title"] != null) subTitle = Convert.ToString(storyData["sub_title"]);

		// This local list shadows the actions field; the field is reached only through
		// this.actions further down.
		List<Dictionary<string, object>> actions = ((IList)storyData["actions"]).Cast<Dictionary<string, object>>().ToList();
		// Raised by the number of entries under "sounds" and lowered as each sound callback runs;
		// the wait at the end holds until it is back to zero.
		int loadCompleteCnt = 0;

		foreach (Dictionary<string, object> rawAction in actions) {
			ActionData action = new ActionData();

            // The as cast turns a non-string value into null, which playAction treats as an
            // ordinary BGM name.
            if (rawAction.ContainsKey("bgm_file_name")) {
                action.bgmFileName = rawAction["bgm_file_name"] as string;
            }

            if (rawAction.ContainsKey("serif") && rawAction["serif"] != null) {
				action.serif = new ActionData.SerifData();
				Dictionary<string, object> rawSerif = rawAction["serif"] as Dictionary<string, object>;

				if(rawSerif.ContainsKey("name")) {
					action.serif.name = rawSerif["name"] as string;
				}

				if(rawSerif.ContainsKey("text") && rawSerif["text"] != null) {
					// The text is used as a format string with the user name as argument 0, so a
					// literal brace must be doubled or String.Format throws.
					action.serif.text = String.Format(Convert.ToString(rawSerif["text"]), AppMgr.userData.userName);
				}

				if(rawSerif.ContainsKey("speed")) {
					action.serif.speed = Convert.ToSingle(rawSerif["speed"]);
				}

				// getEffectData calls back synchronously, so the effects keep the order of the raw
				// list.
				if(rawSerif.ContainsKey("effects") && rawSerif["effects"] != null) {
					List<Dictionary<string, object>> rawEffects = ((IList)rawSerif["effects"]).Cast<Dictionary<string, object>>().ToList();
					action.serif.effects = new List<ActionData.EffectData>();
					foreach(Dictionary<string, object> rawEffect in rawEffects) {
						getEffectData(rawEffect, (ActionData.EffectData temp) => {
							action.serif.effects.Add(temp);
						});
					}
				}

				if(rawSerif.ContainsKey("color")) {
					var rawColor = rawSerif["color"] as List<object>;
					// Serif colors take three components with alpha fixed at 1, unlike object
					// colors, which read four.
					Color color = new Color(Convert.ToSingle(rawColor[0]), Convert.ToSingle(rawColor[1]), Convert.ToSingle(rawColor[2]), 1f);
					action.serif.color = color;
				}

				if(rawSerif.ContainsKey("pos")) {
					var rawPos = rawSerif["pos"] as List<object>;
					Vector3 pos = new Vector3(Convert.ToSingle(rawPos[0]), Convert.ToSingle(rawPos[1]), Convert.ToSingle(rawPos[2]));
					action.serif.pos = pos;
				}

				if(rawSerif.ContainsKey("scl")) {
					var rawScl = rawSerif["scl"] as List<object>;
					Vector3 scl = new Vector3(Convert.ToSingle(rawScl[0]), Convert.ToSingle(rawScl[1]), Convert.ToSingle(rawScl[2]));
					action.serif.scl = scl;
				}

				if(rawSerif.ContainsKey("rotZ")) {
					action.serif.rotZ = Convert.ToSingle(rawSerif["rotZ"]);
				}
			}

			// A single sound object; if "sounds" is also present, that block assigns a new list
			// and this entry is lost.
			if(rawAction.ContainsKey("se") && rawAction["se"] != null) {
				action.sounds = new List<ActionData.SoundData>();
				var data = rawAction["se"] as Dictionary<string, object>;
				yield return getSoundData(data, (ActionData.SoundData temp) => {
					action.sounds.Add(temp);
				});
			}

			if(rawAction.ContainsKey("sounds") && rawAction["sounds"] != null) {
				action.sounds = new List<ActionData.SoundData>();
				var data = ((IList)rawAction["sounds"]).Cast<Dictionary<string, object>>().ToList();
				loadCompleteCnt += data.Count;
				foreach(var rawSound in data) {
					// Each sound is awaited in turn, so several downloads run one after another
					// rather than in parallel.
					yield return getSoundData(rawSound, (ActionData.SoundData temp) => {
						action.sounds.Add(temp);
						loadCompleteCnt--;
					});
				}
			}


			// The object type is chosen by the first key found: tex_bundle_name, then l2d, then
			// prefab_name; an entry holding both l2d and prefab_name becomes Live2dData.
			if(rawAction.ContainsKey("objects") && rawAction["objects"] != null) {
				action.objects= new Dictionary<string, ActionData.StoryObjectData>();
				var data = rawAction["objects"] as Dictionary<string, object>;
				foreach(KeyValuePair<string, object> rawObject in data) {
					Dictionary<string, object> rawValues = rawObject.Value as Dictionary<string, object>;

					ActionData.StoryObjectData objectData = null;
					if(rawValues.ContainsKey("tex_bundle_name")) {
						ActionData.TextureData textureData = new ActionData.TextureData();
						objectData = textureData;

						if(rawValues.ContainsKey("tex_name") && rawValues["tex_name"] != null) {
							textureData.textureName = Convert.ToString(rawValues["tex_name"]);
						} else {
							Debug.LogError("tex_bundle_name found, but bundle name is not");
						}

						if(rawValues.ContainsKey("width")) {
							textureData.width = Convert.ToInt32(rawValues["width"]);
						}

						if(rawValues.ContainsKey("height")) {
							textureData.height = Convert.ToInt32(rawValues["height"]);
						}

					} else if(rawValues.ContainsKey("l2d")) {
						ActionData.Live2dData live2d = new ActionData.Live2dData();
						objectData = live2d;

						if(rawValues["l2d"] != null) {
							live2d.live2dName = Convert.ToString(rawValues["l2d"]);
						}
						
					} else if(rawValues.ContainsKey("prefab_name")) {
						ActionData.ProdData prod = new ActionData.ProdData();
						objectData = prod;

						if(rawValues.ContainsKey("prefab_name") && rawValues["prefab_name"] != null) {
							prod.prefabName = Convert.ToString(rawValues["prefab_name"]);
						} else {
							Debug.LogError("prefab_name found, but prefab name is not");
						}

						if(rawValues.ContainsKey("data") && rawValues["data"] != null) {
							prod.other = rawValues["data"] as Dictionary<string, object>;
						}
					}

					// These shared fields apply to whichever of the three types was chosen above.
					if(rawValues.ContainsKey("depth")) {
						objectData.depth = Convert.ToInt32(rawValues["depth"]);
					}

					if(rawValues.ContainsKey("color")) {
						var rawColor = rawValues["color"] as List<object>;
						Color color = new Color(Convert.ToSingle(rawColor[0]), Convert.ToSingle(rawColor[1]), Convert.ToSingle(rawColor[2]), Convert.ToSingle(rawColor[3]));
						objectData.color = color;
					}

					if(rawValues.ContainsKey("pos")) {
						var rawPos = rawValues["pos"] as List<object>;
						Vector3 pos = new Vector3(Convert.ToSingle(rawPos[0]), Convert.ToSingle(rawPos[1]), Convert.ToSingle(rawPos[2]));
						objectData.pos = pos;
					}

					if(rawValues.ContainsKey("scl")) {
						var rawScl = rawValues["scl"] as List<object>;
						Vector3 scl = new Vector3(Convert.ToSingle(rawScl[0]), Convert.ToSingle(rawScl[1]), Convert.ToSingle(rawScl[2]));
						objectData.scl = scl;
					}

					if(rawValues.ContainsKey("rotZ")) {
						objectData.rotZ = Convert.ToSingle(rawValues["rotZ"]);
					}

					if(rawValues.ContainsKey("effects") && rawValues["effects"] != null) {
						List<Dictionary<string, object>> rawEffects = ((IList)rawValues["effects"]).Cast<Dictionary<string, object>>().ToList();
						objectData.effects = new List<ActionData.EffectData>();
						foreach(Dictionary<string, object> rawEffect in rawEffects) {
							getEffectData(rawEffect, (ActionData.EffectData temp) => {
								objectData.effects.Add(temp);
							});
						}
					}

					action.objects.Add(rawObject.Key, objectData);
				}
			}

			// The bundle download is awaited before the remaining keys of this action are read.
			if(rawAction.ContainsKey("bg_bundle_name") && rawAction["bg_bundle_name"] != null) {
				string buindleName = Convert.ToString(rawAction["bg_bundle_name"]);
				GameObject tempObj;
				yield return AssetLoader.Instance.DownloadCoroutine<GameObject>(buindleName, buindleName, (GameObject temp) => { 
					tempObj = temp;
				});
			}

			// Seconds until an automatic advance; playAction prefers it over auto_time_frame when
			// both are set.
			if(rawAction.ContainsKey("auto_time")) {
				action.autoNextTime = Convert.ToSingle(rawAction["auto_time"]);	
			}

			if(rawAction.ContainsKey("auto_time_frame")) {
				action.autoNextTimeFrame = Convert.ToInt32(rawAction["auto_time_frame"]);
			}

			// Each string is later sent through SendMessage to messageTarget.
			if(rawAction.ContainsKey("messages") && rawAction["messages"] != null) {
				action.messages = new List<string>();
				List<object> rawMessages = rawAction["messages"] as List<object>;
				foreach(object msg in rawMessages) {
					action.messages.Add(Convert.ToString(msg));
				}
			}

			this.actions.Add(action);
		}

		// Polls once per frame until every sound callback has run.
		while (loadCompleteCnt != 0) { yield return null; }

		// onFinished runs before isLoadedFlag is set, so the playData path and the loadedPlay path
		// each open the player only once.
		if(onFinished != null) onFinished();
		isLoadedFlag = true;
	}

	/// <summary>
	/// Delay defaults to 0 and volume to 1. A "name" entry downloads a clip whose bundle and asset
	/// share that name and replaces any clip picked by se_id; the callback runs once, after any
	/// download.
	/// </summary>
	IEnumerator getSoundData(Dictionary<string,object> rawSound, soundDataCallback callback) {
		ActionData.SoundData sound = new ActionData.SoundData();
		sound.delay = rawSound.ContainsKey("delay") ? Convert.ToSingle(rawSound["delay"]) : 0;
		sound.volume = rawSound.ContainsKey("volume") ? Convert.ToSingle(rawSound["volume"]) : 1;

		if(rawSound.ContainsKey("se_id")) {
			sound.clip = sceneMgr.objSound.getSEClip((SurfDef.SE)Convert.ToInt32(rawSound["se_id"]));
		}

		if(rawSound.ContainsKey("name")) {
			string abname = Convert.ToString(rawSound["name"]);
			yield return AssetLoader.Instance.DownloadCoroutine<AudioClip>(abname, abname, (AudioClip temp) => { 
				sound.clip = temp;
			});
		}
		callback(sound);
	}

	delegate void soundDataCallback(ActionData.SoundData data);
	/// <summary>
	/// "name" is read through the Dictionary indexer, so a missing name throws
	/// KeyNotFoundException; the whole raw dictionary is kept as other and later passed to
	/// playTarget.
	/// </summary>
	void getEffectData(Dictionary<string, object> rawEffect,effectDataCallback callback) {
		ActionData.EffectData effect = new ActionData.EffectData();
		effect.delay = rawEffect.ContainsKey("delay") ? Convert.ToSingle(rawEffect["delay"]) : 0;
		effect.reverseFlag = rawEffect.ContainsKey("reverse") ? Convert.ToBoolean(rawEffect["reverse"]) : false;
		effect.effect = StoryPlayer.load(this.transform, Convert.ToString(rawEffect["name"]));
		effect.other = rawEffect;

		callback(effect);
	}

	delegate void effectDataCallback(ActionData.EffectData data);
	#endregion
	#region GUI

	/// <summary>
	/// The counter may go negative; only tapNext's greater-than-zero check matters.
	/// </summary>
	public void Update() {
		nextTapTimeCnt -= Time.deltaTime;
	}


	/// <summary>
	/// 画面を進める
	/// </summary>
	public void tapNext() {
		// Auto-advance from delayNext passes through the same cooldown, so a timer that fires
		// within 0.05 s of the last call returns here.
		if(nextTapTimeCnt > 0) return;
		nextTapTimeCnt = NEXT_TAP_TIME;

		// While text is still rolling, a tap only completes the text; advancing needs a second
		// call.
		if(textBox.isRoll()) {
			textBox.skipRoll();
		}else if(actions.Count > currentActionIndex) {
			playAction(actions[currentActionIndex++]);
		} else {
			StartCoroutine(PlayEnd(true));
		}
	}

    /// <summary>
    /// Started by playAction; the StopAllCoroutines call in the next playAction cancels a timer
    /// that is still pending.
    /// </summary>
    public IEnumerator delayNext(float delay) {
        yield return new WaitForSeconds(delay);
        tapNext();
    }
    /// <summary>
    /// Each iteration waits for one end of frame, so a value of 3 advances after three frames.
    /// </summary>
    public IEnumerator delayNextFrame(int delay) {
        for (int i = 0; i < delay; i++) {
            yield return new WaitForEndOfFrame();
        }
        tapNext();
    }

    /// <summary>
    /// スキップ
    /// </summary>
    public void tapSkip() {
		// Skipping passes complete false, so onComplete is not awaited.
		StartCoroutine(PlayEnd());
	}

	/// <summary>
	/// ログテキストを表示
	/// </summary>
	public void showLogText() {
		// After the log's opening tween, the scroll view is reset, and when the content overflows,
		// with a bar size under 0.95, the bar is moved to value 1, the end of its range.
		EventDelegate.Add(textLog.playForward().onFinished, ()=>{
			textLog.scrollView.ResetPosition();
			if(textLog.bar.barSize < 0.95f) {
				textLog.bar.value = 1;
			}
		});
	}
	#endregion

	#region 動作
	/// <summary>
	/// Effects from the previous step are skipped to their end state before the new step is
	/// applied.
	/// </summary>
	private void playAction(ActionData action) {
		foreach(ActionData.EffectData data in nowEffects) {
			data.effect.skip(data.reverseFlag);
		}
		nowEffects.Clear();

		ActionData.SerifData serif = action.serif;
		if(serif != null) {
			// The log receives an entry when either the name or the text is non-null, and
			// StoryTextLog also drops an entry when both are empty.
			if((serif.name != null || serif.text != null) && textLog) {
				this.textLog.addText(serif.name, serif.text);
			}
			// setText ignores an empty name, so the previous speaker name stays on screen.
			textBox.setText(serif.text, serif.name, serif.speed);
			if(serif.color != null){
				textBox.setColor(serif.color.Value);
			}
			if(serif.pos != null){
				textBox.transform.localPosition = serif.pos.Value;
			}
			if(serif.scl != null){
				textBox.transform.localScale = serif.scl.Value;
			}
			if(serif.rotZ != null){
				textBox.transform.localRotation =  Quaternion.Euler(0,0,serif.rotZ.Value);
			}
			if(serif.effects != null) {
				textBox.playEffect(serif.effects);
			}
		}

		// Stops this player's own pending auto timers and delayed sounds from the previous step
		// before new ones start below; serif effects run on textBox and are not touched.
		StopAllCoroutines();

		sceneMgr.objSound.StopSEAll();
		sceneMgr.objSound.StopVOAll();
		foreach (ActionData.SoundData sound in action.sounds) {
			StartCoroutine(sceneMgr.objSound.DelayPlayOnShot(sound.clip, sound.delay, false, sound.volume));
		}


        switch (action.bgmFileName) {
            case BGM_STOP_STR:
                sceneMgr.objSound.StopBGM();
                break;
            case BGM_FADE_STOP_STR:
                sceneMgr.objSound.StartCoroutine(sceneMgr.objSound.FadeOutStopBgm());
                break;
            default:
                // Stopping the sound object's coroutines cancels a fade-out in progress, and the
                // backed-up BGM volume is restored when it is positive before the new track plays.
                sceneMgr.objSound.StopAllCoroutines();
                if (sceneMgr.objSound.fadeVolBackupBGM > 0f) {
                    sceneMgr.objSound.volume.BGM_VALUE = sceneMgr.objSound.fadeVolBackupBGM;
                }
                sceneMgr.objSound.PlayBGM(action.bgmFileName);
                break;
        }
		
		// Only one auto-advance coroutine is started per step, with seconds taking priority over
		// frames.
		if(action.autoNextTime != null) {
			StartCoroutine(delayNext(action.autoNextTime.Value));
		} else if(action.autoNextTimeFrame != null) {
			StartCoroutine(delayNextFrame(action.autoNextTimeFrame.Value));
		}

		if(messageTarget != null && action.messages != null) {
			foreach(string msg in action.messages) {
				messageTarget.SendMessage(msg);
			}
		}

		// The first appearance of a key builds the object under objectParent; later appearances
		// update the existing one.
		foreach(KeyValuePair<string, ActionData.StoryObjectData> obj in action.objects) {
			if(storyObjects.ContainsKey(obj.Key)) {
				storyObjects[obj.Key].UpdateData(obj.Value);
			} else {
				storyObjects.Add(obj.Key, obj.Value.Create(objectParent));
			}
		}
	}

	/// <summary>
	/// Stops every coroutine on target first, so earlier effects on that target are cancelled. Each
	/// effect goes into the static nowEffects for the next playAction to skip, and the returned
	/// list lets callers such as StoryTextBox keep their own record.
	/// </summary>
	public static List<ActionData.EffectData> playEffects(MonoBehaviour target, List<ActionData.EffectData> effets) {
		List<ActionData.EffectData> playingEffects = new List<ActionData.EffectData>();
		target.StopAllCoroutines();
		foreach(var data in effets) {
			target.StartCoroutine(data.effect.playTarget(target, data.delay, data.reverseFlag, data.other));
			nowEffects.Add(data);
			playingEffects.Add(data);
		}

		return playingEffects;
	}
	/// <summary>
	/// Outside the battle scene the header and footer calls are reversed. Unity defers Destroy
	/// until the end of the frame, so the onFinish handlers still run while this object exists.
	/// </summary>
	public IEnumerator PlayEnd(bool complete = false) {
		if(isEndingFlag) yield break;
		isEndingFlag = true;
		if(complete && onComplete != null) { 
			yield return onComplete();
		} 

		EventDelegate.Add(playReverse().onFinished, ()=>{

			if(AppMgr.nowScene != SurfDef.Scene.SCENE_BATTLE) {
				SceneMgr mgr = AppMgr.getSceneBaseManager ();
				mgr.ixheaderEdit (false);
				mgr.ixfooterEdit (false);
			}
			if(prebBgmClip != null) {
				//前のBGMを再スタートしたところ
				sceneMgr.objSound.BGMsource.Stop();
                sceneMgr.objSound.BGMsource.clip = prebBgmClip;
                sceneMgr.objSound.BGMsource.Play();
			}
			Destroy(this.gameObject);
			EventDelegate.Execute(onFinish);
		}, true);
	}
	#endregion
}
