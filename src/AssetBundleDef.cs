/// <summary>
/// Maps each bundle kind to its bundle name prefix and its editor resource folder, with all three
/// lists matching by position.
/// </summary>
public class AssetBundleDef
{
	/// <summary>
	/// There are thirteen members and both arrays below hold thirteen entries; a new member needs
	/// an entry appended to each array at the same position.
	/// </summary>
	public enum BundleNameType
	{
		MEMORY_L,
		MEMORY_S,
		MEMORY_CUT,
		CHARA_STAND,
		CHARA_BONDS,
		CHARA_ACTION,
		CHARA_OTHER,
		LIVE_2D,
		BG,
		CHARA_DECK_BONUS,
		EVENT_OP,
        GAHSA_ROLL,
        CHARA_RAID,
	}

	//==================================================
    // バンドル名
    //==================================================
	public static string[] BUNDLE_NAME =
	{
		"charamemory_l_",
		
		"charamemory_s_",
		"charamemory_cut_",
		"charastand_",
		"charabond_",
		"charaaction_",
		"charaother_",
		"live2d_",
		"commonbg_",
		"charadeckbonus_",
		"eventop_",
		"gasharoll_",
		"chararaid_",
	};

	// バンドル名と同じ名前のエディタデフォルトのフォルダへの相対パス
	public static string[] BUNDLE_NAME_EDITOR_DEFAULT_RESOUCE =
	{
		"Chara/CharaMemory/L/",

		"Chara/CharaMemory/S/",
		"Chara/CharaMemory/Cut/",
		"Chara/CharaStand/",
		"Chara/CharaBond/",
		"Chara/CharaAction/",
		"CharaOther/",
		"Live2d/",
		"CommonBG/",
		"Chara/CharaDeckBonus/",
		"EventOP/",
		"GashaRoll/",
		"Chara/CharaRaid/",
	};
}
