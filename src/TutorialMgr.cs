/*
 * Keeps the player's tutorial progress in a singleton component that survives scene loads, fills
 * it from the game server and starts the matching tutorial coroutine. SyncStatus asks the server
 * for status, school type, clear state and per-sub-tutorial read flags, and Play then picks a
 * tutorial from the stored status. Each request method posts a form through the shared WebClient
 * and stores its caller's callback in a per-request delegate list; the matching webCall handler
 * runs that list when the reply arrives. Line text comes from JSON passed to SetSerifText, which
 * must run before any serif or voice lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class TutorialMgr : TutorialDef
{
	/// <summary>
	/// Pairs one line of tutorial text with its voice asset name; voice is empty when the entry has
	/// no voice field.
	/// </summary>
	public struct SerifData
	{
		public string serif;

		public string voice;

		public SerifData(string serif, string voice = "")
		{
			this.serif = serif;
			this.voice = voice;
		}
	}

	private static TutorialMgr m_Instance;

	public WebClient webClient;

	private IDictionary SerifTextData;

	private TutorialDef.STATUS Status;

	public TutorialDef.SCHOOL_TYPE m_SelectSchoolType;

	/// <summary>
	/// Starts true, so SetPass does nothing until a sync reports a null tutorial_clear_date.
	/// </summary>
	private bool ClearedFlag = true;

	/// <summary>
	/// One bit per sub-tutorial, all starting as read. SyncStatus only clears bits and never sets
	/// them back, and it never touches bit 0.
	/// </summary>
	private BitArray ReadFlags = new BitArray(32, true);

	/// <summary>
	/// EventDelegate.Set replaces the list's contents, so a second request made before the reply
	/// arrives replaces the first caller's callback. onFinishedGetStatus serves SetStatus.
	/// </summary>
	private List<EventDelegate> onFinishedSyncStatus = new List<EventDelegate>();

	private List<EventDelegate> onFinishedGetStatus = new List<EventDelegate>();

	private List<EventDelegate> onFinishedSchoolSelect = new List<EventDelegate>();

	private List<EventDelegate> onFinishedNameChange = new List<EventDelegate>();

	private List<EventDelegate> onFinishedGoGasha = new List<EventDelegate>();

	private List<EventDelegate> onFinishedClear = new List<EventDelegate>();

	public Dictionary<string, AudioClip> m_VoiceList = new Dictionary<string, AudioClip>();

	/// <summary>
	/// Creates the _TutorialMgr GameObject on first access and marks it DontDestroyOnLoad. A
	/// WebClient is added whenever it is missing, so request methods reached through Instance have
	/// one.
	/// </summary>
	public static TutorialMgr Instance
	{
		get
		{
			if (m_Instance == null)
			{
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "Create:_TutorialMgr");
				GameObject obj = new GameObject("_TutorialMgr");
				UnityEngine.Object.DontDestroyOnLoad(obj);
				m_Instance = obj.AddComponent<TutorialMgr>();
			}
			if (m_Instance.webClient == null)
			{
				m_Instance.webClient = m_Instance.gameObject.AddComponent<WebClient>();
			}
			return m_Instance;
		}
	}

	public bool isCleared()
	{
		return ClearedFlag;
	}

	public TutorialDef.STATUS GetStatus()
	{
		return Status;
	}

	/// <summary>
	/// Statuses without a case start nothing. Each tutorial runs as a coroutine on this persistent
	/// component.
	/// </summary>
	public void Play(SceneMgr sceneMgr)
	{
		switch (Instance.GetStatus())
		{
		default:
			return;
		case TutorialDef.STATUS.CHECK_BATTLE:
			StartCoroutine(BattleStepTutorial.Play(sceneMgr));
			break;
		case TutorialDef.STATUS.CHECK_NAME:
			StartCoroutine(HomeTutorial.Play(sceneMgr, HomeTutorial.TYPE.SCHOOL_SELECT));
			break;
		case TutorialDef.STATUS.CHECK_PREMEMORYLIST:
			StartCoroutine(HomeTutorial.Play(sceneMgr, HomeTutorial.TYPE.PRE_MEMORYLIST));
			break;
		case TutorialDef.STATUS.CHECK_MEMORYLIST:
			StartCoroutine(MemoryListTutorial.Play(sceneMgr));
			break;
		case TutorialDef.STATUS.CHECK_MEMBERLIST:
			StartCoroutine(CharacterListTutorial.Play(sceneMgr));
			break;
		case TutorialDef.STATUS.CHECK_TEAMORA:
			StartCoroutine(TeamOrganizeTutorial.Play(sceneMgr));
			break;
		case TutorialDef.STATUS.CHECK_MEMORYMIX:
			StartCoroutine(MemoryMixTutorial.Play(sceneMgr));
			break;
		case TutorialDef.STATUS.CHECK_PRETRAINING:
			StartCoroutine(HomeTutorial.Play(sceneMgr, HomeTutorial.TYPE.PRE_TRAINING));
			break;
		case TutorialDef.STATUS.CHECK_TRAINING:
			StartCoroutine(TrainingTutorial.Play(sceneMgr));
			break;
		}
	}

	public void Update()
	{
	}

	/// <summary>
	/// A null argument keeps the previously loaded data. A parse result that is not a dictionary
	/// leaves SerifTextData null and logs an error.
	/// </summary>
	public void SetSerifText(string SerifData)
	{
		if (SerifData != null)
		{
			SerifTextData = Json.Deserialize(SerifData) as IDictionary;
		}
		if (SerifTextData == null)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "セリフデータ読み込み失敗");
		}
	}

	/// <summary>
	/// Maps the category to its key by enum index in SERIF_CAT_KEYS. Returns null when the key is
	/// absent or its value is not a list.
	/// </summary>
	public IList GetSerifList(TutorialDef.SERIF_CAT cat)
	{
		string key = TutorialDef.SERIF_CAT_KEYS[(int)cat];
		if (SerifTextData.Contains(key))
		{
			return SerifTextData[key] as IList;
		}
		return null;
	}

	public SerifData GetSerifData(TutorialDef.SERIF_CAT cat, int Num)
	{
		return new SerifData
		{
			serif = GetSerif(cat, Num),
			voice = GetVoiceFileName(cat, Num)
		};
	}

	/// <summary>
	/// Returns an empty string when the entry exists but has no serif field. Returns
	/// CHARA_ERROR_SERIF with a warning when the category or index is missing.
	/// </summary>
	public string GetSerif(TutorialDef.SERIF_CAT cat, int Num)
	{
		IList serifList = GetSerifList(cat);
		if (serifList != null && serifList.Count > Num)
		{
			IDictionary dictionary = serifList[Num] as IDictionary;
			if (dictionary != null && dictionary.Contains("serif"))
			{
				return dictionary["serif"] as string;
			}
			return string.Empty;
		}
		Debug.LogWarning("チュートリアル：セリフ文字列を取得できませんでした。");
		return CHARA_ERROR_SERIF;
	}

	/// <summary>
	/// Same lookup as GetSerif, but a missing category or index yields an empty string rather than
	/// an error text.
	/// </summary>
	public string GetVoiceFileName(TutorialDef.SERIF_CAT cat, int Num)
	{
		IList serifList = GetSerifList(cat);
		if (serifList != null && serifList.Count > Num)
		{
			IDictionary dictionary = serifList[Num] as IDictionary;
			if (dictionary != null && dictionary.Contains("voice"))
			{
				return dictionary["voice"] as string;
			}
			return string.Empty;
		}
		Debug.LogWarning("チュートリアル：ヴォイスファイル名を取得できませんでした。");
		return string.Empty;
	}

	public IEnumerator LoadTutorialVoice(List<TutorialDef.SERIF_CAT> cats, EventDelegate.Callback CallBackFinished = null)
	{
		foreach (TutorialDef.SERIF_CAT cat in cats)
		{
			foreach (string voiceFileName in new List<string>
			{
				GetSerifData(cat, 0).voice,
				GetSerifData(cat, 1).voice
			})
			{
				// Key the download callback writes to; a later download with the same name
				// overwrites the earlier clip.
				string Key = voiceFileName;
				AssetLoader.Instance.Download<AudioClip>(voiceFileName + ".unity3d", voiceFileName, delegate(AudioClip temp)
				{
					m_VoiceList[Key] = temp;
				});
				yield return null;
			}
		}
		if (CallBackFinished != null)
		{
			CallBackFinished();
		}
	}

	/// <summary>
	/// Drops the clip references before unloading the sound_se bundles, then frees unreferenced
	/// assets so the cleared clips can be released.
	/// </summary>
	public void UnloadAllVoice()
	{
		m_VoiceList.Clear();
		AssetBundleManager.UnloadAssetBundleAll(new List<string>
		{
			"sound_se"
		});
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Posts an empty form to the status endpoint. The callback runs only if the reply parses with
	/// no error and contains a data object.
	/// </summary>
	public void SyncStatus(EventDelegate.Callback CallBackFinished = null)
	{
		WWWForm form = new WWWForm();
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "tutorial/usertutorial/index", webCallGetstatus, form);
		EventDelegate.Set(onFinishedSyncStatus, CallBackFinished);
	}

	/// <summary>
	/// An empty reply stops here, so the sync callback is never invoked.
	/// </summary>
	public void webCallGetstatus(string text)
	{
		Debug.Log(text);
		if (!(text == string.Empty))
		{
			Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;
			SyncStatus((IDictionary)jsonData);
		}
	}

	/// <summary>
	/// Applies only the fields present in data and leaves the others unchanged. school_type and
	/// tutorial_status arrive as strings and go through int.Parse, so "3" becomes status 3. A
	/// missing error_info counts as success, while a nonzero error_type shows the server message
	/// instead.
	/// </summary>
	public void SyncStatus(IDictionary jsonData)
	{
		if (jsonData == null)
		{
			return;
		}
		Dictionary<string, object> errorInfo = jsonData["error_info"] as Dictionary<string, object>;
		if (errorInfo == null || (long)errorInfo["error_type"] == 0L)
		{
			Dictionary<string, object> data = jsonData["data"] as Dictionary<string, object>;
			if (data != null)
			{
				if (data.ContainsKey("tutorial_clear_date"))
				{
					ClearedFlag = data["tutorial_clear_date"] != null;
				}
				if (data.ContainsKey("school_type"))
				{
					int schoolType = int.Parse((string)data["school_type"]);
					m_SelectSchoolType = (TutorialDef.SCHOOL_TYPE)schoolType;
				}
				if (data.ContainsKey("tutorial_status"))
				{
					int status = int.Parse((string)data["tutorial_status"]);
					Status = (TutorialDef.STATUS)status;
				}
				// A column value of "0" marks that sub-tutorial unread. Any other value, or an
				// absent column, keeps the current bit.
				for (int i = 1; i < 32; i++)
				{
					if (data.ContainsKey(TutorialDef.SUB_TUTORIAL_COLUMN_NAMES[i]) && (string)data[TutorialDef.SUB_TUTORIAL_COLUMN_NAMES[i]] == "0")
					{
						ReadFlags[i] = false;
					}
				}
				EventDelegate.Execute(onFinishedSyncStatus);
			}
		}
		else
		{
			StartCoroutine(AppMgr.SetError((string)errorInfo["message"]));
		}
	}

	/// <summary>
	/// Acts only after the main tutorial is cleared. For an unread sub-tutorial it posts setpass
	/// and sets the bit locally at once, so repeat calls return false without another request.
	/// Returns true only when a request was sent.
	/// </summary>
	public bool SetPass(TutorialDef.SUB_TUTORIAL_TYPE Type)
	{
		if (!ClearedFlag)
		{
			return false;
		}
		if (!GetReadFlags(Type))
		{
			WWWForm form = new WWWForm();
			form.AddField("type", (int)Type);
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "tutorial/usertutorial/setpass", webCallSetpass, form);
			ReadFlags[(int)Type] = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only surfaces server errors; the read bit was already set in SetPass.
	/// </summary>
	public void webCallSetpass(string text)
	{
		Debug.Log(text);
		if (text == string.Empty)
		{
			return;
		}
		Dictionary<string, object> reply = Json.Deserialize(text) as Dictionary<string, object>;
		if (reply != null)
		{
			Dictionary<string, object> errorInfo = reply["error_info"] as Dictionary<string, object>;
			if (errorInfo != null)
			{
				if ((long)errorInfo["error_type"] == 0L)
				{
					Dictionary<string, object> data = reply["data"] as Dictionary<string, object>;
				}
				else
				{
					StartCoroutine(AppMgr.SetError((string)errorInfo["message"]));
				}
			}
		}
	}

	/// <summary>
	/// Sends the new status without changing the local Status, which changes only on the next
	/// SyncStatus.
	/// </summary>
	public void SetStatus(TutorialDef.STATUS status, EventDelegate.Callback onFinished = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("status", (int)status);
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "tutorial/usertutorial/setstatus", webCallSetstatus, form);
		EventDelegate.Set(onFinishedGetStatus, onFinished);
	}

	/// <summary>
	/// Runs the callback for any non-empty reply, including an error reply after the error display
	/// starts or one that fails to parse.
	/// </summary>
	public void webCallSetstatus(string text)
	{
		Debug.Log(text);
		if (text != string.Empty)
		{
			Dictionary<string, object> reply = Json.Deserialize(text) as Dictionary<string, object>;
			if (reply != null)
			{
				Dictionary<string, object> errorInfo = reply["error_info"] as Dictionary<string, object>;
				if (errorInfo != null)
				{
					if ((long)errorInfo["error_type"] == 0L)
					{
						Dictionary<string, object> data = reply["data"] as Dictionary<string, object>;
					}
					else
					{
						StartCoroutine(AppMgr.SetError((string)errorInfo["message"]));
					}
				}
			}
			EventDelegate.Execute(onFinishedGetStatus);
		}
	}

	/// <summary>
	/// Sends the school type without updating m_SelectSchoolType.
	/// </summary>
	public void SetSchoolType(TutorialDef.SCHOOL_TYPE SchoolType, EventDelegate.Callback onFinished = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("school_type", (int)SchoolType);
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "tutorial/usertutorial/selectschool", webCallSelectSchool, form);
		EventDelegate.Set(onFinishedSchoolSelect, onFinished);
	}

	public void webCallBackFirstCreate(string text)
	{
	}

	/// <summary>
	/// Same reply handling as webCallSetstatus, running the school-select callback.
	/// </summary>
	public void webCallSelectSchool(string text)
	{
		Debug.Log(text);
		if (text != string.Empty)
		{
			Dictionary<string, object> reply = Json.Deserialize(text) as Dictionary<string, object>;
			if (reply != null)
			{
				Dictionary<string, object> errorInfo = reply["error_info"] as Dictionary<string, object>;
				if (errorInfo != null)
				{
					if ((long)errorInfo["error_type"] == 0L)
					{
						Dictionary<string, object> data = reply["data"] as Dictionary<string, object>;
					}
					else
					{
						StartCoroutine(AppMgr.SetError((string)errorInfo["message"]));
					}
				}
			}
			EventDelegate.Execute(onFinishedSchoolSelect);
		}
	}

	/// <summary>
	/// Sets ClearedFlag locally before the server confirms, then issues two requests. The first is
	/// the clear call, whose successful reply runs onFinished. The second is a guild creation call
	/// that sends the current m_SelectSchoolType as school_id.
	/// </summary>
	public void SetClearDate(EventDelegate.Callback onFinished = null)
	{
		ClearedFlag = true;
		WWWForm clearForm = new WWWForm();
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "tutorial/usertutorial/clear", webCallClear, clearForm);
		EventDelegate.Set(onFinishedClear, onFinished);
		WWWForm guildForm = new WWWForm();
		guildForm.AddField("user_id", AppMgr.userData.userID);
		guildForm.AddField("school_id", (int)m_SelectSchoolType);
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/firstcreate", webCallBackFirstCreate, guildForm);
		EventDelegate.Set(onFinishedSchoolSelect, onFinished);
	}

	/// <summary>
	/// On success it sends a tracking event only outside develop builds, then runs the clear
	/// callback. On failure it shows the message and skips the callback.
	/// </summary>
	public void webCallClear(string text)
	{
		if (text == string.Empty)
		{
			return;
		}
		Dictionary<string, object> reply = Json.Deserialize(text) as Dictionary<string, object>;
		if (reply != null)
		{
			Dictionary<string, object> errorInfo = reply["error_info"] as Dictionary<string, object>;
			if (errorInfo != null)
			{
				if ((long)errorInfo["error_type"] == 0L)
				{
					if (!AppMgr.GetDevelopBuildEnable())
					{
						Partytrack.sendEvent(51690);
						AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "Partytrack.sendEvent:51690");
					}
					EventDelegate.Execute(onFinishedClear);
				}
				else
				{
					StartCoroutine(AppMgr.SetError((string)errorInfo["message"]));
				}
			}
		}
	}

	/// <summary>
	/// Posts a fixed draw request with gasha_id 1, gasha_lot_id 1 and check_price 0.
	/// </summary>
	public void GoGasha(EventDelegate.Callback CallBackFinished = null)
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("gasha_id", 1);
		wWWForm.AddField("gasha_lot_id", 1);
		wWWForm.AddField("check_price", 0);
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "gasha/gasha", webCallGoGasha, wWWForm);
		EventDelegate.Set(onFinishedGoGasha, CallBackFinished);
	}

	/// <summary>
	/// The callback runs whatever the reply contains.
	/// </summary>
	public void webCallGoGasha(string text)
	{
		GashaMgr.ParseWebCallBackStoneUpdate(text);
		EventDelegate.Execute(onFinishedGoGasha);
	}

	/// <summary>
	/// Types at or beyond the 32-bit length count as read, so SetPass never sends a request for
	/// them.
	/// </summary>
	public bool GetReadFlags(TutorialDef.SUB_TUTORIAL_TYPE Type)
	{
		if (ReadFlags.Length > (int)Type)
		{
			return ReadFlags[(int)Type];
		}
		return true;
	}
}
