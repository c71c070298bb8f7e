/*
 * Holds one side of a volleyball battle. battleInit builds character icons and the members
 * dictionary, keyed by stand position, from the local user's main team when no JSON is given, or
 * from the JSON member list for the enemy. Score, set count and tension live here too, each tied
 * to scoreboard labels. Rotation, libero, pinch-server and bench swaps all change members through
 * charaPosChange, which keeps each key and its character's nowStandPos in step. Rally selectors
 * pick receivers, tossers, spikers and blockers from members, filtered by battleMgr.isActionSprite
 * and bond points. battleInit must run first, because it sets the static battleMgr and caches the
 * UI labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// チーム.
/// </summary>
public class Team
{
    /// <summary>
    /// チームのタイプ.
    /// </summary>
    public BattleDef.TeamType type;

    /// <summary>
    /// リーダーキャラID.
    /// </summary>
    public int leaderCharaID;

    /// <summary>
    /// リーダーの叫び名前.
    /// </summary>
    public string leaderShout = string.Empty;

    /// <summary>
    /// リーダー.
    /// </summary>
    public ASSET leaderShoutAsset;

    /// <summary>
    /// チーム名.
    /// </summary>
    public string teamName = string.Empty;

    /// <summary>
    /// プレイヤー名.
    /// </summary>
    public string playerName = string.Empty;

    /// <summary>
    /// 現在の点数.
    /// </summary>
    public int nowPoint;

    /// <summary>
    /// セットを取った数.
    /// </summary>
    public int mySetCount;

    /// <summary>
    /// キャラID.
    /// </summary>
    public Dictionary<BattleDef.StandCharaPosType, int> memberIDList = new Dictionary<BattleDef.StandCharaPosType, int>();

    /// <summary>
    /// キャラクター.
    /// </summary>
    public Dictionary<BattleDef.StandCharaPosType, Character> members = new Dictionary<BattleDef.StandCharaPosType, Character>();

    /// <summary>
    /// セッター.
    /// </summary>
    public List<Character> setter = new List<Character>();

    /// <summary>
    /// チームに属するオブジェクト（SpriteRendererと子要素）.
    /// </summary>
    GameObject teamObj;

    /// <summary>
    /// マッチポイントオブジェクト.
    /// </summary>
    UILabel macthPointObj;

    /// <summary>
    /// 現在の点数.
    /// </summary>
    UILabel nowPointLabel;

    /// <summary>
    /// セットを取った数.
    /// </summary>
    UILabel getSetCountLabel;

    /// <summary>
    /// テンションゲージ.
    /// </summary>
    private float tension;

    /// <summary>
    /// テンションスライダー.
    /// </summary>
    public ProgressUpdateBar tensionSlider;

    /// <summary>
    /// バトル中チアサポートのコスト.
    /// </summary>
    public int supportCount;

    /// <summary>
    /// チームの能力.
    /// </summary>
    public Character.Status teamStatus;

    /// <summary>
    /// ベンチ交代設置.
    /// </summary>
    private Character pinchSeverChangeCharaData;

    /// <summary>
    /// 控えサーバー用のキャラクターデータ.
    /// </summary>
    private Character pinchServerCharaData;

    /// <summary>
    /// リベロシステム状態フラグ.
    /// </summary>
    private bool isLiberoIn;

    /// <summary>
    /// バトルマネージャー.
    /// </summary>
    static BattleMgr battleMgr;

    /// <summary>
    /// ボンドエフェクトリスト.
    /// </summary>
    List<BondsEffect> bondsLineList = new List<BondsEffect>();

    /// <summary>
    /// 戦闘用の初期化処理.
    /// </summary>
    /// <param name="mgr">戦闘管理クラス.</param>
    /// <param name="_jsonTeamDictionary">チームデータ.</param>
    public void battleInit(BattleMgr mgr, IDictionary _jsonTeamDictionary, string _teamObjName)
    {
        // battleMgr is static, so every Team shares it, and whichever team ran battleInit last
        // decides the manager used by all later selection and pinch-server calls.
        battleMgr = mgr;

        // スコアボードの情報.
        GameObject scoreboardObj = GameObject.Find("UI Root/BattleObjectNGUI/Scoreboard/" + _teamObjName).gameObject;
        // The labels and slider are found once and cached here. upPoint, upSetCount, resetSetEnd
        // and the match point methods write to them without looking them up again, so those calls
        // need battleInit to have run.
        macthPointObj = scoreboardObj.transform.FindChild("MacthPointLabel").GetComponent<UILabel>();
        nowPointLabel = scoreboardObj.transform.FindChild("NowPoint").GetComponent<UILabel>();
        getSetCountLabel = scoreboardObj.transform.FindChild("getSetNum").GetComponent<UILabel>();
        tensionSlider = scoreboardObj.transform.FindChild("TensionSlider").GetComponent<ProgressUpdateBar>();
        // Tension is zeroed before the default is added, so the slider animates from 0 up to
        // TEAM_TENSION_NUM_DEFAULT, and updateTension's clamp keeps the result between 0 and
        // TEAM_TENSION_NUM_MAX.
        tension = 0.0f;
        updateTension(BattleDef.TEAM_TENSION_NUM_DEFAULT);

        // 立ち位置オブジェクト.
        teamObj = GameObject.Find("UI Root/BattleObjectNGUI/CourtPanel/CourtSprite/" + _teamObjName).gameObject;

        // The counters are reset here, so calling battleInit again on the same instance starts
        // from zero points, zero sets and zero support cost.
        this.supportCount = 0;
        this.mySetCount = 0;
        this.nowPoint = 0;

        // 初期によく使う変数を初期化しとく.
        members.Clear();
        // Dictionary.Add below throws on a duplicate key, so these collections must be emptied
        // before a repeated battleInit adds every position again.
        setter.Clear();
        memberIDList.Clear();

        // 背番号1番から始まる.
        BattleDef.StandCharaPosType standingPos = BattleDef.StandCharaPosType.POSITION1;

        // チームタイプがMY_TEAMなら.
        if (_jsonTeamDictionary == null)
        {
            // A null JSON dictionary selects the local player's side; any non-null dictionary
            // builds the enemy team instead.
            this.type = BattleDef.TeamType.MY_TEAM;

            // チーム情報.
            this.teamName = AppMgr.userData.teamName;
            this.playerName = AppMgr.userData.userName;

            // 現在のチームデータ取得.
            List<int> memberList = new List<int>();

            // The first team whose teamNo equals mainTeamNo supplies the member IDs and the
            // leader, and the loop stops at that match.
            foreach (var teamData in AppMgr.teamDataList)
            {
                if (teamData.teamNo == AppMgr.userData.mainTeamNo)
                {
                    memberList = teamData.charaIDList;
                    this.leaderCharaID = teamData.leaderCharaId;
                    break;
                }
            }

            // When no team matched, or the matched team lists no members, the first entry of
            // teamDataList is used and mainTeamNo is rewritten to point at it, so later reads of
            // mainTeamNo agree with what was built. An empty teamDataList would throw here.
            if (memberList.Count <= 0)
            {
                memberList = AppMgr.teamDataList[0].charaIDList;
                AppMgr.userData.mainTeamNo = AppMgr.teamDataList[0].teamNo;
                this.leaderCharaID = AppMgr.teamDataList[0].leaderCharaId;
            }

            // List order fixes placement: the first ID goes to POSITION1 and each later one to the
            // next stand position through standingPos++ at the end of the loop. An ID of 0 still
            // uses up a position, as an empty slot.
            foreach (int val in memberList)
            {
                // Empty slots keep a freshly constructed CharaData, so charaDataList is only
                // looked up for non-zero IDs.
                CharaData charaData = new CharaData();
                if (val != 0)
                {
                    charaData = AppMgr.charaDataList[val];
                }

                // メンバーのアイコンプレハブを生成.
                CharacterBattleIcon charaBattleIcon = CharacterBattleIcon.createCharacterBattleIcon(teamObj.transform);

                // 立ち位置の設定.
                charaBattleIcon.transform.localPosition = BattleDef.STANDING_CHARA_POS[(int)standingPos];

                // スクリプトタイプ設定（MyTeam or YourTeam）.
                charaBattleIcon.tag = BattleDef.TEAM_TYPE_TXT[(int)this.type];

                // The Character component sits on the icon prefab; its team link is set before
                // character.battleInit runs.
                Character character = charaBattleIcon.GetComponent<Character>();
                character.team = this;

                // キャラ初期化処理.
                character.battleInit();

                // firstPos is the slot that resetRotation and setTimePos restore a member to; here
                // it becomes the slot the member was built in.
                character.firstPos = BattleDef.StandCharaPosType.POSITION1;
                character.firstPos = standingPos;

                // チームの種類よってリボンの色を変える.
                character.setSpriteTeamType(BattleDef.TeamType.MY_TEAM);

                // Tapping the icon calls mgr.tapCharaIconMiniGame. The first parameter of the
                // first onClick delegate is then bound to this Character, so the handler receives
                // the tapped character.
                UIButton button = charaBattleIcon.GetComponent<UIButton>();
                button.onClick.Add(new EventDelegate(mgr, "tapCharaIconMiniGame"));
                EventDelegate.Parameter param = button.onClick[0].parameters[0];
                param.obj = character;

                // キャラが空でない場合.
                if (charaData.userCharaId != 0)
                {
                    // The test above reads the local charaData, which is a fresh CharaData for an
                    // empty slot, so only real characters get their data, action keys, label,
                    // setter registration and gauge sprite.
                    character.setCharaData(charaData);

                    // For each action type from SERVE through EXTRA inclusive, an integer key is
                    // built by appending the two-digit action value to the master ID's digits. For
                    // example, master ID 12 with action value 3 gives "12" + "03", parsed as 1203,
                    // which is passed to mgr.scriptAnalysisTouchActionPos.
                    for (BattleDef.ActionType i = BattleDef.ActionType.SERVE; i <= BattleDef.ActionType.EXTRA; i++)
                    {
                        mgr.scriptAnalysisTouchActionPos(int.Parse(character.charaData.masterCharaId.ToString() + ((int)i).ToString("00")));
                    }

                    // The bust-up sprite name that follows is the master ID padded to three
                    // digits, so 7 becomes "007"; the later "d3" call produces the same string for
                    // all members.
                    charaBattleIcon.charaLabel.text = character.charaData.familyName;

                    // バストアップ.
                    character.charaBattleIconScript.setBustUpSprite(character.charaData.masterCharaId.ToString("000"));

                    // Setters are appended in stand-position order; in this class the setter list
                    // is only appended to and cleared.
                    if (character.charaData.position == BattleDef.CharaPos.S)
                    {
                        setter.Add(character);
                    }

                    character.charaBattleIconScript.setGaugeSprite(this.type);


                }

                // 空の場合非表示状態に.
                if (character.charaData.userCharaId <= 0)
                {
                    // Empty slots stay in members so that every position key exists. All their
                    // child objects are hidden, the BoxCollider is disabled so the icon cannot be
                    // tapped, and the magnet sprite is turned off.
                    for (int i = 0; i < charaBattleIcon.transform.childCount; i++)
                        charaBattleIcon.transform.GetChild(i).gameObject.SetActive(false);

                    charaBattleIcon.GetComponent<BoxCollider>().enabled = false;

                    charaBattleIcon.isMagnetSprite = false;
                }

                // memberIDList records the user character ID for each starting slot, 0 for an
                // empty one; statusClac later passes all these values to TeamData.calcStatus.
                character.charaData.nowStandPos = standingPos;
                memberIDList.Add(standingPos, character.charaData.userCharaId);

                // バストアップの更新処理.
                character.charaBattleIconScript.setBustUpSprite(character.charaData.masterCharaId.ToString("d3"));

                // getStandPosType turns the exact stand position into a category. Every case
                // except default adds the member, so members ends with one entry per list element
                // unless a category is unknown.
                switch (Character.getStandPosType(character.charaData.nowStandPos))
                {
                    case BattleDef.CharaPosType.FORWARD:
                    case BattleDef.CharaPosType.BACKWARD:
                        {
                            // しっぽを切り替える.
                            if (this.type == BattleDef.TeamType.MY_TEAM)
                            {
                                // The magnet tail sprite is magnet_01 for the player's team and
                                // magnet_03 for the enemy.
                                character.charaBattleIconScript.setIconSprite("magnet_01");
                            }
                            else
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_03");
                            }

                            // 前衛選手.
                            this.members.Add(standingPos, character);

                            break;
                        }
                    case BattleDef.CharaPosType.BENCH:
                        {
                            // しっぽを切り替える.
                            if (this.type == BattleDef.TeamType.MY_TEAM)
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_01");
                            }
                            else
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_03");
                            }

                            // 控え選手.
                            this.members.Add(standingPos, character);

                            // Bench icons start at BENCH_CHARA_SIZE; charaPosChange and setTimePos
                            // change this scale when a bench member moves or the set-time layout
                            // is shown.
                            character.transform.localScale = BattleDef.BENCH_CHARA_SIZE;

                            break;
                        }
                    case BattleDef.CharaPosType.LIBERO:
                        {
                            // The libero slot uses its own tail sprite: magnet_04 for the enemy
                            // and magnet_02 otherwise.
                            if (this.type == BattleDef.TeamType.ENEMY_TEAM)
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_04");
                            }
                            else
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_02");
                            }

                            this.members.Add(standingPos, character);

                            break;
                        }
                    case BattleDef.CharaPosType.SUPPORT:
                        {
                            // supportCount counts only filled support slots; empty ones still
                            // occupy a SUPPORT position.
                            if (character.charaData.userCharaId != 0)
                            {
                                supportCount++;
                            }

                            // サポートユニット.
                            character.transform.localScale = BattleDef.BENCH_CHARA_SIZE;
                            this.members.Add(standingPos, character);

                            break;
                        }
                    default:
                        {
                            // An unknown category is only logged. That member is not added to
                            // members, although its ID was already recorded in memberIDList.
                            AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[battleInit] unkwnown PositionType" + Character.getStandPosType(character.charaData.nowStandPos));
                            break;
                        }
                }

                // Incrementing the enum moves to the next stand position, and STANDING_CHARA_POS
                // is indexed by that integer value, so the member list cannot be longer than that
                // table.
                standingPos++;
            }
        }
        else // 相手チーム.
        {
            // The enemy side reads teamName, playerName, leader_chara_id and total_param from the
            // JSON; Convert.ToInt32 accepts whichever boxed numeric type the parser produced.
            this.type = BattleDef.TeamType.ENEMY_TEAM;

            // チーム情報.            
            this.teamName = (string)_jsonTeamDictionary["teamName"];
            this.playerName = (string)_jsonTeamDictionary["playerName"];
            this.leaderCharaID = Convert.ToInt32(_jsonTeamDictionary["leader_chara_id"]);
            this.teamStatus.totalPower = Convert.ToInt32(_jsonTeamDictionary["total_param"]);

            // Each JSON member maps to consecutive stand positions exactly as in the player
            // branch, but is placed with STANDING_CHARA_POS_ENEMY.
            foreach (IDictionary val in (IList)_jsonTeamDictionary["member"])
            {
                // メンバーのアイコンプレハブを生成.
                CharacterBattleIcon charaBattleIcon = CharacterBattleIcon.createCharacterBattleIcon(teamObj.transform);
                charaBattleIcon.transform.localPosition = BattleDef.STANDING_CHARA_POS_ENEMY[(int)standingPos];

                // スクリプトタイプ設定（MyTeam or YourTeam）.
                charaBattleIcon.tag = BattleDef.TEAM_TYPE_TXT[(int)this.type];

                Character character = charaBattleIcon.GetComponent<Character>();
                character.team = this;

                // キャラの初期化処理.
                character.battleInit();

                // 反転処理.
                character.charaBattleIconScript.rotaTweenReverseZ();

                // nowStandPos is written before setCharaJson and again after it, so the switch
                // below reads standingPos whatever the JSON load leaves in charaData.
                character.charaData.nowStandPos = standingPos;

                character.firstPos = BattleDef.StandCharaPosType.POSITION1;
                character.firstPos = standingPos;

                // チームの種類よってリボンの色を変える.
                character.setSpriteTeamType(BattleDef.TeamType.ENEMY_TEAM);

                // setCharaJson has to come before the action-key loop and the sprite calls,
                // because they all read charaData fields such as masterCharaId.
                character.setCharaJson(val);

                // Unlike the player branch, this registration runs before the empty-slot check, so
                // it is not limited to filled slots.
                for (BattleDef.ActionType i = BattleDef.ActionType.SERVE; i <= BattleDef.ActionType.EXTRA; i++)
                {
                    mgr.scriptAnalysisTouchActionPos(int.Parse(character.charaData.masterCharaId.ToString() + ((int)i).ToString("00")));
                }

                // Empty enemy slots are hidden the same way as the player's, and are also scaled
                // to zero.
                if (character.charaData.userCharaId <= 0)
                {
                    for (int i = 0; i < charaBattleIcon.transform.childCount; i++)
                        charaBattleIcon.transform.GetChild(i).gameObject.SetActive(false);

                    charaBattleIcon.GetComponent<BoxCollider>().enabled = false;

                    charaBattleIcon.isMagnetSprite = false;

                    charaBattleIcon.transform.localScale = Vector3.zero;
                }

                // キャラ名.
                charaBattleIcon.charaLabel.text = character.charaData.familyName;

                // バストアップ.
                character.charaBattleIconScript.setBustUpSprite(character.charaData.masterCharaId.ToString("d3"));

                if (character.charaData.position == BattleDef.CharaPos.S)
                {
                    setter.Add(character);
                }

                character.charaBattleIconScript.setGaugeSprite(this.type);

                memberIDList.Add(standingPos, character.charaData.userCharaId);

                character.charaData.nowStandPos = standingPos;

                // バストアップの更新処理.
                character.charaBattleIconScript.setBustUpSprite(character.charaData.masterCharaId.ToString("d3"));

                switch (Character.getStandPosType(character.charaData.nowStandPos))
                {
                    case BattleDef.CharaPosType.FORWARD:
                    case BattleDef.CharaPosType.BACKWARD:
                        {
                            // しっぽを切り替える.
                            if (this.type == BattleDef.TeamType.MY_TEAM)
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_01");
                            }
                            else
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_03");
                            }

                            // 前衛選手.
                            this.members.Add(standingPos, character);

                            break;
                        }
                    case BattleDef.CharaPosType.BENCH:
                        {
                            // しっぽを切り替える.
                            if (this.type == BattleDef.TeamType.MY_TEAM)
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_01");
                            }
                            else
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_03");
                            }

                            // 控え選手.
                            character.transform.localScale = BattleDef.BENCH_CHARA_SIZE;
                            this.members.Add(standingPos, character);

                            break;
                        }
                    case BattleDef.CharaPosType.LIBERO:
                        {
                            if (this.type == BattleDef.TeamType.ENEMY_TEAM)
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_04");
                            }
                            else
                            {
                                character.charaBattleIconScript.setIconSprite("magnet_02");
                            }

                            this.members.Add(standingPos, character);

                            break;
                        }
                    case BattleDef.CharaPosType.SUPPORT:
                        {
                            if (character.charaData.userCharaId != 0)
                            {
                                supportCount++;
                            }

                            // サポートユニット.
                            character.transform.localScale = BattleDef.BENCH_CHARA_SIZE;
                            this.members.Add(standingPos, character);
                            break;
                        }
                    default:
                        {
                            AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[battleInit] unkwnown PositionType" + Character.getStandPosType(character.charaData.nowStandPos));
                            break;
                        }
                }

                standingPos++;
            }
        }

        // メンバー同士の絆データを用意する.
        foreach (var mem1 in this.members.Values)
        {
            // Every ordered pair of members gets a 0-point BondData unless one already exists, and
            // this includes each member paired with itself. Entries are keyed by userCharaId, so
            // all empty slots (ID 0) share a single key in each list. With n members this makes n
            // × n checks.
            foreach (var mem2 in this.members.Values)
            {
                if (!mem1.charaData.BondDataList.ContainsKey(mem2.charaData.userCharaId))
                {
                    BondData bondData = new BondData();
                    bondData.charaId = mem1.charaData.userCharaId;
                    bondData.partnerId = mem2.charaData.userCharaId;
                    bondData.point = 0;
                    mem1.charaData.BondDataList[mem2.charaData.userCharaId] = bondData;
                }
            }
        }

        // チーム名とか.
        scoreboardObj.transform.FindChild("Name").GetComponent<UILabel>().text = this.teamName;
        scoreboardObj.transform.FindChild("PlayerName").GetComponent<UILabel>().text = this.playerName;
    }

    /// <summary>
    /// 絆が高い二人を返す.
    /// </summary>
    public List<Character> highBonds()
    {
        // getPoint starts at -1, so a first bond worth 0 points still qualifies. Later bonds must
        // be strictly higher, so ties keep the pair found first.
        int getPoint = -1;
        List<Character> result = new List<Character>();

        // Only partners whose IDs belong to current members count, plus the ID recorded for the
        // LIBERO slot in memberIDList. memberIDList must contain a LIBERO key, or this lookup
        // throws.
        List<int> charaIDList = new List<int>();
        foreach (Character mem in this.members.Values)
        {
            charaIDList.Add(mem.charaData.userCharaId);
        }
        charaIDList.Add(this.memberIDList[BattleDef.StandCharaPosType.LIBERO]);

        foreach (var mem in this.members.Values)
        {
            foreach (var bonds in mem.charaData.BondDataList)
            {
                if (getPoint < bonds.Value.point)
                {
                    foreach (int charaID in charaIDList)
                    {
                        if (charaID == bonds.Key)
                        {
                            getPoint = bonds.Value.point;
                            // A better bond replaces the whole result: first the owning member,
                            // then the member with the partner's userCharaId. A member's bond with
                            // itself is not excluded, so one character can fill both entries. A
                            // partner found only through memberIDList can leave a single entry.
                            result.Clear();
                            result.Add(mem);

                            foreach (var mem2 in this.members.Values)
                            {
                                if (mem2.charaData.userCharaId == bonds.Key)
                                {
                                    result.Add(mem2);
                                    break;
                                }
                            }

                            break;
                        }
                    }
                }
            }
        }

        // An empty list is returned only when no member has a bond entry keyed by one of the
        // listed IDs.
        return result;
    }

    /// <summary>
    /// 平均絆値.
    /// </summary>
    /// <returns>The bonds.</returns>
    /// <param name="IDList">ボンドを足す条件となる人のリスト.</param>
    public float averageBonds(Dictionary<int, bool> IDList)
    {
        // The average covers only ordered pairs where both IDs are keys of IDList and the two IDs
        // differ. For example, IDList {10, 20} with bond 10→20 = 4 and 20→10 = 6 gives (4 + 6) / 2
        // = 5.0.
        float result = 0.0f;
        int cunt = 0;
        int sumBonds = 0;

        foreach (var mem in this.members.Values)
        {
            if (!IDList.ContainsKey(mem.charaData.userCharaId))
            {
                continue;
            }

            foreach (var bonds in mem.charaData.BondDataList)
            {
                if (!IDList.ContainsKey(bonds.Key))
                {
                    continue;
                }

                if (mem.charaData.userCharaId == bonds.Key)
                {
                    continue;
                }

                cunt++;
                sumBonds += bonds.Value.point;
            }
        }

        // A zero count, or a total of zero or less, returns 0, so a negative bond sum is reported
        // as 0 rather than as a negative average.
        if (cunt != 0 && sumBonds > 0)
        {
            result = (float)sumBonds / (float)cunt;
        }

        return result;
    }

    /// <summary>
    /// セットの取り合いの時にサーブする選手.
    /// </summary>
    public Character getServeMem()
    {

        // The server is whoever occupies POSITION1; the indexer throws if that key is missing.
        return members[BattleDef.StandCharaPosType.POSITION1];
    }

    /// <summary>
    /// セット開始前にキャラクターのデータを入れておく.
    /// </summary>
    public void setPinchServerCharaData(Character charaData)
    {
        // The stored candidate is what pinchServerStart swaps in; it stays set until
        // pinchServerEnd or pinchServerBack clears it.
        this.pinchServerCharaData = charaData;
    }

    /// <summary>
    /// 控えサーバー.
    /// </summary>
    /// <returns>True:控えサーバーが発動可能.</returns>
    public bool getPinchServerCharaData()
    {
        // The method returns availability, not a character. It gives false when the current
        // POSITION1 player has already been substituted. Otherwise it gives true if any
        // bench-category member holds a PINCH_SERVE skill and has not been substituted.
        bool result = false;

        Character server = this.members[BattleDef.StandCharaPosType.POSITION1];

        // すでに交代済みだったら.
        if (server.isCharaChange)
        {
            return result;
        }

        foreach (var chara in this.members.Values)
        {
            BattleDef.CharaPosType pos = Character.getStandPosType(chara.charaData.nowStandPos);
            switch (pos)
            {
                case BattleDef.CharaPosType.BENCH:
                    {
                        foreach (Skill skill in chara.skillList)
                        {
                            if (skill.actionType == BattleDef.ActionType.PINCH_SERVE)
                            {
                                if (!chara.isCharaChange)
                                {
                                    result = true;
                                    // This break leaves only the skill loop. The member loop keeps
                                    // running, but result cannot go back to false.
                                    break;
                                }
                            }
                        }
                        break;
                    }
                case BattleDef.CharaPosType.FORWARD:
                case BattleDef.CharaPosType.BACKWARD:
                case BattleDef.CharaPosType.LIBERO:
                case BattleDef.CharaPosType.SUPPORT:
                    {
                        break;
                    }
                default:
                    {
                        // Categories other than bench are ignored; an unknown one is only logged.
                        AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[getServeMem] unkwnown charaPosType" + pos);
                        break;
                    }
            }
        }

        return result;
    }

    /// <summary>
    /// 控えサーバー開始.
    /// </summary>
    public void pinchServerStart()
    {
        // Without a candidate from setPinchServerCharaData there is nothing to start.
        if (this.pinchServerCharaData == null)
        {
            return;
        }

        // 元に戻す用のキャラクタデータを控えておく.
        this.pinchSeverChangeCharaData = this.members[BattleDef.StandCharaPosType.POSITION1];
        // The POSITION1 player was saved just before, because this swap replaces that key's
        // occupant; pinchServerBack returns the saved player. The candidate moves into the
        // server's slot with coroutines stopped and normal court coordinates, and the server takes
        // the candidate's old slot.
        charaPosChange(this.pinchSeverChangeCharaData.charaData.nowStandPos, this.pinchServerCharaData, false, true, true);
    }

    /// <summary>
    /// 控えサーバー終了.
    /// </summary>
    public void pinchServerEnd()
    {
        if (this.pinchServerCharaData == null)
        {
            return;
        }

        // Both players are marked as substituted first, so getPinchServerCharaData will not offer
        // this swap again until resetCharaChangeData clears the flags. pinchServerStart must have
        // run, because the saved server is read here.
        this.pinchSeverChangeCharaData.isCharaChange = true;
        this.pinchServerCharaData.isCharaChange = true;
        // pinchServerBack still reads battleMgr.originalServeChara, so the manager's pinch-server
        // fields are cleared only after it returns.
        this.pinchServerBack();
        this.pinchSeverChangeCharaData = null;
        this.pinchServerCharaData = null;
        battleMgr.originalServeChara = null;
        battleMgr.nowSearchPichServePos = BattleDef.StandCharaPosType.POSITION1;
    }

    /// <summary>
    /// 控えサーバー時のサーバー交代.
    /// </summary>
    public Character pinchServerBack()
    {
        // Returns null when no pinch-server swap is in progress.
        if (pinchSeverChangeCharaData == null)
        {
            return null;
        }

        // キャラクター表裏で立ち位置が違うので一旦使う.
        charaPosChange(battleMgr.originalServeChara.charaData.nowStandPos, this.members[BattleDef.StandCharaPosType.POSITION1], false, true, true);
        // The current POSITION1 player was just swapped to wherever battleMgr.originalServeChara
        // now stands, and that slot's occupant came to POSITION1, so originalServeChara must be
        // set. Both pinch-server fields are then cleared, so a second call returns null. The
        // caller receives the player replaced at the start.
        Character result = this.pinchSeverChangeCharaData;
        this.pinchSeverChangeCharaData = null;
        this.pinchServerCharaData = null;

        return result;
    }

    /// <summary>
    /// チームのキャラ.表裏全部ここからデータを取らせる.
    /// </summary>
    /// <returns>The member.</returns>
    /// <param name="pos">Position.</param>
    public Character getMember(BattleDef.StandCharaPosType pos)
    {
        // Unlike direct indexing elsewhere, a missing position returns null here instead of
        // throwing.
        if (!this.members.ContainsKey(pos))
        {
            return null;
        }

        return this.members[pos];
    }

    /// <summary>
    /// マッチポイントオブジェクトの表示.
    /// </summary>
    /// <param name="name">表示メッセージ.</param>
    public void setMacthPointLabel(string name = "SET POINT")
    {
        // The label text defaults to "SET POINT" and the object is shown; macthPointLabelOff hides
        // it again.
        this.macthPointObj.text = name;
        this.macthPointObj.gameObject.SetActive(true);
    }

    /// <summary>
    /// マッチポイントオブジェクトの非表示.
    /// </summary>
    public void macthPointLabelOff()
    {
        this.macthPointObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// 獲得点数のリセット.
    /// </summary>
    public void resetSetEnd()
    {
        // The score label uses two-digit padding, so 0 shows as "00". The members then walk back
        // to their firstPos slots with animation, and the match point label is hidden.
        this.nowPoint = 0;
        this.nowPointLabel.text = nowPoint.ToString("d2");
        resetRotation(true, true);
        macthPointLabelOff();
    }

    /// <summary>
    /// 獲得点数を加算.
    /// </summary>
    public void upPoint()
    {
        this.nowPoint++;
        // The "d2" format pads single digits: 7 becomes "07", while 25 stays "25".
        this.nowPointLabel.text = nowPoint.ToString("d2");
    }

    /// <summary>
    /// セットを取った数を+1.
    /// </summary>
    public void upSetCount()
    {
        this.mySetCount++;
        // The set count label is not padded, unlike the point label.
        this.getSetCountLabel.text = mySetCount.ToString();
    }

    /// <summary>
    /// リベロを入れ替え.
    /// </summary>
    public void liberoIn()
    {
        // Nothing happens unless a LIBERO key exists and its occupant has position Li, meaning the
        // libero is still in the LIBERO slot and not yet on court.
        if (!this.members.ContainsKey(BattleDef.StandCharaPosType.LIBERO))
        {
            return;
        }

        // リベロ枠にリベロがいない場合はそのまま.
        if (this.members[BattleDef.StandCharaPosType.LIBERO].charaData.position != BattleDef.CharaPos.Li)
        {
            return;
        }

        // 後衛に入っていて.
        Character liberoChara = null;
        // The chosen player is the non-setter in a back-row category with the lowest
        // getReceiveStatus(1.0f). On a tie the earlier one in enumeration order is kept. The
        // LIBERO slot itself is skipped because its category is not BACKWARD.
        foreach (var chara in this.members.Values)
        {
            // セッターは除外.
            if (chara.charaData.position == BattleDef.CharaPos.S)
            {
                continue;
            }

            if (Character.getStandPosType(chara.charaData.nowStandPos) != BattleDef.CharaPosType.BACKWARD)
            {
                continue;
            }

            // レシーブ判定が低い方を代わりに.
            if (liberoChara != null)
            {
                if (liberoChara.getReceiveStatus(1.0f) > chara.getReceiveStatus(1.0f))
                {
                    liberoChara = chara;
                }
            }
            else
            {
                liberoChara = chara;
            }
        }

        // isLiberoIn is set before the swap because charaPosChange reads it, and with true the
        // libero animates to the vacated court slot. It is set even when no candidate was found,
        // and charaPosChange then returns at once on null.
        isLiberoIn = true;
        charaPosChange(BattleDef.StandCharaPosType.LIBERO, liberoChara, false, false, true);
    }

    /// <summary>
    /// リベロを戻す.
    /// </summary>
    public void liberoOut()
    {
        // Nothing happens when the LIBERO slot is missing or already holds the libero.
        if (!this.members.ContainsKey(BattleDef.StandCharaPosType.LIBERO))
        {
            return;
        }

        // リベロ枠にリベロ自身がいるときはどこにも戻さない.
        if (this.members[BattleDef.StandCharaPosType.LIBERO].charaData.position == BattleDef.CharaPos.Li)
        {
            return;
        }

        // isLiberoIn is cleared first. charaPosChange then animates the returning player, who
        // takes the libero's court key, toward the position one value earlier, wrapping to
        // POSITION6 when that value drops below zero.
        isLiberoIn = false;
        charaPosChange(BattleDef.StandCharaPosType.LIBERO, getLiberoMemberData(), false, false, true);
    }

    /// <summary>
    /// チームメンバーのローテーション.
    /// </summary>
    public void rotation()
    {
        // POSITION1's occupant is saved before the loop overwrites it. Each slot p then takes the
        // occupant of p + 1, and POSITION6 gets the saved one, so A–F on 1–6 become B, C, D, E, F,
        // A. This relies on POSITION1 to POSITION6 being consecutive enum values.
        Character saveChara = this.members[BattleDef.StandCharaPosType.POSITION1];

        for (BattleDef.StandCharaPosType pos = BattleDef.StandCharaPosType.POSITION1; pos <= BattleDef.StandCharaPosType.POSITION6; pos++)
        {
            if (pos == BattleDef.StandCharaPosType.POSITION6)
            {
                this.members[pos] = saveChara;
            }
            else
            {
                this.members[pos] = this.members[pos + 1];
            }

            // nowStandPos follows the key, keeping the dictionary and the characters in agreement
            // for later getStandPosType checks.
            this.members[pos].charaData.nowStandPos = pos;
        }

        // Every non-support member is sent along setRotationCourse to its coordinate in this
        // side's table, including the bench and libero slots whose positions did not change.
        foreach (var mem in this.members.Values)
        {
            // セッターが控えでいる場合がありえるため.
            if (Character.getStandPosType(mem.charaData.nowStandPos) == BattleDef.CharaPosType.SUPPORT)
            {
                continue;
            }

            switch (type)
            {
                // 自分チーム.
                case BattleDef.TeamType.MY_TEAM:
                    {
                        mem.charaRota.setRotationCourse(BattleDef.STANDING_CHARA_POS[(int)mem.charaData.nowStandPos], false);
                        break;
                    }

                // 相手チーム.
                case BattleDef.TeamType.ENEMY_TEAM:
                    {
                        mem.charaRota.setRotationCourse(BattleDef.STANDING_CHARA_POS_ENEMY[(int)mem.charaData.nowStandPos], false);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// チームメンバーのローテーションのリセット.
    /// </summary>
    /// <param name="isAnimation">アニメーションフラグ.falseなら即位置を戻す.</param>
    /// <param name="isFirstPos">リセットした時にキャラを初期ポジションに戻すフラグ.</param>
    public void resetRotation(bool isAnimation = true, bool isFirstPos = true)
    {
        // A new dictionary is built from each member's nowStandPos, restored first when isFirstPos
        // is set, and it replaces members at the end. If two members share a position, the one
        // enumerated later takes that key.
        Dictionary<BattleDef.StandCharaPosType, Character> saveStandCharaDic = new Dictionary<BattleDef.StandCharaPosType, Character>();
        foreach (var mem in this.members.Values)
        {
            // 壁セット時.
            if (isFirstPos)
            {
                // 1回1番にしないとダメ.
                mem.charaData.nowStandPos = BattleDef.StandCharaPosType.POSITION1;
                // With isFirstPos, the member's firstPos becomes its position again. firstPos is
                // set in battleInit and updated by bench swaps.
                mem.charaData.nowStandPos = mem.firstPos;
            }

            saveStandCharaDic[mem.charaData.nowStandPos] = mem;

            // グラグラしないために.
            if (isAnimation)
            {
                // isAnimation selects movement along setRotationCourse; false places each icon at
                // once by assigning localPosition.
                switch (type)
                {
                    // 自分チーム.
                    case BattleDef.TeamType.MY_TEAM:
                        {
                            mem.charaRota.setRotationCourse(BattleDef.STANDING_CHARA_POS[(int)mem.charaData.nowStandPos], false);
                            break;
                        }

                    // 相手チーム.
                    case BattleDef.TeamType.ENEMY_TEAM:
                        {
                            mem.charaRota.setRotationCourse(BattleDef.STANDING_CHARA_POS_ENEMY[(int)mem.charaData.nowStandPos], false);
                            break;
                        }
                }
            }
            else
            {
                // 即メンバーを初期ポジションに変える.
                switch (type)
                {
                    // 自分チーム.
                    case BattleDef.TeamType.MY_TEAM:
                        {
                            mem.transform.localPosition = BattleDef.STANDING_CHARA_POS[(int)mem.charaData.nowStandPos];
                            break;
                        }

                    // 相手チーム.
                    case BattleDef.TeamType.ENEMY_TEAM:
                        {
                            mem.transform.localPosition = BattleDef.STANDING_CHARA_POS_ENEMY[(int)mem.charaData.nowStandPos];
                            break;
                        }
                }
            }
        }

        members = saveStandCharaDic;
    }

    /// <summary>
    /// セットチぇんこうだい.
    /// </summary>
    public void setTimeBenchChange()
    {
        // Nothing is swapped when no bench slot holds a character. getBenchCharaCount indexes
        // BENCH1 to BENCH3 directly, so those keys must exist.
        int benchCunt = getBenchCharaCount();
        if (benchCunt == 0)
        {
            return;
        }

        // Every bench-category member is gathered, filled or not, and sorted by ascending battle
        // stamina. Only the first benchCunt of them are then tried.
        List<Character> charaList = new List<Character>();
        foreach (var chara in this.members.Values)
        {
            if (Character.getStandPosType(chara.charaData.nowStandPos) != BattleDef.CharaPosType.BENCH)
            {
                continue;
            }

            charaList.Add(chara);
        }
        // CompareCharaStamina truncates the float difference to int, so gaps under 1 count as
        // equal; for example, 50.7 and 50.2 compare as 0.
        charaList.Sort(CompareCharaStamina);

        for (int i = 0; i < benchCunt; i++)
        {
            // topStamina 0 means no court player has been chosen yet, and topPos MAX means no
            // swap.
            float topStamina = 0.0f;     //健康で一番強い選手.
            BattleDef.StandCharaPosType topPos = BattleDef.StandCharaPosType.MAX;

            foreach (var chara in this.members.Values)
            {
                // Eligible court players are in the front or back row, are not the libero, and
                // share setter status with the bench player: a setter only replaces a setter, and
                // a non-setter only a non-setter.
                if (Character.getStandPosType(chara.charaData.nowStandPos) != BattleDef.CharaPosType.FORWARD &&
                    Character.getStandPosType(chara.charaData.nowStandPos) != BattleDef.CharaPosType.BACKWARD)
                {
                    continue;
                }

                // リベロは除外.
                if (chara.charaData.position == BattleDef.CharaPos.Li)
                {
                    continue;
                }

                // セッターサーブ判定.
                if (chara.charaData.position == BattleDef.CharaPos.S && charaList[i].charaData.position != BattleDef.CharaPos.S)
                {
                    continue;
                }

                // セッター以外のサーブ判定.
                if (chara.charaData.position != BattleDef.CharaPos.S && charaList[i].charaData.position == BattleDef.CharaPos.S)
                {
                    continue;
                }

                // A court player qualifies when both its battle stamina and its stamina-based
                // total power are below the bench player's, and among those the lowest stamina
                // wins. For example, a bench player at 80 against court players at 50 and 30 picks
                // the one at 30, provided its power is also lower.
                if (chara.charaData.totalStatus.staminaBattle < charaList[i].charaData.totalStatus.staminaBattle)
                {
                    if (topStamina == 0.0f || topStamina > chara.charaData.totalStatus.staminaBattle)
                    {
                        if (chara.getStaminaStatus().calcTotalPower() < charaList[i].getStaminaStatus().calcTotalPower())
                        {
                            // 元々いる中で一番疲れている状態.
                            topStamina = chara.charaData.totalStatus.staminaBattle;
                            topPos = chara.charaData.nowStandPos;
                        }
                    }
                }
            }

            // When no court player qualifies, this bench player stays where it is.
            if (topPos == BattleDef.StandCharaPosType.MAX)
            {
                continue;
            }

            // The bench slot is read before the swap because charaPosChange rewrites the bench
            // player's nowStandPos. Both firstPos values are updated afterwards, so later
            // resetRotation and setTimePos calls keep the substitution.
            BattleDef.StandCharaPosType tmpPos = charaList[i].charaData.nowStandPos;
            charaPosChange(tmpPos, this.members[topPos]);
            this.members[topPos].firstPos = topPos;
            this.members[tmpPos].firstPos = tmpPos;
        }
    }

    /// <summary>
    /// セットタイムの立ち位置にする.
    /// </summary>
    /// <param name="isFirstPosition">挿げ替えた控え選手を初期位置に戻すかのフラグ.</param>
    public void setTimePos(bool isFirstPosition)
    {
        // Movement coroutines of visible members are stopped before the set-time layout is
        // applied.
        foreach (var mem in members.Values)
        {
            if (!mem.gameObject.activeSelf)
            {
                continue;
            }

            mem.charaRota.stopCoroutine();
        }

        if (this.type == BattleDef.TeamType.MY_TEAM)
        {
            // For the player's team the dictionary is rebuilt from each member's position,
            // restored to firstPos when isFirstPosition is true, and icons are placed directly at
            // SET_TIME_CHARA_POS.
            Dictionary<BattleDef.StandCharaPosType, Character> saveStandCharaDic = new Dictionary<BattleDef.StandCharaPosType, Character>();
            foreach (var mem in this.members.Values)
            {
                if (isFirstPosition)
                {
                    // 1回1番にしないとダメ.
                    mem.charaData.nowStandPos = BattleDef.StandCharaPosType.POSITION1;
                    mem.charaData.nowStandPos = mem.firstPos;
                }

                // boundsにMyTeamを音つけてるので左右反転される.
                // 手動で調整する.
                mem.transform.localPosition = BattleDef.SET_TIME_CHARA_POS[(int)mem.charaData.nowStandPos];

                saveStandCharaDic[mem.charaData.nowStandPos] = mem;

                // Bench-category members are shown at full scale here instead of BENCH_CHARA_SIZE.
                if (Character.getStandPosType(mem.charaData.nowStandPos) == BattleDef.CharaPosType.BENCH)
                {
                    mem.transform.localScale = Vector3.one;
                }
            }

            members = saveStandCharaDic;
        }
        else
        {
            // The enemy team's visible members all move toward the single SET_TIME_ENEMY_CHARA_POS
            // coordinate, and members is left unchanged.
            foreach (var mem in this.members.Values)
            {
                if (!mem.gameObject.activeSelf)
                {
                    continue;
                }

                // 位置調整.
                mem.charaRota.setRotationCourse(BattleDef.SET_TIME_ENEMY_CHARA_POS, false);
            }
        }
    }

    /// <summary>
    /// トス上げの選手をランダムに決める.
    /// </summary>
    /// <returns>選手のポジション.</returns>
    public Character.CharaAction getRandomSetterMember(Character excepMem)
    {
        // トスが上げれる状態のキャラ.
        Character.CharaAction result = new Character.CharaAction();

        // Candidates are court players other than excepMem, compared by master ID, who are setters
        // or hold a TOSS skill. Each master ID is entered twice, a setter's three times, so with
        // setter S and hitter T the pool is S, S, S, T, T before it is sorted with
        // CompareCharaShuffle.
        List<int> useMem = new List<int>();
        foreach (var mem in members)
        {
            // ベンチは除外.
            if (Character.getStandPosType(mem.Value.charaData.nowStandPos) != BattleDef.CharaPosType.FORWARD &&
                Character.getStandPosType(mem.Value.charaData.nowStandPos) != BattleDef.CharaPosType.BACKWARD)
            {
                continue;
            }

            // 同一人物は除外.
            if (mem.Value.charaData.masterCharaId == excepMem.charaData.masterCharaId)
            {
                continue;
            }

            // セッター以外はトス技を持たない選手を除外.
            if (mem.Value.charaData.position != BattleDef.CharaPos.S)
            {
                bool flg = false;

                foreach (var skill in mem.Value.skillList)
                {
                    if (skill.actionType == BattleDef.ActionType.TOSS)
                    {
                        flg = true;
                        break;
                    }
                }

                if (!flg)
                {
                    continue;
                }
            }

            // セッターだったら担当率を上方修正.
            int val = 2;
            if (mem.Value.charaData.position == BattleDef.CharaPos.S)
            {
                val = 3;
            }

            for (int i = 0; i < val; i++)
            {
                useMem.Add(mem.Value.charaData.masterCharaId);
            }
        }

        // ランダムに入れ替える.
        useMem.Sort(Character.CompareCharaShuffle);

        // The first pooled ID that qualifies wins. 0 is skipped, and while the rally phase is not
        // END, so is any ID without a TOSS up state from isActionSprite.
        foreach (var masterID in useMem)
        {
            if (masterID == 0)
            {
                continue;
            }

            // アップ演出は避ける.
            if (RallyAction.phase != RallyAction.RallyPhase.END)
            {
                if (!battleMgr.isActionSprite(masterID, BattleDef.ActionType.TOSS))
                {
                    continue;
                }
            }

            foreach (var mem in members.Values)
            {
                if (mem.charaData.masterCharaId == masterID)
                {
                    result.character = mem;
                    break;
                }
            }

            if (result.character != null)
            {
                break;
            }
        }

        // When no pooled ID qualified, any non-empty court player other than excepMem may toss,
        // taken in CompareCharaShuffle order without the up-state check or the skill requirement.
        // If nobody qualifies, the result keeps a null character.
        if (result.character == null)
        {
            List<int> shuffleMasterIDList = new List<int>();
            foreach (var mem in members.Values)
            {
                // MAX人数未満のチーム分はID0のキャラが存在する.
                if (mem.charaData.masterCharaId == 0)
                {
                    continue;
                }

                // ベンチは除外.
                if (Character.getStandPosType(mem.charaData.nowStandPos) != BattleDef.CharaPosType.FORWARD &&
                    Character.getStandPosType(mem.charaData.nowStandPos) != BattleDef.CharaPosType.BACKWARD)
                {
                    continue;
                }

                // 同一人物は除外.
                if (mem.charaData.masterCharaId == excepMem.charaData.masterCharaId)
                {
                    continue;
                }

                shuffleMasterIDList.Add(mem.charaData.masterCharaId);
            }

            shuffleMasterIDList.Sort(Character.CompareCharaShuffle);

            if (result.character == null)
            {
                foreach (var id in shuffleMasterIDList)
                {
                    if (result.character != null)
                    {
                        break;
                    }

                    if (id == 0)
                    {
                        continue;
                    }

                    foreach (var mem in this.members.Values)
                    {
                        if (mem.charaData.masterCharaId == id)
                        {
                            if (Character.getStandPosType(mem.charaData.nowStandPos) != BattleDef.CharaPosType.FORWARD &&
                                Character.getStandPosType(mem.charaData.nowStandPos) != BattleDef.CharaPosType.BACKWARD)
                            {
                                continue;
                            }

                            result.character = mem;
                            break;
                        }
                    }
                }
            }
        }

        // レシーブした選手がよほど不運でない限りはその人はトスに入らない.
        if (result.character != null && result.character.charaData.masterCharaId == excepMem.charaData.masterCharaId)
        {
            result = getRandomSetterMember(excepMem);
        }

        return result;
    }

    /// <summary>
    /// サーブレシーブの選手を返す.
    /// </summary>
    /// <returns>選手のポジション.</returns>
    public Character getReceiveMember(Character excepMem = null, bool isFirstTouch = false, bool throughRallyMode = false)
    {
        // Receivers come only from POSITION1, POSITION5 and POSITION6. cunta is incremented before
        // use, so the first candidate index is (initResult + 1) % 3. For example, initResult 2
        // tries 0, 1, 2, meaning POSITION1, then POSITION5, then POSITION6.
        BattleDef.StandCharaPosType toPos = BattleDef.StandCharaPosType.POSITION1;

        // ランダムで 0 1 2.
        int initResult = UnityEngine.Random.Range(0, 3);
        int cunta = 0;

        for (int i = 0; i < 3; i++)
        {
            cunta++;
            switch ((initResult + cunta) % 3)
            {
                // ポジション1.
                case 0:
                    {
                        toPos = BattleDef.StandCharaPosType.POSITION1;
                        break;
                    }
                // ポジション5.
                case 1:
                    {
                        toPos = BattleDef.StandCharaPosType.POSITION5;
                        break;
                    }
                // ポジション6.
                case 2:
                default:
                    {
                        toPos = BattleDef.StandCharaPosType.POSITION6;
                        break;
                    }
            }

            // チュートリアル初回はリベロに回さない.
            if (!TutorialMgr.Instance.isCleared())
            {
                // Until the tutorial is cleared, a candidate whose position is Li is passed over.
                // toPos is still assigned first, so if the loop ends this way the last candidate
                // remains chosen.
                if (members[toPos].charaData.position == BattleDef.CharaPos.Li)
                {
                    continue;
                }
            }

            // スルーモードならアップ状態担当を選ぶ.
            if (!throughRallyMode)
            {
                // Outside through-rally mode, the first candidate not skipped above is taken. In
                // through-rally mode a non-first touch stops at the first candidate with a RECEIVE
                // up state, while a first touch never breaks, so the last candidate tried is used.
                break;
            }

            // 初動なら無条件にカウンター選手を選ぶ.
            if (!isFirstTouch && throughRallyMode)
            {
                if (battleMgr.isActionSprite(members[toPos].charaData.masterCharaId, BattleDef.ActionType.RECEIVE))
                {
                    break;
                }
            }
        }

        Character answerChara = members[toPos];

        // On a first touch the receiver is registered with setReceiveCover and false before any
        // cover substitution.
        if (isFirstTouch)
        {
            battleMgr.getTouchAction().setReceiveCover(answerChara.charaData.userCharaId, false);
        }

        // レシーブした選手が槍の影響を受けていた場合.
        if (!battleMgr.isActionSprite(members[toPos].charaData.masterCharaId, BattleDef.ActionType.RECEIVE))
        {
            // If the receiver lacks the RECEIVE up state, getMissCoverCharaData may put a
            // neighbour in its place. The saved value is the master ID, and only a real change on
            // a first touch is reported with setReceiveCover and true.
            int saveUserCharaId = answerChara.charaData.masterCharaId;
            answerChara = answerChara.team.getMissCoverCharaData(BattleDef.ActionType.RECEIVE, answerChara);

            if (answerChara != null)
            {
                // 本当に変わっているか.
                if (isFirstTouch && answerChara.charaData.masterCharaId != saveUserCharaId)
                {
                    battleMgr.getTouchAction().setReceiveCover(answerChara.charaData.userCharaId, true);
                }
            }
        }

        return answerChara;
    }

    /// <summary>
    /// 省かれたキャラのランダム取得.
    /// </summary>
    public Character getRandomMember(Character excepMem)
    {
        BattleDef.StandCharaPosType pos;

        // Random.Range with int bounds returns 1, 2 or 3, which is cast to a stand position. The
        // loop repeats until that slot's occupant is not excepMem.
        while (true)
        {
            // 抜くキャラのポジションをランダムで.
            pos = (BattleDef.StandCharaPosType)UnityEngine.Random.Range(
                System.Convert.ToInt32("1"),
                System.Convert.ToInt32("4"));

            if (this.members[pos] != excepMem)
            {
                break;
            }
        }

        return this.members[pos];
    }

    /// <summary>
    /// トスの選手を返す.
    /// </summary>
    /// <param name="tossMem">トスキャラ.</param>
    /// <param name="isBonds">True:絆スキルを発動する.</param>
    /// <returns>選手のポジション.</returns>
    public Character getSpikeMember(Character tossMem, bool isBonds)
    {
        // A null tosser yields no spiker.
        if (tossMem == null)
        {
            return null;
        }

        BattleDef.StandCharaPosType pos = BattleDef.StandCharaPosType.MAX;
        // With isBonds, each bond entry of the tosser is checked. Its partner is the member with
        // that userCharaId, or POSITION1's occupant when none matches.
        if (isBonds)
        {
            float bonds = 0;
            foreach (KeyValuePair<int, BondData> data in tossMem.charaData.BondDataList)
            {
                Character character = this.members[BattleDef.StandCharaPosType.POSITION1];

                foreach (var mem in this.members.Values)
                {
                    if (mem.charaData.userCharaId == data.Key)
                    {
                        character = mem;
                        break;
                    }
                }

                // 同一人物.
                if (data.Key == tossMem.charaData.userCharaId)
                {
                    continue;
                }

                // サポートやベンチだったら除外.
                if (Character.getStandPosType(character.charaData.nowStandPos) == BattleDef.CharaPosType.SUPPORT ||
                    Character.getStandPosType(character.charaData.nowStandPos) == BattleDef.CharaPosType.BENCH ||
                    character.charaData.nowStandPos == BattleDef.StandCharaPosType.LIBERO)
                {
                    continue;
                }

                // アタックのアップ状態なら判定.
                if (RallyAction.phase != RallyAction.RallyPhase.END)
                {
                    if (!battleMgr.isActionSprite(character.charaData.masterCharaId, BattleDef.ActionType.SPIKE))
                    {
                        continue;
                    }
                }

                if (character.charaData.position == BattleDef.CharaPos.Li)
                {
                    continue;
                }

                // Partners are skipped when they are on support, on the bench or in the LIBERO
                // slot, when their position is Li, or when they lack a SPIKE up state during a
                // rally. bonds starts at 0 and the test is <=, so a 0-point bond qualifies and
                // later ties replace earlier ones; bonds of 3 and 3 pick the second partner.
                if (bonds <= data.Value.point)
                {
                    if (character.charaData.userCharaId != tossMem.charaData.userCharaId)
                    {
                        bonds = data.Value.point;
                        pos = character.charaData.nowStandPos;
                    }
                }
            }
        }

        // Without a bond pick, a non-empty front-row (FORWARD only) member other than the tosser
        // is chosen in CompareCharaShuffle order. It still needs the SPIKE up state while the
        // rally phase is not END.
        if (pos == BattleDef.StandCharaPosType.MAX)
        {
            List<int> useMem = new List<int>();
            foreach (var mem in members.Values)
            {
                // MAX人数未満のチーム分はID0のキャラが存在する.
                if (mem.charaData.masterCharaId == 0)
                {
                    continue;
                }

                // ベンチは除外.
                if (Character.getStandPosType(mem.charaData.nowStandPos) != BattleDef.CharaPosType.FORWARD)
                {
                    continue;
                }

                // 同一人物は除外.
                if (mem.charaData.masterCharaId == tossMem.charaData.masterCharaId)
                {
                    continue;
                }

                useMem.Add(mem.charaData.masterCharaId);
            }

            useMem.Sort(Character.CompareCharaShuffle);

            foreach (var masterID in useMem)
            {
                if (pos != BattleDef.StandCharaPosType.MAX)
                {
                    break;
                }

                if (masterID == 0)
                {
                    continue;
                }

                // ミスカバーの影響で取れない場合.
                if (RallyAction.phase != RallyAction.RallyPhase.END)
                {
                    if (!battleMgr.isActionSprite(masterID, BattleDef.ActionType.SPIKE))
                    {
                        continue;
                    }
                }

                foreach (var mem in members)
                {
                    if (mem.Value.charaData.masterCharaId == masterID)
                    {
                        // サポートやベンチだったら除外.
                        if (Character.getStandPosType(mem.Value.charaData.nowStandPos) == BattleDef.CharaPosType.SUPPORT ||
                            Character.getStandPosType(mem.Value.charaData.nowStandPos) == BattleDef.CharaPosType.BENCH ||
                            mem.Value.charaData.nowStandPos == BattleDef.StandCharaPosType.LIBERO)
                        {
                            continue;
                        }

                        pos = mem.Key;
                        break;
                    }
                }
            }
        }

        // If pos, possibly still MAX, is not a key of members, null is returned.
        if (this.members.ContainsKey(pos))
        {
            return this.members[pos];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// ブロックを飛ぶ選手の判定.
    /// </summary>
    /// <param name="spikerPos">スパイカーの立ち位置.</param>
    /// <returns>配列の添え字:ブロック選手のポジション.</returns>
    public List<Character> getBlockMember(BattleDef.StandCharaPosType spikerPos)
    {
        List<Character> result = new List<Character>();

        // By default POSITION4 is the main blocker, with 3 and 2 as partners. A spiker at
        // POSITION3 makes 3 the main blocker with 2 and 4. A spiker at POSITION4 makes 2 the main
        // blocker with 4 and 3.
        BattleDef.StandCharaPosType posPosition1 = BattleDef.StandCharaPosType.POSITION4;
        BattleDef.StandCharaPosType posPosition2 = BattleDef.StandCharaPosType.POSITION3;
        BattleDef.StandCharaPosType posPosition3 = BattleDef.StandCharaPosType.POSITION2;

        // ポジション判定.
        if (spikerPos == BattleDef.StandCharaPosType.POSITION3)
        {
            posPosition1 = BattleDef.StandCharaPosType.POSITION3;
            posPosition2 = BattleDef.StandCharaPosType.POSITION2;
            posPosition3 = BattleDef.StandCharaPosType.POSITION4;
        }

        // ポジション判定.
        if (spikerPos == BattleDef.StandCharaPosType.POSITION4)
        {
            posPosition1 = BattleDef.StandCharaPosType.POSITION2;
            posPosition2 = BattleDef.StandCharaPosType.POSITION4;
            posPosition3 = BattleDef.StandCharaPosType.POSITION3;
        }

        // Outside a rally the main blocker always jumps; during a rally it jumps only if
        // isActionSprite reports a BLOCK up state for it.
        if (RallyAction.phase == RallyAction.RallyPhase.END)
        {
            result.Add(members[posPosition1]);

            // 通常ポジションの絆での判定.
            if (members[posPosition1].charaData.BondDataList.ContainsKey(members[posPosition2].charaData.userCharaId))
            {
                // Random.Range(0, 100) gives 0 to 99, and the <= 5 test passes for 0 to 5. Each
                // partner therefore joins with a 6 in 100 chance when the main blocker has a bond
                // entry for it. battleInit creates entries for every pair of initial members.
                if (UnityEngine.Random.Range(0, 100) <= 5.0f)
                {
                    result.Add(members[posPosition2]);
                }
            }

            // 通常ポジションの絆での判定.
            if (members[posPosition1].charaData.BondDataList.ContainsKey(members[posPosition3].charaData.userCharaId))
            {
                if (UnityEngine.Random.Range(0, 100) <= 5.0f)
                {
                    result.Add(members[posPosition3]);
                }
            }
        }
        else
        {
            // アップ状態の場合は必ず入る.
            if (battleMgr.isActionSprite(members[posPosition1].charaData.masterCharaId, BattleDef.ActionType.BLOCK))
            {
                result.Add(members[posPosition1]);
            }

            // 通常ポジションの絆での判定.
            if (members[posPosition1].charaData.BondDataList.ContainsKey(members[posPosition2].charaData.userCharaId))
            {
                // Partners are rolled even when the main blocker was not added, so the list can
                // hold only partners, or be empty.
                if (UnityEngine.Random.Range(0, 100) <= 5.0f)
                {
                    result.Add(members[posPosition2]);
                }
            }

            // 通常ポジションの絆での判定.
            if (members[posPosition1].charaData.BondDataList.ContainsKey(members[posPosition3].charaData.userCharaId))
            {
                if (UnityEngine.Random.Range(0, 100) <= 5.0f)
                {
                    result.Add(members[posPosition3]);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// ボンドエフェクトラインの生成.
    /// </summary>
    public void createBondLine(BattleDef.StandCharaPosType start, BattleDef.StandCharaPosType end)
    {
        // No line is drawn when NON_LOG_ENABLE is true or during the SET_TIME phase.
        if (BattleDef.NON_LOG_ENABLE == true)
        {
            return;
        }

        if (BattleMgr.nowBattlePhase == BattleDef.Phase.SET_TIME)
        {
            return;
        }

        // The effect is parented to this team's court object and drawn between the coordinates of
        // the two positions in this side's table. The instance is kept in bondsLineList for
        // isBondsLineViewing.
        BondsEffect bondsEffScr = BondsEffect.createBondsEffect(this.teamObj.transform);

        // MyTeamは反転するため.
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "start = " + start.ToString() + " end = " + end.ToString());
        switch (this.type)
        {
            case BattleDef.TeamType.MY_TEAM:
                {
                    bondsEffScr.setLine(BattleDef.STANDING_CHARA_POS[(int)start], BattleDef.STANDING_CHARA_POS[(int)end]);
                    break;
                }

            case BattleDef.TeamType.ENEMY_TEAM:
                {
                    bondsEffScr.setLine(BattleDef.STANDING_CHARA_POS_ENEMY[(int)start], BattleDef.STANDING_CHARA_POS_ENEMY[(int)end]);
                    break;
                }
        }

        this.bondsLineList.Add(bondsEffScr);

        // キャラにボンドスキルが発動されていることを伝える.
        this.members[start].charaBattleIconScript.onBondsEffect();
        // Both endpoint icons are told through members, so start and end must be keys there.
        this.members[end].charaBattleIconScript.onBondsEffect();
    }

    /// <summary>
    /// リベロのキャラのデータを返す（通常時）.
    /// </summary>
    /// <returns>キャラのデータ.</returns>
    public Character getLiberoMemberData()
    {
        // Returns the first member with position Li in dictionary enumeration order, wherever it
        // stands, or null if the team has none.
        Character result = null;
        foreach (var mem in this.members.Values)
        {
            if (mem.charaData.position == BattleDef.CharaPos.Li)
            {
                result = mem;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// チームメンバーのスタミナ更新.
    /// </summary>
    public void updateTeamMemberStamina()
    {
        // Court players and the LIBERO slot spend RALLY_USE_STAMINA_NUM, bench players recover
        // with RALLY_CURE_STAMINA_NUM, and support units are left untouched.
        foreach (Character charaData in members.Values)
        {
            BattleDef.CharaPosType charaPosType = Character.getStandPosType(charaData.charaData.nowStandPos);
            switch (charaPosType)
            {
                case BattleDef.CharaPosType.FORWARD:
                case BattleDef.CharaPosType.BACKWARD:
                case BattleDef.CharaPosType.LIBERO:
                    {
                        charaData.updateStamina(BattleDef.RALLY_USE_STAMINA_NUM, false, false);
                        break;
                    }
                case BattleDef.CharaPosType.BENCH:
                    {
                        charaData.updateStamina(BattleDef.RALLY_CURE_STAMINA_NUM, false, false);
                        break;
                    }
                case BattleDef.CharaPosType.SUPPORT:
                    {
                        break;
                    }
                default:
                    {
                        AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[updateTeamMemberStamina] unkwnown standPosType" + charaPosType);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// テンションの取得.
    /// </summary>
    /// <returns></returns>
    public float getTension()
    {
        return this.tension;
    }

    /// <summary>
    /// テンションゲージの加算減算処理.
    /// </summary>
    public void updateTension(float addTension, float delay = 0.0f, string callBackMethod = null, GameObject callBackObj = null)
    {
        // The sum is clamped to 0 through TEAM_TENSION_NUM_MAX, then the slider animates from the
        // old value to the new one after delay. Both values are truncated to int for the bar, so
        // 12.7 shows as 12. The optional callback is passed through.
        float oldTension = this.tension;

        this.tension += addTension;

        if (this.tension <= 0.0f)
        {
            this.tension = 0.0f;
        }

        if (this.tension >= BattleDef.TEAM_TENSION_NUM_MAX)
        {
            this.tension = BattleDef.TEAM_TENSION_NUM_MAX;
        }

        if (this.tensionSlider)
        {
            this.tensionSlider.valueUpdateStart(delay, 0.2f, (int)oldTension, (int)this.tension, 100, 0, callBackMethod, callBackObj);
        }
    }

    /// <summary>
    /// テンション追加（ゲーム処理ではない）.
    /// </summary>
    /// <param name="addTension"></param>
    public void updateCheerTension(int addTension)
    {
        // A zero change returns without touching the slider.
        if (addTension == 0)
        {
            return;
        }

        float oldTension = this.tension;

        // Only the upper bound is applied here, and the bar animates with no delay or callback.
        this.tension += addTension;

        if (this.tension >= BattleDef.TEAM_TENSION_NUM_MAX)
        {
            this.tension = BattleDef.TEAM_TENSION_NUM_MAX;
        }

        if (this.tensionSlider)
        {
            this.tensionSlider.valueUpdateStart(0.0f, 0.2f, (int)oldTension, (int)this.tension, 100, 0);
        }
    }

    /// <summary>
    /// テンションゲート演出のNormalizedtimeの取得.
    /// </summary>
    /// <returns>1.0fが最大.</returns>
    public float getTensionCalcParamRate()
    {
        // Tension becomes a fraction of TEAM_TENSION_NUM_MAX and is mapped linearly onto
        // TENSION_REST_PARAM_MIN through MAX: zero tension gives MIN, a full gauge gives MAX, and
        // half gives their midpoint.
        float result = 0.0f;

        // 自身のテンションゲージを調べて割合で %.
        result = tension / BattleDef.TEAM_TENSION_NUM_MAX;

        // 間隔を広げとく.
        float rate = BattleDef.TENSION_REST_PARAM_MIN + ((BattleDef.TENSION_REST_PARAM_MAX - BattleDef.TENSION_REST_PARAM_MIN) * result);

        return rate;
    }

    /// <summary>
    /// ミスカバーキャラクタの取得.
    /// </summary>
    /// <param name="actionType">アクションタイプ.</param>
    /// <param name="targetCharaData">ターゲットのキャラ.</param>
    /// <returns>キャラクター情報.</returns>
    public Character getMissCoverCharaData(BattleDef.ActionType actionType, Character targetCharaData)
    {
        // A target that already has the up state for actionType keeps the action.
        if (battleMgr.isActionSprite(targetCharaData.charaData.masterCharaId, actionType))
        {
            return targetCharaData;
        }

        // Otherwise the cover positions listed for the target's stand position are tried in order,
        // skipping missing keys, and the first member with the up state takes over. If none has
        // it, the target is returned, so a non-null target never yields null.
        List<BattleDef.StandCharaPosType> missCoverPosTypeList = BattleDef.ActionMissCoverCharaPos[targetCharaData.charaData.nowStandPos];
        Character answerCharaData = null;
        foreach (var standPosType in missCoverPosTypeList)
        {
            if (!members.ContainsKey(standPosType))
            {
                continue;
            }

            if (battleMgr.isActionSprite(members[standPosType].charaData.masterCharaId, actionType))
            {
                answerCharaData = members[standPosType];
                break;
            }
        }

        // それでも見つからなかった.
        if (answerCharaData == null)
        {
            answerCharaData = targetCharaData;
        }

        return answerCharaData;
    }

    /// <summary>
    /// ブロック突破時のフォローに入るキャラの取得.
    /// </summary>
    /// <param name="targetCharaData">滑りを起こしたキャラ.</param>
    /// <returns></returns>
    public Character getCoverBlockReceiveCharaData(Character targetCharaData)
    {
        // The cover is whoever occupies the position that
        // STAND_CHARA_POS_TYPE_BY_COVER_CHARA_POS_TYPE lists at the index of the target's stand
        // position.
        return members[BattleDef.STAND_CHARA_POS_TYPE_BY_COVER_CHARA_POS_TYPE[(int)targetCharaData.charaData.nowStandPos]];
    }

    /// <summary>
    /// 選手交代.
    /// </summary>
    /// <param name="targetPos">交代予定.</param>
    /// <param name="changeCharaData">元居たキャラ.</param>
    /// <param name="setTimeEnable">セットタイム用.</param>
    /// <param name="isCoroutineStop">コルーチンを止めるかどうか.</param>
    public void charaPosChange(BattleDef.StandCharaPosType targetPos, Character changeCharaData, bool setTimeEnable = false, bool isCoroutineStop = false, bool isNotSetTime = true)
    {
        // A null character means no swap.
        if (changeCharaData == null)
        {
            return;
        }

        // nowPos is read before the swap. For example, a player at BENCH1 sent to POSITION3 leaves
        // POSITION3's former occupant at BENCH1. If the player already stands at targetPos, both
        // writes hit one key and nothing moves.
        BattleDef.StandCharaPosType nowPos = changeCharaData.charaData.nowStandPos;

        // 添え字入替え処理.
        members[nowPos] = members[targetPos];
        members[targetPos] = changeCharaData;

        // Each character's nowStandPos is updated to its new key, keeping the dictionary and the
        // characters in agreement.
        members[nowPos].charaData.nowStandPos = nowPos;
        members[targetPos].charaData.nowStandPos = targetPos;

        // In set-time mode the icons snap to SET_TIME_CHARA_POS for either team. With isNotSetTime
        // the swap is also written into both firstPos values, so it survives later resets.
        if (setTimeEnable)
        {
            if (isNotSetTime)
            {
                this.members[nowPos].firstPos = nowPos;
                this.members[targetPos].firstPos = targetPos;
            }

            members[nowPos].gameObject.transform.localPosition = BattleDef.SET_TIME_CHARA_POS[(int)nowPos];
            members[targetPos].gameObject.transform.localPosition = BattleDef.SET_TIME_CHARA_POS[(int)targetPos];
        }
        else
        {
            // リベロまたはリベロと交代すると一旦リベロを消して選手がくに.
            members[nowPos].gameObject.SetActive(true);
            members[targetPos].gameObject.SetActive(true);

            // Coordinates start from the player's table and switch to the enemy's table for
            // ENEMY_TEAM.
            Vector3 targetPosV3 = BattleDef.STANDING_CHARA_POS[(int)targetPos];
            Vector3 nowPosV3 = BattleDef.STANDING_CHARA_POS[(int)nowPos];

            switch (type)
            {
                case BattleDef.TeamType.MY_TEAM:
                    {
                        break;
                    }

                case BattleDef.TeamType.ENEMY_TEAM:
                    {
                        targetPosV3 = BattleDef.STANDING_CHARA_POS_ENEMY[(int)targetPos];
                        nowPosV3 = BattleDef.STANDING_CHARA_POS_ENEMY[(int)nowPos];
                        break;
                    }
            }

            // Swaps that touch the LIBERO slot use setRotationChangeLibero. Other swaps set each
            // icon's scale from its new category, bench size or one, and move both along
            // setRotationCourse, passing isCoroutineStop on.
            if (nowPos == BattleDef.StandCharaPosType.LIBERO || targetPos == BattleDef.StandCharaPosType.LIBERO)
            {
                // リベロで元ポジに戻す場合は通常生成位置.
                if (!isLiberoIn)
                {
                    // With isLiberoIn false, the character at nowPos heads to the position one
                    // value earlier; a value below zero wraps to POSITION6.
                    BattleDef.StandCharaPosType defaultPos = nowPos;
                    defaultPos--;

                    if (defaultPos < 0)
                    {
                        defaultPos = BattleDef.StandCharaPosType.POSITION6;
                    }
                    members[nowPos].charaRota.setRotationChangeLibero(type, defaultPos);
                }
                else
                {
                    members[nowPos].charaRota.setRotationChangeLibero(type, nowPos);
                }

                members[targetPos].charaRota.setRotationChangeLibero(type, targetPos);
            }
            else
            {
                // サイズ変更.
                if (Character.getStandPosType(nowPos) == BattleDef.CharaPosType.BENCH)
                {
                    members[nowPos].transform.localScale = BattleDef.BENCH_CHARA_SIZE;
                }
                else
                {
                    members[nowPos].transform.localScale = Vector3.one;
                }

                if (Character.getStandPosType(targetPos) == BattleDef.CharaPosType.BENCH)
                {
                    members[targetPos].transform.localScale = BattleDef.BENCH_CHARA_SIZE;
                }
                else
                {
                    members[targetPos].transform.localScale = Vector3.one;
                }

                members[nowPos].charaRota.setRotationCourse(nowPosV3, isCoroutineStop);
                members[targetPos].charaRota.setRotationCourse(targetPosV3, isCoroutineStop);
            }
        }
    }

    /// <summary> 
    /// ベンチ交代.
    /// </summary>
    /// <param name="userCharaID">ユーザーキャラID.</param>
    public void useCharaChange(int userCharaID)
    {
        // Only the first member with that user ID is flagged. The flag keeps it out of
        // pinch-server availability until resetCharaChangeData clears every member's flag.
        foreach (Character chara in members.Values)
        {
            if (chara.charaData.userCharaId == userCharaID)
            {
                chara.isCharaChange = true;
                break;
            }
        }
    }

    /// <summary>
    /// ベンチ交代状態のリセット.
    /// </summary>
    public void resetCharaChangeData()
    {
        foreach (Character chara in members.Values)
        {
            chara.isCharaChange = false;
        }
    }

    /// <summary>
    /// BuffStatusを加算する.
    /// </summary>
    /// <param name="buffType">どの能力値か.</param>
    /// <param name="skill">技.</param>
    /// <param name="charaID">単体を対象とする場合のキャラID.</param>
    public void addBuffTeam(Character.BuffType buffType, Skill skill, int charaID = 0)
    {
        // A BUFF skill type takes precedence over skillRange. A targetPos of 0 hits everyone,
        // otherwise only members with that position are hit, and the rest get buffEnable false.
        // Non-BUFF skills use ALL, or ALONE matched by userCharaId; other ranges do nothing.
        if (skill.skillType == Skill.SkillType.BUFF)
        {
            foreach (Character chara in members.Values)
            {
                if (skill.targetPos == 0 || chara.charaData.position == skill.targetPos)
                {
                    chara.addBuffStatus(buffType, skill);
                }
                else
                {
                    // チームからbuffを受けないキャラは演出しない.
                    chara.charaBattleIconScript.buffEnable = false;
                }
            }
        }
        else if (skill.skillRange == Skill.SkillRange.ALL)
        {
            foreach (Character chara in members.Values)
            {
                chara.addBuffStatus(buffType, skill);
            }
        }
        else if (skill.skillRange == Skill.SkillRange.ALONE)
        {
            foreach (Character chara in members.Values)
            {
                if (chara.charaData.userCharaId == charaID)
                {
                    chara.addBuffStatus(buffType, skill);
                }
            }
        }
    }

    /// <summary>
    /// 控え選手のボンドが上がる技.
    /// </summary>
    public void updateBuffSupport()
    {
        foreach (KeyValuePair<BattleDef.StandCharaPosType, Character> chara in members)
        {
            // Null entries and setters are skipped.
            if (chara.Value == null || chara.Value.charaData.position == BattleDef.CharaPos.S)
            {
                continue;
            }

            chara.Value.updateBuffSupport();
        }
    }

    /// <summary>
    /// 控え選手のボンドが上がる技のリセット.
    /// </summary>
    public void resetBuffSupport()
    {
        foreach (Character chara in members.Values)
        {
            chara.resetBuffSupport();
        }
    }

    /// <summary>
    /// スタミナが一番低い選手に下げる処理をかける.
    /// </summary>
    /// <param name="buffType">bufftype.</param>
    /// <param name="skill">スキル.</param>
    public void addBuffMinStaminaChara(Character.BuffType buffType, Skill skill)
    {
        // The first member whose battle stamina is lowest and strictly below
        // STAMINA_DOWN_CALC_DEFAULT receives the buff. If nobody is below that starting value,
        // POSITION1's occupant gets it. Empty slots are compared too.
        BattleDef.StandCharaPosType charaPos = BattleDef.StandCharaPosType.POSITION1;
        float low = BattleDef.STAMINA_DOWN_CALC_DEFAULT;

        foreach (KeyValuePair<BattleDef.StandCharaPosType, Character> chara in members)
        {
            if (low > chara.Value.charaData.totalStatus.staminaBattle)
            {
                charaPos = chara.Key;
                low = chara.Value.charaData.totalStatus.staminaBattle;
            }
        }

        members[charaPos].addBuffStatus(buffType, skill);
    }

    /// <summary>
    /// チームオブジェクトの表示非表示設定.
    /// </summary>
    /// <param name="enable">設定（Enable）.</param>
    public void setTeamObjEnable(bool enable)
    {
        teamObj.SetActive(enable);
    }

    /// <summary>
    /// マスターIDからキャラを取得する処理.
    /// </summary>
    public Character getCharacterForID(int charaMasterID)
    {
        // Returns the first member with that master ID, or null.
        Character result = null;

        foreach (var mem in this.members.Values)
        {
            if (mem.charaData.masterCharaId == charaMasterID)
            {
                result = mem;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// ベンチの数を返す.
    /// </summary>
    /// <returns>ベンチの数.</returns>
    public int getBenchCharaCount()
    {
        // A bench slot counts when it is non-null and holds a non-zero master ID, so the result is
        // 0 to 3.
        int result = 0;

        if (this.members[BattleDef.StandCharaPosType.BENCH1] != null)
        {
            if (this.members[BattleDef.StandCharaPosType.BENCH1].charaData.masterCharaId != 0)
            {
                result++;
            }
        }

        if (this.members[BattleDef.StandCharaPosType.BENCH2] != null)
        {
            if (this.members[BattleDef.StandCharaPosType.BENCH2].charaData.masterCharaId != 0)
            {
                result++;
            }
        }

        if (this.members[BattleDef.StandCharaPosType.BENCH3] != null)
        {
            if (this.members[BattleDef.StandCharaPosType.BENCH3].charaData.masterCharaId != 0)
            {
                result++;
            }
        }

        return result;
    }

    /// <summary>
    /// 試合開始 or セットタイム時に呼び出されるチームの能力計算.
    /// </summary>
    public void statusClac()
    {
        // 内部の値リセット.
        this.teamStatus.resetStatus();

        // teamStatus is reset, then replaced by TeamData.calcStatus over the user IDs recorded per
        // slot in memberIDList, including the zeros for empty slots.
        List<int> charaIDList = new List<int>(memberIDList.Values);

        // 現在選出されているキャラ格納用.
        teamStatus = TeamData.calcStatus(charaIDList);
    }

    /// <summary>
    /// キャラのアイコン(BustupかIconか)表示切替.
    /// </summary>
    /// <param name="bustUpEnable">True:Bustupアイコン</param>
    public void setCharaIconDisplay(bool bustUpEnable)
    {
        foreach (var mem in this.members.Values)
        {
            BattleDef.CharaPosType charaPosType = Character.getStandPosType(mem.charaData.nowStandPos);

            // Court players switch between bust-up and icon display. Libero, support and bench
            // icons are hidden while bust-up display is on and shown otherwise.
            switch (charaPosType)
            {
                case BattleDef.CharaPosType.FORWARD:
                case BattleDef.CharaPosType.BACKWARD:
                    {
                        mem.charaBattleIconScript.setIconDisplay(bustUpEnable, this.type);
                        break;
                    }
                case BattleDef.CharaPosType.LIBERO:
                case BattleDef.CharaPosType.SUPPORT:
                case BattleDef.CharaPosType.BENCH:
                    {
                        mem.gameObject.SetActive(!bustUpEnable);
                        break;
                    }
                default:
                    {
                        AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "[updateTeamMemberStamina] unkwnown standPosType" + charaPosType);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// 控えのアイコンの大きさを変える.
    /// </summary>
    /// <param name="_scale"></param>
    public void benchIconChangeSize(Vector3 _scale)
    {
        foreach (Character chara in members.Values)
        {
            // Only the three bench and three support positions are rescaled; the exact position is
            // matched, not its category.
            switch (chara.charaData.nowStandPos)
            {
                case BattleDef.StandCharaPosType.BENCH1:
                case BattleDef.StandCharaPosType.BENCH2:
                case BattleDef.StandCharaPosType.BENCH3:
                case BattleDef.StandCharaPosType.SUPPORT1:
                case BattleDef.StandCharaPosType.SUPPORT2:
                case BattleDef.StandCharaPosType.SUPPORT3:
                    {
                        chara.gameObject.transform.localScale = _scale;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// ボンドエフェクトラインが表示されているか.
    /// </summary>
    public bool isBondsLineViewing()
    {
        bool hit = false;

        // Any entry that does not compare equal to null counts as showing. In this class the list
        // is only appended to.
        foreach (var element in this.bondsLineList)
        {
            if (element == null)
            {
                continue;
            }

            hit = true;
            break;
        }

        return hit;
    }

    /// <summary>
    /// NPCがスタミナ回復が必要と判定した場合の処理.
    /// </summary>
    /// <param name="isEffect">演出の有無.</param>
    public bool npcSetTimeCure(bool isEffect)
    {
        bool hit = false;

        // Curing is only considered when NPC_STAMINA_CURE_FLAG is set; otherwise false is
        // returned.
        if (!BattleDef.NPC_STAMINA_CURE_FLAG)
        {
            return hit;
        }

        MemoryData memoryData = new MemoryData();
        CharaData outCharaData = new CharaData();

        // Among members in position SP, the unused CARE memories (those not yet keys in
        // BattleMgr.rresidualCountList) are compared, and the largest careStamina wins, with ties
        // keeping the first. A userMemoryID of 0 marks that nothing is picked yet, and the ||
        // short-circuit keeps the placeholder's skillData from being read.
        foreach (var chara in members.Values)
        {
            if (chara.charaData.masterCharaId == 0)
            {
                continue;
            }

            if (chara.charaData.position != BattleDef.CharaPos.SP)
            {
                continue;
            }

            foreach (var memory in chara.charaData.enemyMemoryDataList)
            {
                if (BattleMgr.rresidualCountList.ContainsKey(memory.userMemoryID))
                {
                    continue;
                }

                if (memory.skillData.skillType != Skill.SkillType.CARE)
                {
                    continue;
                }

                if (memoryData.userMemoryID == 0 || memory.skillData.careStamina > memoryData.skillData.careStamina)
                {
                    memoryData = memory;
                    outCharaData = chara.charaData;
                }
            }
        }

        // With no unused cure, false is returned and nothing is recorded.
        if (memoryData.userMemoryID == 0)
        {
            return hit;
        }

        hit = true;

        // The memory is marked as used before it takes effect, so neither this method nor npcBuff
        // picks it again.
        BattleMgr.rresidualCountList.Add(memoryData.userMemoryID, 0);

        // With isEffect the cure is reserved through actionSelect and the phase switches to
        // SUPPORT_BONDS_SKILL. Without it, every non-empty member regains careStamina at once.
        if (isEffect)
        {
            // 予約送信.
            battleMgr.actionSelect.addReservSupportEnemy(memoryData, outCharaData);
            BattleMgr.changeBattlePhase(BattleDef.Phase.SUPPORT_BONDS_SKILL);
        }
        else
        {
            // ベンチで能力を表示しない場合はエフェクト発動しない.
            foreach (var chara in members.Values)
            {
                if (chara.charaData.masterCharaId == 0)
                {
                    continue;
                }

                //スタミナ回復.
                chara.updateStamina(memoryData.skillData.careStamina, true, false);
            }
        }

        return hit;
    }

    /// <summary>
    /// NPCがスタミナ回復以外の必要と判定した場合の処理.
    /// </summary>
    public void npcBuff()
    {
        if (!BattleDef.NPC_STAMINA_CURE_FLAG)
        {
            return;
        }

        // 一番低いスタミナ割合.
        float low = 1.0f;
        // low starts at 1.0 and ends as the lowest stamina rate among non-empty members.
        foreach (var chara in this.members.Values)
        {
            if (chara.charaData.masterCharaId == 0)
            {
                continue;
            }

            if (low > chara.getStaminaRate())
            {
                low = chara.getStaminaRate();
            }
        }

        // 全体の体力が減っていてれば回復系き確定.
        if (low <= (BattleDef.STAMINA_REST_PARAM_START_RATE))
        {
            //　まだ回復できるなら.
            if (npcSetTimeCure(true))
            {
                // When the lowest rate is at or below STAMINA_REST_PARAM_START_RATE, a cure with
                // effect is tried first, and a successful cure ends the call.
                return;
            }
        }

        // The two lists are filled in step, so index i of masterIDList names the SP member that
        // owns memory i.
        List<MemoryData> memoryDataList = new List<MemoryData>();
        List<int> masterIDList = new List<int>();

        foreach (var chara in members.Values)
        {
            if (chara.charaData.masterCharaId == 0)
            {
                continue;
            }

            // 演技技以外は除外.
            if (chara.charaData.position != BattleDef.CharaPos.SP)
            {
                continue;
            }

            foreach (var memory in chara.charaData.enemyMemoryDataList)
            {
                // スキルが演技技以外は除外.
                if (memory.skillData.skillType != Skill.SkillType.BUFF)
                {
                    continue;
                }

                // 演技回数チェック.
                if (BattleMgr.rresidualCountList.ContainsKey(memory.userMemoryID))
                {
                    continue;
                }

                memoryDataList.Add(memory);
                masterIDList.Add(chara.charaData.masterCharaId);
            }
        }

        if (memoryDataList.Count == 0)
        {
            return;
        }

        MemoryData outMemoryData = new MemoryData();
        // Random.Range with int bounds returns 0 to Count − 1 and picks one unused BUFF memory.
        // The member loop below keeps the last member whose master ID matches.
        int rand = UnityEngine.Random.Range(0, memoryDataList.Count);
        outMemoryData = memoryDataList[rand];

        CharaData outCharaData = null;

        foreach (var chara in members.Values)
        {
            if (chara.charaData.masterCharaId == 0)
            {
                continue;
            }

            if (chara.charaData.masterCharaId != masterIDList[rand])
            {
                continue;
            }

            outCharaData = chara.charaData;
        }

        // サポートユニットの発動ボイス再生.
        battleMgr.objSound.PlaySE(39, true);

        // 使用回数加算.
        BattleMgr.rresidualCountList.Add(outMemoryData.userMemoryID, 0);

        // 予約送信.
        battleMgr.actionSelect.addReservSupportEnemy(outMemoryData, outCharaData);
        // As in npcSetTimeCure, the memory is recorded in rresidualCountList, reserved through
        // actionSelect, and the phase switches to SUPPORT_BONDS_SKILL.
        BattleMgr.changeBattlePhase(BattleDef.Phase.SUPPORT_BONDS_SKILL);
    }

    /// <summary>
    /// スタミナ増減比較.
    /// </summary>
    /// <param name="x">比較値.</param>
    /// <param name="y">比較値.</param>
    /// <returns>正数:y,0:同値,負数：x.</returns>
    static public int CompareCharaStamina(Character x, Character y)
    {
        //体力が少ない順に並べる.
        return (int)(x.charaData.totalStatus.staminaBattle - y.charaData.totalStatus.staminaBattle);
    }
}
