// TutorialMgr keeps and reports its status, school and sub-tutorial read flags through the members TutorialDef gives it.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TutorialDefTests
{
	/// <summary>
	/// Each fact builds its own manager on a new GameObject with a WebClient. The WebClient's
	/// queued API count shows whether a call sent a request.
	/// </summary>
	static TutorialMgr NewMgr()
	{
		GameObject go = new GameObject("_TutorialMgrTest");
		TutorialMgr mgr = go.AddComponent<TutorialMgr>();
		mgr.webClient = go.AddComponent<WebClient>();
		return mgr;
	}

	// The shape of user_data.tutorial_result: numbers come as strings.
	static Dictionary<string, object> Reply(object clearDate, TutorialDef.STATUS status, TutorialDef.SCHOOL_TYPE school, Dictionary<TutorialDef.SUB_TUTORIAL_TYPE, string> passes)
	{
		// Enum values are written as their numeric strings, and a null clearDate is passed through
		// unchanged.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "tutorial_clear_date", clearDate },
			{ "tutorial_status", ((int)status).ToString() },
			{ "school_type", ((int)school).ToString() },
		};
		foreach (KeyValuePair<TutorialDef.SUB_TUTORIAL_TYPE, string> pass in passes)
		{
			// Each read flag is stored under the column name at the enum's index in
			// SUB_TUTORIAL_COLUMN_NAMES; "0" reads as unread and "1" as read.
			data[TutorialDef.SUB_TUTORIAL_COLUMN_NAMES[(int)pass.Key]] = pass.Value;
		}
		// An error_type of 0 wraps the data as a reply without an error.
		return new Dictionary<string, object>
		{
			{ "error_info", new Dictionary<string, object> { { "error_type", 0L } } },
			{ "data", data },
		};
	}

	[Fact]
	public void SyncKeepsStatusSchoolAndUnreadFlags()
	{
		TutorialMgr mgr = NewMgr();
		// A null clear date means the main tutorial is still running.
		mgr.SyncStatus(Reply(null, TutorialDef.STATUS.CHECK_MEMORYLIST, TutorialDef.SCHOOL_TYPE.NEKOMA,
			new Dictionary<TutorialDef.SUB_TUTORIAL_TYPE, string> { { TutorialDef.SUB_TUTORIAL_TYPE.GASHA, "0" }, { TutorialDef.SUB_TUTORIAL_TYPE.SHOP, "1" } }));

		Assert.False(mgr.isCleared());
		Assert.Equal(TutorialDef.STATUS.CHECK_MEMORYLIST, mgr.GetStatus());
		Assert.Equal(TutorialDef.SCHOOL_TYPE.NEKOMA, mgr.m_SelectSchoolType);
		Assert.Equal("NEKOMA", mgr.m_SelectSchoolType.ToString());	// names traininglist_NEKOMA.json
		Assert.False(mgr.GetReadFlags(TutorialDef.SUB_TUTORIAL_TYPE.GASHA));
		Assert.True(mgr.GetReadFlags(TutorialDef.SUB_TUTORIAL_TYPE.SHOP));
		Assert.True(mgr.GetReadFlags(TutorialDef.SUB_TUTORIAL_TYPE.FRIEND));	// not reported: stays read

		// Sub-tutorials are not passed while the main tutorial runs.
		Assert.False(mgr.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.GASHA));
		Assert.False(mgr.GetReadFlags(TutorialDef.SUB_TUTORIAL_TYPE.GASHA));
		// A refused pass leaves the flag unread and queues no request.
		Assert.Equal(0, mgr.webClient.getApiStackCount());

		// The status sent to the server is reported only after the next sync.
		mgr.SetStatus(TutorialDef.STATUS.CHECK_MEMBERLIST);
		// One request is queued, yet GetStatus still returns the synced value.
		Assert.Equal(1, mgr.webClient.getApiStackCount());
		Assert.Equal(TutorialDef.STATUS.CHECK_MEMORYLIST, mgr.GetStatus());
	}

	[Fact]
	public void SetPassMarksAnUnreadFlagOnceAfterClear()
	{
		TutorialMgr mgr = NewMgr();
		// A non-null clear date marks the tutorial cleared, which lets SetPass act.
		mgr.SyncStatus(Reply("2016-04-01 10:00:00", TutorialDef.STATUS.CHECK_TEAMORA, TutorialDef.SCHOOL_TYPE.AOBA,
			new Dictionary<TutorialDef.SUB_TUTORIAL_TYPE, string> { { TutorialDef.SUB_TUTORIAL_TYPE.GUILD, "0" } }));

		Assert.True(mgr.isCleared());
		Assert.False(mgr.GetReadFlags(TutorialDef.SUB_TUTORIAL_TYPE.GUILD));
		Assert.True(mgr.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.GUILD));
		Assert.True(mgr.GetReadFlags(TutorialDef.SUB_TUTORIAL_TYPE.GUILD));
		// The first pass queues one request. A second pass on the now-read flag returns false and
		// queues nothing more.
		Assert.Equal(1, mgr.webClient.getApiStackCount());
		Assert.False(mgr.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.GUILD));
		Assert.Equal(1, mgr.webClient.getApiStackCount());
	}

	[Fact]
	public void SerifIsLookedUpByCategoryKey()
	{
		TutorialMgr mgr = NewMgr();
		// The serif JSON maps a category key to a list of entries, each with a serif and a voice.
		mgr.SetSerifText("{\"" + TutorialDef.SERIF_CAT_KEYS[(int)TutorialDef.SERIF_CAT.HOME] + "\":[{\"serif\":\"line0\",\"voice\":\"v0\"}]}");
		Assert.Equal("line0", mgr.GetSerif(TutorialDef.SERIF_CAT.HOME, 0));
		Assert.Equal("v0", mgr.GetVoiceFileName(TutorialDef.SERIF_CAT.HOME, 0));
		// An index past the end of the list, or a category absent from the JSON, yields
		// CHARA_ERROR_SERIF.
		Assert.Equal(TutorialDef.CHARA_ERROR_SERIF, mgr.GetSerif(TutorialDef.SERIF_CAT.HOME, 1));
		Assert.Equal(TutorialDef.CHARA_ERROR_SERIF, mgr.GetSerif(TutorialDef.SERIF_CAT.GASHA, 0));
	}
}
