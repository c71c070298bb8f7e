/*
 * Plays the animated log sequence for one spike-versus-block exchange in a battle and settles
 * which side wins it. The static calcTotalPower stores both sides' base powers and stamina
 * statuses first. An instance made by createLogAction or copyInstance then receives setData, which
 * fills labels and sprites and starts a chain: firstMove, memorySkill, bondSkill, logJostling,
 * charaCutIn, ballMove, cutInDestory, lastLog and destroy. Each step is fired by the finish event
 * of the longest tween of what it shows, by Invoke, or directly when there is nothing to show. The
 * totals, winning team, main statuses and battle manager are static and shared by all instances,
 * and the phase field lets Update skip ahead on a click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Its serialized fields reference three UI roots, startObj for the power comparison, end1Obj and
/// end2Obj for the two possible end screens, each holding matching labels and sprites for our side
/// and the other side.
/// </summary>
public class LogAction : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// setData and waitVoice append every ASSET they request here, and destroy unloads each entry's
    /// bundle by name when the sequence ends.
    /// </summary>
    private System.Collections.Generic.List<ASSET> loadAssetList = new System.Collections.Generic.List<ASSET>();
    public UnityEngine.GameObject startObj;
    public ABSprite startMyActionLabel;
    public ABSprite startMySubActionLabel;
    public UILabel startMyPowerTitleLabel;
    public PointCounter startMyPowerLabel;
    public ABSprite startMyLeftCharaSprite;
    public ABSprite startMyCenterCharaSprite;
    public ABSprite startMyRightCharaSprite;
    public ABSprite startEnemyActionLabel;
    public ABSprite startEnemySubActionLabel;
    public UILabel startEnemyPowerTitleLabel;
    public PointCounter startEnemyPowerLabel;
    public ABSprite startEnemyLeftCharaSprite;
    public ABSprite startEnemyCenterCharaSprite;
    public ABSprite startEnemyRightCharaSprite;
    /// <summary>
    /// Shown by lastLog only when winTeam is MY_TEAM; the end_1 fields below are its contents.
    /// </summary>
    public UnityEngine.GameObject end1Obj;
    public ABSprite end_1MyActionLabelDown;
    public ABSprite end_1MyActionLabel;
    public ABSprite end_1MySubActionLabel;
    public UILabel end_1MyPointLabel;
    public UILabel end_1MyFirstPowerTitleLabel;
    public UILabel end_1MyFirstPowerLabel;
    public UILabel end_1MyPowerTitleLabel;
    public UILabel end_1MyPowerLabel;
    public ABSprite end_1MyLeftCharaSprite;
    public ABSprite end_1MyCenterCharaSprite;
    public ABSprite end_1MyRightCharaSprite;
    public ABSprite end_1EnemyActionLabelDown;
    public ABSprite end_1EnemyActionLabel;
    public ABSprite end_1EnemySubActionLabel;
    public UILabel end_1EnemyPointLabel;
    public UILabel end_1EnemyFirstPowerTitleLabel;
    public UILabel end_1EnemyFirstPowerLabel;
    public UILabel end_1EnemyPowerTitleLabel;
    public UILabel end_1EnemyPowerLabel;
    public ABSprite end_1EnemyLeftCharaSprite;
    public ABSprite end_1EnemyCenterCharaSprite;
    public ABSprite end_1EnemyRightCharaSprite;
    /// <summary>
    /// Shown by lastLog only when winTeam is ENEMY_TEAM; the end_2 fields below are its contents.
    /// </summary>
    public UnityEngine.GameObject end2Obj;
    public ABSprite end_2MyActionLabelDown;
    public ABSprite end_2MyActionLabel;
    public ABSprite end_2MySubActionLabel;
    public UILabel end_2MyPointLabel;
    public UILabel end_2MyFirstPowerTitleLabel;
    public UILabel end_2MyFirstPowerLabel;
    public UILabel end_2MyPowerTitleLabel;
    public UILabel end_2MyPowerLabel;
    public ABSprite end_2MyLeftCharaSprite;
    public ABSprite end_2MyCenterCharaSprite;
    public ABSprite end_2MyRightCharaSprite;
    public ABSprite end_2EnemyActionLabelDown;
    public ABSprite end_2EnemyActionLabel;
    public ABSprite end_2EnemySubActionLabel;
    public UILabel end_2EnemyPointLabel;
    public UILabel end_2EnemyFirstPowerTitleLabel;
    public UILabel end_2EnemyFirstPowerLabel;
    public UILabel end_2EnemyPowerTitleLabel;
    public UILabel end_2EnemyPowerLabel;
    public ABSprite end_2EnemyLeftCharaSprite;
    public ABSprite end_2EnemyCenterCharaSprite;
    public ABSprite end_2EnemyRightCharaSprite;
    /// <summary>
    /// Step currently playing; each step method sets it on entry, Update reads it to choose what a
    /// click skips to, and cutInDestory checks it so a late Invoke does nothing after a skip.
    /// </summary>
    public BattleDef.LogActionPhase phase;
    /// <summary>
    /// Static: set from setData's team argument as a provisional winner and possibly overturned by
    /// logJostling once the final totals are compared.
    /// </summary>
    public static BattleDef.TeamType winTeam;
    /// <summary>
    /// Fetched once from AppMgr by the first setData call and reused by every instance after that;
    /// the other methods assume it is already set.
    /// </summary>
    private static BattleMgr battleMgr;
    /// <summary>
    /// totalPower is always our side's power and totalPowerEnemy the other side's, whichever side
    /// spikes; calcTotalPower sets both, the skill steps raise them and logJostling compares them.
    /// </summary>
    private static int totalPower;
    private static int totalPowerEnemy;
    /// <summary>
    /// The winning side's final total, chosen in logJostling and passed to the cut-in.
    /// </summary>
    private int viewPower;
    private BattleDef.ActionType actionType;
    /// <summary>
    /// setData assigns this twice while filling loadAssetList; logJostling replaces it with the
    /// asset for the side that won, and charaCutIn passes that one on.
    /// </summary>
    private ASSET assetDataCharaAct;
    private int actionCharaID;
    private CharaCutIn cutIn;
    private ModeStartPickUpPlay modeStartImpact;
    private MiniGameResult miniGameCourtBall;
    private MiniGameSkill miniGameMemorySkill;
    private MiniGameBond miniGameBondsSkill;
    private MemoryData skillData;
    private BondsSkill bondData;
    private MemoryData skillDataEnemy;
    private BondsSkill bondDataEnemy;
    /// <summary>
    /// Only setData's ENEMY_TEAM branch assigns this; it is handed unchanged to the memory and bond
    /// mini games.
    /// </summary>
    private BattleDef.LOG_POWER_TYPE powerType;
    private VoiceList actionCharaVoice;
    private System.Collections.Generic.List<Character> atkChara = new System.Collections.Generic.List<Character>();
    private System.Collections.Generic.List<Character> blockChara = new System.Collections.Generic.List<Character>();
    /// <summary>
    /// Stamina statuses of each side's main character, stored by calcTotalPower and used in that
    /// side's skill power calculations.
    /// </summary>
    private static Character.Status myMainCharaStatus;
    private static Character.Status enemyMainCharaStatus;
    private BattleDef.TeamType spikeTeam;

    /// <summary>
    /// Loads the prefab whose name ends in the enum's integer value, e.g. a logType of 2 loads
    /// Prefab/Battle/Dynamic/LogAction_2, and instantiates it. Assigning transform.parent keeps the
    /// world transform, so local position and scale are reset to put the copy at the parent's
    /// origin at unit size. The caller must still call setData to start playback.
    /// </summary>
    public static LogAction createLogAction(UnityEngine.Transform parentTrans, BattleDef.LogActionType logType)
    {
        var logAction = UnityEngine.Object.Instantiate(
                UnityEngine.Resources.Load<LogAction>("Prefab/Battle/Dynamic/LogAction_" + (int)logType)
            );
        logAction.transform.parent = parentTrans;
        logAction.transform.localPosition = UnityEngine.Vector3.zero;
        logAction.transform.localScale = UnityEngine.Vector3.one;
        return logAction;
    }

    /// <summary>
    /// Clones an existing instance instead of loading from Resources. A clone copies its template's
    /// active state, so it is switched on here, which lets the template stay hidden; parenting and
    /// the reset follow createLogAction.
    /// </summary>
    public static LogAction copyInstance(UnityEngine.Transform parentTrans, LogAction dummy)
    {
        var logAction = UnityEngine.Object.Instantiate(dummy);
        logAction.gameObject.SetActive(true);
        logAction.transform.parent = parentTrans;
        logAction.transform.localPosition = UnityEngine.Vector3.zero;
        logAction.transform.localScale = UnityEngine.Vector3.one;
        return logAction;
    }

    /// <summary>
    /// When BattleDef.SKIP_ENABLE is set, a left-button press jumps to the next step for the
    /// current phase. GetMouseButtonDown is true only on the frame of the press, so holding the
    /// button skips a single step.
    /// </summary>
    private void Update()
    {
        if (!BattleDef.SKIP_ENABLE) { return; }
        if(UnityEngine.Input.GetMouseButtonDown(0)){
            switch (phase)
            {
                // START lasts while the intro from firstMove plays; only its tween can move on.
                case BattleDef.LogActionPhase.START:
                    {
                        // なし
                        break;
                    }
                case BattleDef.LogActionPhase.MEMORY:
                    {
                        // 記銘スキル演出
                        if (miniGameMemorySkill != null)
                        {
                            // bondSkill reads the mini game's shown value into totalPower and
                            // destroys it. Without a memory skill no mini game exists and
                            // memorySkill had already moved on in the same call, so the click does
                            // nothing.
                            this.bondSkill();
                        }
                        break;
                    }
                case BattleDef.LogActionPhase.BOND:
                    {
                        // 絆スキル演出
                        if (miniGameBondsSkill != null)
                        {
                            // logJostling likewise reads back the bond mini game's shown value
                            // before destroying it.
                            this.logJostling();
                        }
                        break;
                    }
                case BattleDef.LogActionPhase.POINT_ROLL:
                    {
                        // ポイント加算演出
                        UITweener anim = Utility.getLongTimeTween(this.startObj.transform);
                        // The startObj tween's finish callback is removed first so that ending the
                        // tweens cannot also start charaCutIn in addition to the direct call
                        // below.
                        EventDelegate.Remove(anim.onFinished, charaCutIn);
                        // Brings the enemy counter to its end value; the own-side counter already
                        // had finish called in logJostling.
                        this.startEnemyPowerLabel.finish();
                        Utility.endAllTween(this.startObj.transform);
                        this.charaCutIn();
                        break;
                    }
                // lastLog sets LOG_END, which makes a pending cutInDestory return early, and
                // destroys whichever of the cut-in or ball is showing.
                case BattleDef.LogActionPhase.ACTION_CUT_IN:
                    {
                        // カットイン演出
                        this.lastLog();
                        break;
                    }
                // After LOG_END the end screen plays on to destroy and clicks are ignored.
                case BattleDef.LogActionPhase.LOG_END:
                    {
                        break;
                    }
            }
        }
       
    }

    /// <summary>
    /// ジャッジログセット
    /// </summary>
    public void setData(BattleDef.TeamType team, BattleDef.TeamType spikeTeam, bool isMiss, List<RallyLogData> actionData, int point, bool isBonds, List<Character> atkChara, List<Character> blockChara, MemoryData skillMemoryData, BondsSkill bondData, MemoryData skillMemoryDataEnemy, BondsSkill bondDataEnemy)
    {
        // battleMgr is static, so this lookup runs only for the first instance and later instances
        // reuse it.
        if (battleMgr == null)
        {
            battleMgr = AppMgr.getSceneBaseManager() as BattleMgr;
        }
        // Resetting to START means clicks do nothing until memorySkill runs.
        this.phase = BattleDef.LogActionPhase.START;
        this.atkChara = atkChara;
        this.blockChara = blockChara;
        this.spikeTeam = spikeTeam;
        // Turns on the touch action's filter and sets its panel to the log depth; charaCutIn
        // raises the depth further and lastLog turns the filter off again.
        battleMgr.getTouchAction().filterEnable(true);
        battleMgr.getTouchAction().panel.depth = BattleDef.LOG_ACTION_PANEL_DEPTH; 
        // Only a provisional winner; logJostling may overturn it after the skill bonuses are
        // added.
        winTeam = team;
        skillData = skillMemoryData;
        this.bondData = bondData;
        this.skillDataEnemy = skillMemoryDataEnemy;
        this.bondDataEnemy = bondDataEnemy;

        // The same point value goes on all four end-screen point labels, since only one end screen
        // is shown later.
        this.end_1EnemyPointLabel.text = point.ToString();
        this.end_1MyPointLabel.text = point.ToString();
        this.end_2EnemyPointLabel.text = point.ToString();
        this.end_2MyPointLabel.text = point.ToString();


        // 記銘スキルは毎回アセットロードする
        if (skillMemoryData!=null)
        {
            // The memory skill icon and, below, the bond art of both partners are recorded in
            // loadAssetList so destroy unloads their bundles.
            ASSET assetDataMemory = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, skillMemoryData,-1);
            this.loadAssetList.Add(assetDataMemory);
        }
        if (bondData !=null)
        {
            // Bond art is named by three-digit ids, e.g. a charaID of 12 becomes "012"; the
            // character and its partner are both added.
            ASSET assetBond = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_BONDS, bondData.charaID.ToString("d3"));
            this.loadAssetList.Add(assetBond);

            assetBond = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_BONDS, bondData.partnerID.ToString("d3"));
            this.loadAssetList.Add(assetBond);
        }

        // カットインスキル
        this.assetDataCharaAct = Utility.packageSecondAssetData(AssetBundleDef.BundleNameType.CHARA_ACTION, atkChara[0].charaData.masterCharaId.ToString("d3"), 4.ToString("0") + "_1");
        // The attacker's first character has been packaged with suffix "4_1" (4.ToString("0") is
        // "4"); atkChara[0] needs at least one attacker or the indexer throws
        // ArgumentOutOfRangeException.
        this.loadAssetList.Add(this.assetDataCharaAct);
        // The blocker's first character is packaged with suffix "5_1" and needs a non-empty
        // blockChara; logJostling packages whichever of the two matches the winner again.
        this.assetDataCharaAct = Utility.packageSecondAssetData(AssetBundleDef.BundleNameType.CHARA_ACTION, blockChara[0].charaData.masterCharaId.ToString("d3"), 5.ToString("0") + "_1");
        this.loadAssetList.Add(this.assetDataCharaAct);

        // All three roots are on only while their labels and sprites are filled in and are turned
        // off again before firstMove; each is shown later by its own step.
        this.startObj.SetActive(true);
        this.end1Obj.SetActive(true);
        this.end2Obj.SetActive(true);

        // エンドポイント
        switch (spikeTeam)
        {
            // When our team spikes, our side gets names ending "04" (4.ToString("d2")) and the
            // ATTACK title, the other side "05" and DEFENCE; the ENEMY_TEAM case swaps them, so
            // "04" always follows the spiking side. Any other spikeTeam value leaves every label
            // and sprite as the prefab had it.
            case BattleDef.TeamType.MY_TEAM:
                this.setSpriteName(this.end_1MyActionLabel, BattleDef.LOG_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_2MyActionLabel, BattleDef.LOG_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.startMyActionLabel, BattleDef.LOG_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_1MyActionLabelDown, BattleDef.LOG_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_2MyActionLabelDown, BattleDef.LOG_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.startMySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_1MySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_2MySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 4.ToString("d2"), true);

                this.setSpriteName(this.startEnemyActionLabel, BattleDef.LOG_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_1EnemyActionLabel, BattleDef.LOG_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_2EnemyActionLabel, BattleDef.LOG_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_1EnemyActionLabelDown, BattleDef.LOG_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_2EnemyActionLabelDown, BattleDef.LOG_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.startEnemySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_1EnemySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_2EnemySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 5.ToString("d2"), true);

                // Title text is the enum member's name as given by ToString, e.g. "ATTACK".
                this.startMyPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.ATTACK.ToString();
                this.end_1MyFirstPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.ATTACK.ToString();
                this.end_2MyFirstPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.ATTACK.ToString();
                this.end_2MyPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.ATTACK.ToString();

                this.startEnemyPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.DEFENCE.ToString();
                this.end_1EnemyPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.DEFENCE.ToString();
                this.end_2EnemyFirstPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.DEFENCE.ToString();
                this.end_2EnemyPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.DEFENCE.ToString();

                // 自分
                if (atkChara.Count >= 1)
                {
                    // Attackers fill our side from right to left: index 0 right, 1 center, 2 left.
                    // Characters after the third are not shown, and with fewer than three the
                    // unused slots are left untouched. Names are three-digit ids, e.g. 7 becomes
                    // "007", and snap is false, so no pixel-perfect pass runs.
                    this.setSpriteName(this.startMyRightCharaSprite, atkChara[0].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1MyRightCharaSprite, atkChara[0].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2MyRightCharaSprite, atkChara[0].charaData.masterCharaId.ToString("d3"), false);
                }
                if (atkChara.Count >= 2)
                {
                    this.setSpriteName(this.startMyCenterCharaSprite, atkChara[1].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1MyCenterCharaSprite, atkChara[1].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2MyCenterCharaSprite, atkChara[1].charaData.masterCharaId.ToString("d3"), false);
                }
                if (atkChara.Count >= 3)
                {
                    this.setSpriteName(this.startMyLeftCharaSprite, atkChara[2].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1MyLeftCharaSprite, atkChara[2].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2MyLeftCharaSprite, atkChara[2].charaData.masterCharaId.ToString("d3"), false);
                }

                // 相手
                if (blockChara.Count >= 1)
                {
                    // Blockers fill the other side from left to right, mirroring our side's order.
                    this.setSpriteName(this.startEnemyLeftCharaSprite, blockChara[0].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1EnemyLeftCharaSprite, blockChara[0].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2EnemyLeftCharaSprite, blockChara[0].charaData.masterCharaId.ToString("d3"), false);
                }
                if (blockChara.Count >= 2)
                {
                    this.setSpriteName(this.startEnemyCenterCharaSprite, blockChara[1].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1EnemyCenterCharaSprite, blockChara[1].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2EnemyCenterCharaSprite, blockChara[1].charaData.masterCharaId.ToString("d3"), false);
                }
                if (blockChara.Count >= 3)
                {
                    this.setSpriteName(this.startEnemyRightCharaSprite, blockChara[2].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1EnemyRightCharaSprite, blockChara[2].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2EnemyRightCharaSprite, blockChara[2].charaData.masterCharaId.ToString("d3"), false);
                }
                break;

            case BattleDef.TeamType.ENEMY_TEAM:
                // Only this branch sets powerType.
                this.powerType = BattleDef.LOG_POWER_TYPE.DEFENCE;
                this.setSpriteName(this.startMyActionLabel, BattleDef.LOG_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_1MyActionLabel, BattleDef.LOG_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_2MyActionLabel, BattleDef.LOG_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_1MyActionLabelDown, BattleDef.LOG_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_2MyActionLabelDown, BattleDef.LOG_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.startMySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_1MySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 5.ToString("d2"), true);
                this.setSpriteName(this.end_2MySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 5.ToString("d2"), true);

                this.setSpriteName(this.startEnemyActionLabel, BattleDef.LOG_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_1EnemyActionLabel, BattleDef.LOG_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_2EnemyActionLabel, BattleDef.LOG_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_1EnemyActionLabelDown, BattleDef.LOG_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_2EnemyActionLabelDown, BattleDef.LOG_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.startEnemySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_1EnemySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 4.ToString("d2"), true);
                this.setSpriteName(this.end_2EnemySubActionLabel, BattleDef.LOG_SUB_ACTION_NAME + 4.ToString("d2"), true);

                this.startMyPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.DEFENCE.ToString();
                this.end_1MyFirstPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.DEFENCE.ToString();
                this.end_2MyFirstPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.DEFENCE.ToString();
                this.end_2MyPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.DEFENCE.ToString();

                this.startEnemyPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.ATTACK.ToString();
                this.end_1EnemyPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.ATTACK.ToString();
                this.end_2EnemyFirstPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.ATTACK.ToString();
                this.end_2EnemyPowerTitleLabel.text = BattleDef.LOG_POWER_TYPE.ATTACK.ToString();

                // 相手
                if (atkChara.Count >= 1)
                {
                    // With the enemy spiking, its attackers go on the enemy side left to right and
                    // our blockers on our side right to left, so each side keeps the slot order of
                    // the MY_TEAM case.
                    this.setSpriteName(this.startEnemyLeftCharaSprite, atkChara[0].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1EnemyLeftCharaSprite, atkChara[0].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2EnemyLeftCharaSprite, atkChara[0].charaData.masterCharaId.ToString("d3"), false);
                }
                if (atkChara.Count >= 2)
                {
                    this.setSpriteName(this.startEnemyCenterCharaSprite, atkChara[1].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1EnemyCenterCharaSprite, atkChara[1].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2EnemyCenterCharaSprite, atkChara[1].charaData.masterCharaId.ToString("d3"), false);
                }
                if (atkChara.Count >= 3)
                {
                    this.setSpriteName(this.startEnemyRightCharaSprite, atkChara[2].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1EnemyRightCharaSprite, atkChara[2].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2EnemyRightCharaSprite, atkChara[2].charaData.masterCharaId.ToString("d3"), false);
                }

                if (blockChara.Count >= 1)
                {
                    this.setSpriteName(this.startMyRightCharaSprite, blockChara[0].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1MyRightCharaSprite, blockChara[0].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2MyRightCharaSprite, blockChara[0].charaData.masterCharaId.ToString("d3"), false);
                }
                if (blockChara.Count >= 2)
                {
                    this.setSpriteName(this.startMyCenterCharaSprite, blockChara[1].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1MyCenterCharaSprite, blockChara[1].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2MyCenterCharaSprite, blockChara[1].charaData.masterCharaId.ToString("d3"), false);
                }
                if (blockChara.Count >= 3)
                {
                    this.setSpriteName(this.startMyLeftCharaSprite, blockChara[2].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_1MyLeftCharaSprite, blockChara[2].charaData.masterCharaId.ToString("d3"), false);
                    this.setSpriteName(this.end_2MyLeftCharaSprite, blockChara[2].charaData.masterCharaId.ToString("d3"), false);
                }
                break;
        }

        // The roots are hidden again, and firstMove starts the intro that begins the callback
        // chain.
        this.startObj.SetActive(false);
        this.end1Obj.SetActive(false);
        this.end2Obj.SetActive(false);
        this.firstMove();
    }


    /// <summary>
    /// 縦割り攻撃のパワー計算
    /// </summary>
    /// <param name="atkChara"></param>
    /// <param name="blockChara"></param>
    public static void calcTotalPower(Character atkChara, Character blockChara, BattleDef.TeamType spikeTeam)
    {
        // Both totals are zeroed first, so a spikeTeam other than MY_TEAM or ENEMY_TEAM leaves
        // them at 0 while the main statuses keep their earlier values. memorySkill and later steps
        // read these statics, so this must run for the current exchange before an instance reaches
        // memorySkill.
        totalPower = 0;
        totalPowerEnemy = 0;
        switch (spikeTeam)
        {
            case BattleDef.TeamType.MY_TEAM:
                // The attacker's SPIKE status and the blocker's BLOCK status, both at factor 1f,
                // are truncated toward zero by the int cast, e.g. 152.8 becomes 152. The spiking
                // side decides which total each value goes to.
                totalPower = (int)atkChara.getActionStatus(BattleDef.ActionType.SPIKE, 1f);
                LogAction.myMainCharaStatus = atkChara.getStaminaStatus();
                totalPowerEnemy = (int)blockChara.getActionStatus(BattleDef.ActionType.BLOCK, 1f);
                LogAction.enemyMainCharaStatus = blockChara.getStaminaStatus();
                break;

            case BattleDef.TeamType.ENEMY_TEAM:
                totalPowerEnemy = (int)atkChara.getActionStatus(BattleDef.ActionType.SPIKE, 1f);
                LogAction.enemyMainCharaStatus = atkChara.getStaminaStatus();
                totalPower = (int)blockChara.getActionStatus(BattleDef.ActionType.BLOCK, 1f);
                LogAction.myMainCharaStatus = blockChara.getStaminaStatus();
                break;
        }
    }

    /// <summary>
    /// 後衛チャレンジタイプかどうか
    /// </summary>
    /// <returns></returns>
    public static bool isLogTypeBACKFOOT()
    {
        bool back = true;
        // Returns false only when our total times LOG_ACTION_TYPE_CHECK_RATE is strictly greater
        // than the enemy total; equality gives true. With totalPower 100 and a rate of 2, the
        // product 200 gives false against an enemy 199 and true against 200. It reads whatever
        // calcTotalPower or the skill steps last stored.
        if ((LogAction.totalPower * BattleDef.LOG_ACTION_TYPE_CHECK_RATE) > LogAction.totalPowerEnemy)
        {
            back = false;
        }
        return back;
    }

    /// <summary>
    /// 記銘スキルの数値演出
    /// </summary>
    public void firstMove()
    {
        // The touch action object hosts every effect this sequence creates, so it is turned on
        // before the intro is placed under it.
        battleMgr.getTouchAction().gameObject.SetActive(true);
        this.modeStartImpact = ModeStartPickUpPlay.createInstance(battleMgr.getTouchAction().transform);
        UITweener anim = Utility.getLongTimeTween(this.modeStartImpact.transform);
        // memorySkill runs when the intro's longest tween finishes; Update ignores clicks during
        // START, so this callback is the only way forward.
        EventDelegate.Add(anim.onFinished, memorySkill);
    }

    public void memorySkill()
    {
        if (this.modeStartImpact != null)
        {
            UnityEngine.Object.Destroy(this.modeStartImpact.gameObject);
        }
        // From here a click can skip the memory mini game, if one is created below.
        this.phase = BattleDef.LogActionPhase.MEMORY;
        // 相手の記銘スキル
        if(this.skillDataEnemy != null){
            // The enemy memory bonus is added straight to the total with no animation, before our
            // side's steps, which may run on to logJostling at once. It happens whether or not our
            // side has a memory skill.
            LogAction.totalPowerEnemy += MiniGamePowerValue.getUpPower(LogAction.enemyMainCharaStatus, this.skillDataEnemy.skillData);
        }
        if (this.skillData != null)
        {
            // Our memory skill runs as a mini game cloned from battleMgr.dummySkill, starting from
            // the current totalPower and our main status; bondSkill later reads back its shown
            // value. The tween's finish, or a click, leads to bondSkill.
            this.miniGameMemorySkill = MiniGameSkill.copyInstance(battleMgr.getTouchAction().transform, battleMgr.dummySkill);
            this.miniGameMemorySkill.setData(this.skillData, this.skillData.skillData, LogAction.totalPower, myMainCharaStatus,this.powerType, true,0, BattleDef.TeamType.MY_TEAM, BattleDef.TOUCH_ACTION_RESULT.NONE);
            UITweener anim = Utility.getLongTimeTween(this.miniGameMemorySkill.transform);
            EventDelegate.Add(anim.onFinished, bondSkill);
        }
        else
        {
            // Without our memory skill the chain continues at once, inside this same call.
            this.bondSkill();
        }
    }

    public void bondSkill()
    {
        if (this.miniGameMemorySkill != null)
        {
            // The memory mini game's shown power becomes the new totalPower before it is
            // destroyed, so the bond step starts from the boosted value, e.g. 200 raised to 230
            // makes the bond mini game start at 230.
            LogAction.totalPower = this.miniGameMemorySkill.getPowerValue().getViewValue();
            UnityEngine.Object.Destroy(this.miniGameMemorySkill.gameObject);
        }

        this.phase = BattleDef.LogActionPhase.BOND;

        // 相手の絆スキル
        if (this.bondDataEnemy != null)
        {
            // Added without animation, from the enemy main status, in the same way as the enemy
            // memory bonus.
            LogAction.totalPowerEnemy += MiniGamePowerValue.getUpPower(LogAction.enemyMainCharaStatus, this.bondDataEnemy);
        }

        if (this.bondData != null)
        {
            // Our bond mini game is cloned from battleMgr.dummyBond and given the bond's own
            // actionType together with powerType; its tween's finish, or a click, leads to
            // logJostling, and without a bond skill logJostling runs at once.
            this.miniGameBondsSkill = MiniGameBond.copyInstance(battleMgr.getTouchAction().transform, battleMgr.dummyBond);
            this.miniGameBondsSkill.setData(this.bondData, LogAction.totalPower, myMainCharaStatus, this.bondData.actionType, this.powerType, true);
            UITweener anim = Utility.getLongTimeTween(this.miniGameBondsSkill.transform);
            EventDelegate.Add(anim.onFinished, logJostling);
        }
        else
        {
            this.logJostling();
        }
    }

    public void logJostling()
    {
        this.phase = BattleDef.LogActionPhase.POINT_ROLL;
        if (this.miniGameBondsSkill != null)
        {
            // The final own total is read back from the bond mini game if one ran; otherwise
            // totalPower keeps the value left by the memory step.
            LogAction.totalPower = this.miniGameBondsSkill.getPowerValue().getViewValue();
            UnityEngine.Object.Destroy(this.miniGameBondsSkill.gameObject);
        }

        // 勝利チームの確定
        if (LogAction.winTeam == BattleDef.TeamType.MY_TEAM)
        {
            // The provisional winner changes only when the other side's total is strictly higher,
            // so ties keep it: with MY_TEAM provisional, 300 against 300 stays MY_TEAM, while 300
            // against 301 becomes ENEMY_TEAM.
            if (LogAction.totalPowerEnemy > LogAction.totalPower)
            {
                LogAction.winTeam = BattleDef.TeamType.ENEMY_TEAM;
            }
        }
        else
        {
            if (LogAction.totalPowerEnemy < LogAction.totalPower)
            {
                LogAction.winTeam = BattleDef.TeamType.MY_TEAM;
            }
        }

        //対応するカットイン
        if (LogAction.winTeam == this.spikeTeam)
        {
            // If the winner is the spiking side, the first attacker's spike cut-in is used,
            // otherwise the first blocker's block cut-in; actionCharaID picks whose voice
            // waitVoice loads.
            this.actionType = BattleDef.ActionType.SPIKE;
            this.assetDataCharaAct = Utility.packageSecondAssetData(AssetBundleDef.BundleNameType.CHARA_ACTION, atkChara[0].charaData.masterCharaId.ToString("d3"), 4.ToString("0") + "_1");
            this.actionCharaID = atkChara[0].charaData.masterCharaId;
        }
        else
        {
            this.actionType = BattleDef.ActionType.BLOCK;
            this.assetDataCharaAct = Utility.packageSecondAssetData(AssetBundleDef.BundleNameType.CHARA_ACTION, blockChara[0].charaData.masterCharaId.ToString("d3"), 5.ToString("0") + "_1");
            this.actionCharaID = blockChara[0].charaData.masterCharaId;
        }

        // Both end screens receive the final totals as first and current values alike, so
        // whichever one lastLog shows is already filled in.
        this.end_1MyFirstPowerLabel.text = LogAction.totalPower.ToString();
        this.end_2MyFirstPowerLabel.text = LogAction.totalPower.ToString();
        this.end_1MyPowerLabel.text = LogAction.totalPower.ToString();
        this.end_2MyPowerLabel.text = LogAction.totalPower.ToString();

        this.end_1EnemyFirstPowerLabel.text = LogAction.totalPowerEnemy.ToString();
        this.end_2EnemyFirstPowerLabel.text = LogAction.totalPowerEnemy.ToString();
        this.end_1EnemyPowerLabel.text = LogAction.totalPowerEnemy.ToString();
        this.end_2EnemyPowerLabel.text = LogAction.totalPowerEnemy.ToString();

        // 加算される最終値
        switch (LogAction.winTeam)
        {
            case BattleDef.TeamType.MY_TEAM:
                // The winner's total, which charaCutIn passes to the cut-in.
                this.viewPower = LogAction.totalPower;
                break;

            case BattleDef.TeamType.ENEMY_TEAM:
                this.viewPower = LogAction.totalPowerEnemy;
                break;
        }

        this.startObj.SetActive(true);

        // startObj plays the power comparison; when its longest tween finishes charaCutIn runs,
        // unless a click has already removed that callback and called it directly.
        UITweener anim = Utility.getLongTimeTween(this.startObj.transform);
        EventDelegate.Add(anim.onFinished, this.charaCutIn);
        // Both counters run for 90% of the tween's delay plus duration, e.g. a 0.5 s delay and 1.5
        // s duration give 1.8 s, so counting finishes before the tween does.
        this.startMyPowerLabel.startCounter(LogAction.totalPower, 0, (anim.duration + anim.delay) * 0.9f, -1);
        this.startMyPowerLabel.finish();
        this.startEnemyPowerLabel.startCounter(LogAction.totalPowerEnemy, 0, (anim.duration + anim.delay) * 0.9f, -1);
    }

    public void charaCutIn()
    {
        this.phase = BattleDef.LogActionPhase.ACTION_CUT_IN;
        // Raises the touch action panel from the log depth set in setData to the pick-up depth for
        // the cut-in.
        battleMgr.getTouchAction().panel.depth = BattleDef.LOG_ACTION_PANEL_DEPTH_PICK_UP;
        this.cutIn = CharaCutIn.copyInstance(battleMgr.getTouchAction().transform, battleMgr.dummyCutIn);

        // The cut-in gets the winner, the spike or block action, the winner's total and the action
        // asset chosen in logJostling, with the gauge result set to NONE.
        this.cutIn.setData(LogAction.winTeam, this.actionType, this.viewPower, this.assetDataCharaAct, true, false, false);
        this.cutIn.setGaugeResult(BattleDef.TOUCH_ACTION_RESULT.NONE);
        
        UITweener anim = Utility.getLongTimeTween(this.cutIn.transform);
        // ballMove is scheduled 0.2 s before the cut-in's longest tween ends, e.g. delay 0.3 and
        // duration 1.5 give 1.6 s. Invoke finds the method by this string, so renaming ballMove
        // requires changing it here.
        this.Invoke("ballMove", anim.delay + anim.duration - 0.2f);

        // The voice loads and plays alongside the cut-in's timing, without holding up the chain.
        this.StartCoroutine(waitVoice(this.actionType, this.actionCharaID));
    }
    IEnumerator waitVoice(BattleDef.ActionType action, int masterID)
    {
        // The voice bundle and the asset in it share one name, the voice prefix plus the
        // three-digit id, e.g. 21 gives the prefix followed by "021"; recording it in
        // loadAssetList lets destroy unload it.
        ASSET assetData = new ASSET();
        assetData.bundleName = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + masterID.ToString("d3");
        assetData.name = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + masterID.ToString("d3");
        loadAssetList.Add(assetData);
        
        // Any voice object this instance made earlier is destroyed before a new one is created.
        if (actionCharaVoice != null)
        {
            Destroy(actionCharaVoice.gameObject);
        }

        GameObject voiceAsset = null;
        // Waits on AssetLoader's download coroutine; its callback stores the loaded prefab for
        // instantiation below.
        yield return AssetLoader.Instance.DownloadCoroutine<GameObject>(assetData.bundleName, assetData.name, (GameObject temp) =>
        {
            voiceAsset = temp;
        });

        var voiceObj = Instantiate(voiceAsset);
        actionCharaVoice = voiceObj.GetComponent<VoiceList>();

        // BLOCK plays the clip under VOICE_KEY_NAME[5]; SPIKE and every other action play
        // VOICE_KEY_NAME[4].
        switch (action)
        {
            case BattleDef.ActionType.BLOCK:
                battleMgr.objSound.PlaySE(actionCharaVoice.GetClip(BattleDef.VOICE_KEY_NAME[5]), true, 1f);
                break;
            default:
                battleMgr.objSound.PlaySE(actionCharaVoice.GetClip(BattleDef.VOICE_KEY_NAME[4]), true, 1f);
                break;
        }
    }
    public void ballMove()
    {
        // tweenAlphaStart starts the cut-in's fade and returns the delay used before cutInDestory.
        // Once the cut-in has been destroyed, for example by a skip, the Unity null check fails
        // and the delay stays 0.
        float time = 0f;
        if (this.cutIn != null)
        {
            time = this.cutIn.tweenAlphaStart();
        }
        this.Invoke("cutInDestory", time);
    }

    public void cutInDestory()
    {
        // Both guards keep a late Invoke harmless: after a skip, lastLog has set LOG_END and
        // destroyed the cut-in, so no ball effect appears over the end screen.
        if (this.cutIn == null) { return; }
        if (this.phase != BattleDef.LogActionPhase.ACTION_CUT_IN) { return; }
        UnityEngine.Object.Destroy(this.cutIn.gameObject);
        // Random.Range with int arguments excludes the upper bound, so a value from 0 to 3 is
        // picked and used as the key into battleMgr.dummyMiniGameResultList.
        BattleDef.ActionResultBallPrefabType type = (BattleDef.ActionResultBallPrefabType)UnityEngine.Random.Range(0, 4);
        this.miniGameCourtBall = MiniGameResult.copyInstance(battleMgr.getTouchAction().transform, battleMgr.dummyMiniGameResultList[type]);
        UITweener anim = Utility.getLongTimeTween(this.miniGameCourtBall.transform);
        // When the ball effect's longest tween ends lastLog runs; a click during ACTION_CUT_IN
        // reaches it directly.
        EventDelegate.Add(anim.onFinished, lastLog);
    }
    public void lastLog()
    {
        this.phase = BattleDef.LogActionPhase.LOG_END;
        // Releases the touch filter turned on in setData, then destroys the cut-in and ball if
        // they still exist, which covers both the normal path and a skip.
        battleMgr.getTouchAction().filterEnable(false);
        if (this.cutIn != null)
        {
            UnityEngine.Object.Destroy(this.cutIn.gameObject);
        }
        if (this.miniGameCourtBall != null)
        {
            UnityEngine.Object.Destroy(this.miniGameCourtBall.gameObject);
        }
        this.startObj.SetActive(false);
        // Only the winner's end screen is shown, and its longest tween's finish calls destroy.
        switch (LogAction.winTeam)
        {
            case BattleDef.TeamType.MY_TEAM:
                this.end1Obj.SetActive(true);
                UITweener anim = Utility.getLongTimeTween(this.end1Obj.transform);
                EventDelegate.Add(anim.onFinished, this.destroy);
                AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "LogAction event set " + anim.gameObject.name);
                break;
            case BattleDef.TeamType.ENEMY_TEAM:
                this.end2Obj.SetActive(true);
                anim = Utility.getLongTimeTween(this.end2Obj.transform);
                EventDelegate.Add(anim.onFinished, this.destroy);
                AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "LogAction event set " + anim.gameObject.name);
                break;
        } 
    }

    public void destroy()
    {
        // Unloads each recorded bundle by name, lets Resources.UnloadUnusedAssets free whatever no
        // longer has references, and finally destroys this object along with its child screens.
        foreach (var i in loadAssetList)
        {
            AssetBundleManager.UnloadAssetBundle(i.bundleName);
        }
        Resources.UnloadUnusedAssets();
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// スプライトセット
    /// </summary>
    /// <param name="sprite">対象スプライト</param>
    /// <param name="name">スプライト名</param>
    private void setSpriteName(ABSprite sprite, string name, bool snap = false)
    {
        // Missing sprite references are skipped, so a prefab may leave any of these fields empty.
        if (sprite == null)
        {
            return;
        }
        // The sprite object is activated before it is renamed; with snap, MakePixelPerfect is
        // deferred to the end of the frame by a coroutine that runs on this component.
        sprite.gameObject.SetActive(true);
        sprite.spriteName = name;
        if (snap)
        {
            StartCoroutine(this.snapCoroutine(sprite));
        }
    }

    public IEnumerator snapCoroutine(ABSprite sprite)
    {
        // The coroutine belongs to this component, so it stops without resizing if this object is
        // deactivated or destroyed before the frame ends.
        yield return new WaitForEndOfFrame();
        sprite.MakePixelPerfect(); 
    }
}
