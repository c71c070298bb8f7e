using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// キャラのデータ。
/// </summary>
public class CharaData {

	/// <summary>
	/// ユーザーが所有するキャラクターID
	/// </summary>
	public int userCharaId;

	/// <summary>
	/// マスターで定義されたキャラクターのID
	/// </summary>
	public int masterCharaId;

	/// <summary>
	/// 学校
	/// </summary>
	public int schoolType = 1;

	/// <summary>
	/// パートナーのID
	/// </summary>
	public int partnerId;

	/// <summary>
	/// 名字
	/// </summary>
	public string familyName;

	/// <summary>
	/// 名前
	/// </summary>
	public string firstName;

	/// <summary>
	/// プレイヤー番号
	/// </summary>
	public int player;

	/// <summary>
	/// 衣装に使う記憶
	/// </summary>
	public MemoryData DressMemory;

	/// <summary>
	/// 総合ステータス
	/// </summary>
	public Character.Status totalStatus = new Character.Status();							//総合ステータス

	/// <summary>
	/// キャラクターのステータス
	/// </summary>
	public Character.Status statusCharacter = new Character.Status();		//キャラクターのステータス

	/// <summary>
	/// 記憶ステータス合計。
	/// </summary>
	public Character.Status statusMemory = new Character.Status();			//記憶ステータス合計

	/// <summary>
	/// キャラクターの初期値
	/// </summary>
	public Character.Status firstStatus = new Character.Status();

	/// <summary>
	/// 絆データのリスト。
	/// キーはid
	/// </summary>
	public Dictionary<int,BondData> BondDataList = new Dictionary<int, BondData>();

	/// <summary>
	/// 記憶IDリスト。
	/// </summary>
	public List<int> MemoryIDList = new List<int>();

	/// <summary>
	/// キャラクターの局面の位置。コートとか、ベンチとか。
	/// </summary>
	public BattleDef.CharaPos position;


	/// <summary>
	/// キャラクターのベンチでの座る位置
	/// </summary>
	public BattleDef.StandCharaPosType nowStandPos = BattleDef.StandCharaPosType.MAX;

	/// <summary>
	/// キャプテンかどうか
	/// </summary>
	public bool isCaptain;

	/// <summary>
	/// 利き手
	/// </summary>
	public Character.HandType handType = Character.HandType.RIGHT;

	/// <summary>
	/// この子の扱い。編成などに用いる。
	/// </summary>
	public TeamOrganizeDef.TeamClass teamClass = TeamOrganizeDef.TeamClass.OUT;

	/// <summary>
	/// 相手メモリー
	/// </summary>
	public List<MemoryData> enemyMemoryDataList = new List<MemoryData>();
	
	/// <summary>
	/// 装備開放済記憶可能数
	/// </summary>
	public int memoryEquipmentCount = 5;
	
	/// <summary>
	/// 装備開放記憶必要アイテムリスト
	/// </summary>
	public Dictionary<int, List<CharacterDetailDef.EquipmentReleaseNeedItem>> equipmentReleaseNeedItemList = new Dictionary<int, List<CharacterDetailDef.EquipmentReleaseNeedItem>>();

	/// <summary>
	/// コンストラクター
	/// </summary>
	public CharaData () {
	}

	/// <summary>
	/// copy用コンストラクター
	/// </summary>
	/// <param name="data">データ</param>
	public CharaData( CharaData data) {
		// Copy constructor. Value fields are copied, but the collections and status objects below
		// are assigned by reference.
		userCharaId = data.userCharaId;
		masterCharaId = data.masterCharaId;
		partnerId = data.partnerId;

		schoolType = data.schoolType;

		familyName = data.familyName;
		firstName = data.firstName;

		player = data.player;
		teamClass = data.teamClass;

		// If Character.Status is a class, both CharaData objects share these instances.
		totalStatus = data.totalStatus;
		statusMemory = data.statusMemory;

		// The bond dictionary and memory ID list are shared, not cloned. Adding or removing
		// entries on the copy changes the source too.
		BondDataList = data.BondDataList;
		MemoryIDList = data.MemoryIDList;

		DressMemory = data.DressMemory;
		statusCharacter = data.statusCharacter;
		memoryEquipmentCount = data.memoryEquipmentCount;

		// firstStatus, enemyMemoryDataList and equipmentReleaseNeedItemList are not copied
		// and keep their defaults.
		position = data.position;

		nowStandPos = data.nowStandPos;
		isCaptain = data.isCaptain;

		handType = data.handType;
	}

	/// <summary>
	/// ライブ２Ｄのアセット名称を取得する。
	/// </summary>
	/// <returns>ライブ2Dのアセット名称</returns>
	public string GetLive2DAssetName() {
		// With a dress memory the asset name gets a dress suffix. For example, chara 7 with dress
		// 12 gives "007_012", and without a dress it gives "007".
		if( DressMemory != null) {
			int dressid = DressMemory.getDressId( this.masterCharaId);
			return this.masterCharaId.ToString( "000") + "_" + dressid.ToString("000");
		} else {
			return this.masterCharaId.ToString( "000");
		}
		
	}
}
