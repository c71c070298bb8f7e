/*
 * Holds one memory card's data and fills it from server JSON. setJsonData loads the full owned
 * record, and setRewardJsonData overwrites only the fields a reward carries. The copy constructor
 * copies most fields and shares setCharaNameList and specialEffectRateList with its source, so a
 * later load into either object changes the dictionaries both of them see. setJsonData clears
 * setCharaNameList without refilling it, setRewardJsonData rebuilds it, and both rebuild
 * specialEffectRateList. getDressId, getMixExp and getTextureName derive values without changing
 * any field, and getMixExp reads its argument rather than the receiver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>メモリーデータ.</summary>
public class MemoryData
{
    /// <summary>ユーザーの所持メモリーID.</summary>
    public int userMemoryID;
    /// <summary>マスターのメモリーID.</summary>
    public int masterMemoryID;
    /// <summary>メモリーの使用キャラID.</summary>
    public int userCharaNo;
    /// <summary>メモリーの名前.</summary>
    public string memoryName;
    /// <summary>メモリーのサブ名前.</summary>
    public string memorySubName;
    /// <summary>メモリーのアセットデータ.</summary>
    public ASSET assetData;
    /// <summary>メモリーの向き.</summary>
    public MemoryDef.MemoryDirection direction;
    /// <summary>メモリーのレアリティ.</summary>
    public int rarity;
    /// <summary>メモリーの育成ステータス.</summary>
    public Character.Status memoryStatus = new Character.Status();
    /// <summary>メモリーのステータス経験値.</summary>
    public int exp;
    /// <summary>メモリーの次のレベル時の必要経験値.</summary>
    public int nextExp;
    /// <summary>メモリーの成功度.</summary>
    public int addition;
    /// <summary>メモリーの成功度LV.</summary>
    public int additionLV;
    /// <summary>メモリーの進化回数.</summary>
    public int evolCount;

    /// <summary>メモリーのスキルデータ.</summary>
    public Skill skillData = new Skill();

    /// <summary>同時掛けキャラ1ID.</summary>
    public int setCharaId1;
    /// <summary>同時掛けキャラ2ID.</summary>
    public int setCharaId2;
    /// <summary>同時掛けキャラ3ID.</summary>
    public int setCharaId3;
    /// <summary>同時掛けキャラ4ID.</summary>
    public int setCharaId4;
    /// <summary>同時掛けキャラ5ID.</summary>
    public int setCharaId5;
    /// <summary>同時掛けキャラ6ID.</summary>
    public int setCharaId6;

    /// <summary>同時掛けキャラ1のアクションカットインID.</summary>
    public int setChara1ActionCutInID = 1;
    /// <summary>同時掛けキャラ2のアクションカットインID.</summary>
    public int setCharaId2ActionCutInID = 1;
    /// <summary>同時掛けキャラ3のアクションカットインID.</summary>
    public int setCharaId3ActionCutInID = 1;
    /// <summary>同時掛けキャラ4のアクションカットインID.</summary>
    public int setCharaId4ActionCutInID = 1;
    /// <summary>同時掛けキャラ5のアクションカットインID.</summary>
    public int setCharaId5ActionCutInID = 1;
    /// <summary>同時掛けキャラ6のアクションカットインID.</summary>
    public int setCharaId6ActionCutInID = 1;

    /// <summary>同時掛けキャラ1衣装ID.</summary>
    public int dressId1;
    /// <summary>同時掛けキャラ2衣装ID.</summary>
    public int dressId2;
    /// <summary>同時掛けキャラ3衣装ID.</summary>
    public int dressId3;
    /// <summary>同時掛けキャラ4衣装ID.</summary>
    public int dressId4;
    /// <summary>同時掛けキャラ5衣装ID.</summary>
    public int dressId5;
    /// <summary>同時掛けキャラ6衣装ID.</summary>
    public int dressId6;

    /// <summary>同時掛けキャラの名前リスト.</summary>
    public Dictionary<int, string> setCharaNameList = new Dictionary<int, string>();

    /// <summary>取得日時.</summary>
    public DateTime getDay;

    /// <summary>装備中かどうか.</summary>
    public bool isEquipment;

    /// <summary>ロック中かどうか.</summary>
    public bool isLock;

    /// <summary>シリアルID.</summary>
    public int serialID;

    /// <summary>初期化.</summary>
    public MemoryData(){
        // Resets every field to its empty value; the set-character name list and action cut-in IDs
        // are left as the field initializers set them.
        userMemoryID = 0;
        // userCharaNo, assetData, getDay, isEquipment, isLock, serialID and the add* and init*
        // status members are not assigned here, so they keep their type defaults.
        masterMemoryID = 0;
        memoryName = string.Empty;
        memorySubName = string.Empty;
        direction = MemoryDef.MemoryDirection.FRONT;
        rarity = 0;
        // memoryStatus and skillData were already created by their field initializers before this
        // body runs, so these writes only zero members of fresh objects.
        memoryStatus.lv = 0;
        memoryStatus.lvMax = 0;
        evolCount = 0;
        exp = 0;
        nextExp = 0;
        addition = 0;
        additionLV = 0;
        memoryStatus.power = 0;
        memoryStatus.speed = 0;
        memoryStatus.technique = 0;
        memoryStatus.brain = 0;
        memoryStatus.staminaMax = 0;
        memoryStatus.jump = 0;
        skillData.id = 0;
        skillData.memoryID = 0;
        skillData.skillRange = Skill.SkillRange.NULL;
        skillData.skillName = string.Empty;
        skillData.skillExplnatory = string.Empty;
        skillData.skillType = Skill.SkillType.NULL;
        skillData.actionType = BattleDef.ActionType.NULL;
        // Only addStatus is zeroed here; skillData.buffMemoryStatus, countDown and targetPos keep
        // whatever a new Skill starts with.
        skillData.addStatus.power = 0;
        skillData.addStatus.speed = 0;
        skillData.addStatus.technique = 0;
        skillData.addStatus.brain = 0;
        skillData.addStatus.staminaMax = 0;
        skillData.addStatus.jump = 0;
        skillData.careStamina = 0;
        skillData.upTension = 0;
        skillData.isPercent = false;
        setCharaId1 = 0;
        setCharaId2 = 0;
        setCharaId3 = 0;
        setCharaId4 = 0;
        setCharaId5 = 0;
        setCharaId6 = 0;
        dressId1 = 0;
        dressId2 = 0;
        dressId3 = 0;
        dressId4 = 0;
        dressId5 = 0;
        dressId6 = 0;
        storyData.id = 0;
        storyData.name = string.Empty;
        effectType = 0;
        specialEffectText = string.Empty;
        // On a new instance the field initializer has just created this dictionary, so it is empty
        // both before and after the call.
        specialEffectRateList.Clear();
    }

    /// <summary>
    /// Copy constructor. setCharaNameList and specialEffectRateList are shared with the source by
    /// reference, so changing one instance's dictionary changes the other's.
    /// </summary>
    public MemoryData(MemoryData data){
        // data must not be null, since the first read of one of its fields would throw a
        // NullReferenceException.
        userMemoryID = data.userMemoryID;
        masterMemoryID = data.masterMemoryID; 
        memoryName = data.memoryName;
        memorySubName = data.memorySubName;
        direction = data.direction;
        rarity = data.rarity;
        // Values are written into this instance's own memoryStatus from its field initializer, so
        // later edits to the source's status members do not show here.
        memoryStatus.lv = data.memoryStatus.lv;
        memoryStatus.lvMax = data.memoryStatus.lvMax;
        evolCount = data.evolCount;
        exp = data.exp;
        nextExp = data.nextExp;
        addition = data.addition;
        additionLV = data.additionLV;
        // Only the base stats are copied; the add* and init* members that setJsonData fills stay
        // at their initial values in the copy.
        memoryStatus.power = data.memoryStatus.power;
        memoryStatus.speed = data.memoryStatus.speed;
        memoryStatus.technique = data.memoryStatus.technique;
        memoryStatus.brain = data.memoryStatus.brain;
        memoryStatus.staminaMax = data.memoryStatus.staminaMax;
        memoryStatus.jump = data.memoryStatus.jump;
        skillData.id = data.skillData.id;
        // The skill's memoryID is taken from the source's master memory ID, not from its skill
        // data, so the two always agree after a copy.
        skillData.memoryID = data.masterMemoryID;
        skillData.skillRange = data.skillData.skillRange;
        skillData.skillName = data.skillData.skillName;
        skillData.skillExplnatory = data.skillData.skillExplnatory;
        skillData.skillType = data.skillData.skillType;
        skillData.actionType = data.skillData.actionType;
        skillData.addStatus.power = data.skillData.addStatus.power;
        skillData.addStatus.speed = data.skillData.addStatus.speed;
        skillData.addStatus.technique = data.skillData.addStatus.technique;
        skillData.addStatus.brain = data.skillData.addStatus.brain;
        skillData.addStatus.staminaMax = data.skillData.addStatus.staminaMax;
        skillData.addStatus.jump = data.skillData.addStatus.jump;
        // buffMemoryStatus, targetPos and countDown are copied although the default constructor
        // leaves them alone, so a copy keeps the source's buff settings.
        skillData.buffMemoryStatus.power = data.skillData.buffMemoryStatus.power;
        skillData.buffMemoryStatus.speed = data.skillData.buffMemoryStatus.speed;
        skillData.buffMemoryStatus.technique = data.skillData.buffMemoryStatus.technique;
        skillData.buffMemoryStatus.brain = data.skillData.buffMemoryStatus.brain;
        skillData.buffMemoryStatus.staminaMax = data.skillData.buffMemoryStatus.staminaMax;
        skillData.buffMemoryStatus.jump = data.skillData.buffMemoryStatus.jump;
        skillData.careStamina = data.skillData.careStamina;
        skillData.upTension = data.skillData.upTension;
        skillData.isPercent = data.skillData.isPercent;
        skillData.targetPos = data.skillData.targetPos;
        skillData.countDown = data.skillData.countDown;
        setCharaId1 = data.setCharaId1;
        setCharaId2 = data.setCharaId2;
        setCharaId3 = data.setCharaId3;
        setCharaId4 = data.setCharaId4;
        setCharaId5 = data.setCharaId5;
        setCharaId6 = data.setCharaId6;
        dressId1 = data.dressId1;
        dressId2 = data.dressId2;
        dressId3 = data.dressId3;
        dressId4 = data.dressId4;
        dressId5 = data.dressId5;
        dressId6 = data.dressId6;
        // The fresh dictionary from this instance's field initializer is dropped for the source's,
        // so clearing it through setJsonData or setRewardJsonData on either object empties it for
        // both.
        setCharaNameList = data.setCharaNameList;
        storyData.id = data.storyData.id;
        storyData.name = data.storyData.name;
        // effectType is reset to 0 and is not copied from the source.
        effectType = 0;
        // userCharaNo, assetData, getDay, isEquipment, isLock and serialID are not copied and keep
        // their type defaults in the new object.
        specialEffectText = data.specialEffectText;
        specialEffectRateList = data.specialEffectRateList;
    }

    /// <summary>JSONからデータを格納.</summary>
    public void setJsonData(IDictionary _json){
        // Reads the full owned-memory record from the server. Each key must be present; a missing
        // or non-numeric value makes Convert throw partway through, leaving the object half
        // filled.
        userMemoryID = Convert.ToInt32(_json["user_memory_id"]);
        masterMemoryID = Convert.ToInt32(_json["master_memory_id"]);
        // A direct cast keeps a JSON null as null, whereas Convert.ToString on the skill text
        // turns null into an empty string, so memoryName and memorySubName may end up null.
        memoryName = (string)_json["memory_name"];
        memorySubName = (string)_json["memory_sub_name"];
        // The cast accepts any integer, including ones with no named MemoryDirection member.
        direction = (MemoryDef.MemoryDirection)Convert.ToInt32(_json["direction"]);
        rarity = Convert.ToInt32(_json["rarity"]);
        memoryStatus.lv = Convert.ToInt32(_json["lv"]);
        // setRewardJsonData reads neither level, so an object filled only from a reward keeps lv
        // and lvMax from before.
        memoryStatus.lvMax = Convert.ToInt32(_json["max_lv"]);
        // create_date may be null; getDay then keeps its previous value.
        if (_json["create_date"] != null)
        {
            // Convert.ToDateTime parses a string value with the current culture's rules.
            getDay = Convert.ToDateTime(_json["create_date"]);	// データ取得日時
        }
        
        evolCount = Convert.ToInt32(_json["evol_count"]);
        exp = Convert.ToInt32(_json["exp"]);
        nextExp = Convert.ToInt32(_json["next_exp"]);
        addition = Convert.ToInt32(_json["addition"]);
        additionLV = Convert.ToInt32(_json["addition_lv"]);
        memoryStatus.power = Convert.ToInt32(_json["memory_pow"]);
        memoryStatus.speed = Convert.ToInt32(_json["memory_spd"]);
        memoryStatus.technique = Convert.ToInt32(_json["memory_tec"]);
        memoryStatus.brain = Convert.ToInt32(_json["memory_brn"]);
        memoryStatus.staminaMax = Convert.ToInt32(_json["memory_stm"]);
        memoryStatus.jump = Convert.ToInt32(_json["memory_jmp"]);
        
        // The add* and init* members are read only here; setRewardJsonData and the copy
        // constructor leave them untouched.
        memoryStatus.addPower = Convert.ToInt32(_json["add_pow"]);
        memoryStatus.addSpeed = Convert.ToInt32(_json["add_spd"]);
        memoryStatus.addTechnique = Convert.ToInt32(_json["add_tec"]);
        memoryStatus.addBrain = Convert.ToInt32(_json["add_brn"]);
        memoryStatus.addStaminaMax = Convert.ToInt32(_json["add_stm"]);
        memoryStatus.addJump = Convert.ToInt32(_json["add_jmp"]);
        
        memoryStatus.initPower = Convert.ToInt32(_json["init_pow"]);
        memoryStatus.initSpeed = Convert.ToInt32(_json["init_spd"]);
        memoryStatus.initTechnique = Convert.ToInt32(_json["init_tec"]);
        memoryStatus.initBrain = Convert.ToInt32(_json["init_brn"]);
        memoryStatus.initStaminaMax = Convert.ToInt32(_json["init_stm"]);
        memoryStatus.initJump = Convert.ToInt32(_json["init_jmp"]);

        skillData.id = Convert.ToInt32(_json["skill_id"]);
        skillData.skillRange = (Skill.SkillRange)Convert.ToInt32(_json["skill_range"]);
        skillData.skillName = Convert.ToString(_json["skill_name"]);
        skillData.skillExplnatory = Convert.ToString(_json["skill_content"]);
        skillData.skillType = (Skill.SkillType)Convert.ToInt32(_json["skill_type"]);
        skillData.actionType = (BattleDef.ActionType)Convert.ToInt32(_json["skill_action_type"]);
        skillData.addStatus.power = Convert.ToInt32(_json["skill_pow"]);
        skillData.addStatus.speed = Convert.ToInt32(_json["skill_spd"]);
        skillData.addStatus.technique = Convert.ToInt32(_json["skill_tec"]);
        skillData.addStatus.brain = Convert.ToInt32(_json["skill_brn"]);
        skillData.addStatus.staminaMax = Convert.ToInt32(_json["skill_stm"]);
        skillData.addStatus.jump = Convert.ToInt32(_json["skill_jmp"]);
        skillData.careStamina = Convert.ToInt32(_json["skill_stm_care"]);
        skillData.upTension = Convert.ToInt32(_json["skill_tension_up"]);
        // Only the value 1 sets the flag; 0, 2 or any other number clears it.
        skillData.isPercent = (Convert.ToInt32(_json["skill_percent_flag"]) == 1 ? true : false);
        // Set after masterMemoryID is read above, so the skill points at this record's master ID.
        skillData.memoryID = masterMemoryID;

        // Buff rates are optional. When present, buff_memory_stm_care overwrites the careStamina
        // already read from skill_stm_care.
        if (_json["buff_add_rate"] != null)
        {
            // Only reached when the key holds a value; otherwise buffMemoryStatus keeps its
            // earlier values, which may come from a copy or a previous load.
            IDictionary buffAddRateList = (IDictionary)_json["buff_add_rate"];
            skillData.buffMemoryStatus.power = Convert.ToInt32(buffAddRateList["buff_memory_pow"]);
            skillData.buffMemoryStatus.speed = Convert.ToInt32(buffAddRateList["buff_memory_spd"]);
            skillData.buffMemoryStatus.technique = Convert.ToInt32(buffAddRateList["buff_memory_tec"]);
            skillData.buffMemoryStatus.brain = Convert.ToInt32(buffAddRateList["buff_memory_brn"]);
            skillData.buffMemoryStatus.staminaMax = Convert.ToInt32(buffAddRateList["buff_memory_stm"]);
            skillData.buffMemoryStatus.jump = Convert.ToInt32(buffAddRateList["buff_memory_jmp"]);
            skillData.careStamina = Convert.ToInt32(buffAddRateList["buff_memory_stm_care"]);
        }

        skillData.countDown = Convert.ToInt32(_json["skill_support_buff_turn"]);
        // A turn count of 0 is stored as -1, so 0 never appears in countDown after loading.
        if (skillData.countDown == 0)
        {
            skillData.countDown = -1;
        }
        // As with the other enum casts, any integer is accepted as a CharaPos.
        skillData.targetPos = (BattleDef.CharaPos)Convert.ToInt32(_json["skill_support_buff_position"]);

        // バトル立ち絵データ

        setCharaNameList.Clear();

        // setCharaNameList was just cleared and this method does not refill it, so after a full
        // load it is empty, for this object and for any copy sharing it.
        setCharaId1 = Convert.ToInt32(_json["set_chara_id1"]);
        setCharaId2 = Convert.ToInt32(_json["set_chara_id2"]);
        setCharaId3 = Convert.ToInt32(_json["set_chara_id3"]);
        setCharaId4 = Convert.ToInt32(_json["set_chara_id4"]);
        setCharaId5 = Convert.ToInt32(_json["set_chara_id5"]);
        setCharaId6 = Convert.ToInt32(_json["set_chara_id6"]);


        
        // Each dressIdN pairs with setCharaIdN by slot number, and getDressId depends on that
        // pairing.
        dressId1 = Convert.ToInt32(_json["dress_id1"]);
        dressId2 = Convert.ToInt32(_json["dress_id2"]);
        dressId3 = Convert.ToInt32(_json["dress_id3"]);
        dressId4 = Convert.ToInt32(_json["dress_id4"]);
        dressId5 = Convert.ToInt32(_json["dress_id5"]);
        dressId6 = Convert.ToInt32(_json["dress_id6"]);

        // ロック中かどうか
        isLock = Convert.ToInt32(_json["reserve_n1"]) != 0;

        // ストーリー情報
        storyData.id = Convert.ToInt32(_json["story_id"]);
        storyData.name = Convert.ToString(_json["story_name"]);

        // effectType is read only here; the copy constructor sets it to 0 and setRewardJsonData
        // leaves it as it was.
        effectType = Convert.ToInt32(_json["effect_type"]);

        // Also a direct cast, so a null text stays null rather than becoming the initializer's
        // empty string.
        specialEffectText = (string)_json["event_special_up_txt"];
        
        // The list is cleared first, so a refresh of the same object holds only the new record's
        // rates.
        specialEffectRateList.Clear();
        if (_json["event_special_up_rate"] != null)
        {
            // Each element must be an object holding event_id and rate.
            IList ilist = (IList)_json["event_special_up_rate"];          
            foreach(IDictionary i in ilist)
            {
                int eventId = Convert.ToInt32(i["event_id"]);
                // rate is read as a double and then narrowed to float.
                float rate = (float)Convert.ToDouble(i["rate"]);
                
                // A repeated event_id makes Dictionary.Add throw ArgumentException, leaving only
                // the entries added before it.
                specialEffectRateList.Add(eventId,rate);
            }
        }

    }

    /// <summary>報酬時のJSONからデータを格納するもの.</summary>
    public void setRewardJsonData(IDictionary _json){
        // Reward payloads carry only the display fields; IDs, levels, experience and dress data
        // keep their previous values.
        masterMemoryID = Convert.ToInt32(_json["master_memory_id"]);
        // memorySubName and the skill's range, type, action type and stat values are not read here
        // either, so they keep the values from the last full load or construction.
        memoryName = (string)_json["memory_name"];
        direction = (MemoryDef.MemoryDirection)Convert.ToInt32(_json["direction"]);
        rarity = Convert.ToInt32(_json["rarity"]);
        memoryStatus.power = Convert.ToInt32(_json["memory_pow"]);
        memoryStatus.speed = Convert.ToInt32(_json["memory_spd"]);
        memoryStatus.technique = Convert.ToInt32(_json["memory_tec"]);
        memoryStatus.brain = Convert.ToInt32(_json["memory_brn"]);
        memoryStatus.staminaMax = Convert.ToInt32(_json["memory_stm"]);
        memoryStatus.jump = Convert.ToInt32(_json["memory_jmp"]);

        // Cleared before the loop, so names from an earlier load never mix with the new ones, and
        // any copy sharing the dictionary sees the new names too.
        setCharaNameList.Clear();
        int key = 0;

        // Names are renumbered from 1 in the key order the JSON dictionary yields, skipping null
        // entries. For example, keys a=null, b="X", c="Y" give {1:"X", 2:"Y"}.
        IDictionary list = (IDictionary)_json["set_chara_name_list"];

        // set_chara_name_list must hold an object whose keys are strings, because the foreach
        // casts each key to string.
        foreach (string setCharaKey in list.Keys)
        {
            if (list[setCharaKey] != null)
            {
                key++;
                // key advances only for non-null names, so the numbering has no gaps.
                setCharaNameList.Add(key, (string)list[setCharaKey]);
            }
        }

        skillData.id = Convert.ToInt32(_json["skill_id"]);
        skillData.skillName = Convert.ToString(_json["skill_name"]);
        skillData.skillExplnatory = Convert.ToString(_json["skill_content"]);
        // As in setJsonData, memoryID follows the masterMemoryID read at the top of this method.
        skillData.memoryID = masterMemoryID;

        storyData.id = Convert.ToInt32(_json["story_id"]);
        storyData.name = Convert.ToString(_json["story_name"]);

        specialEffectText = (string)_json["event_special_up_txt"];

        // As in setJsonData, the list is cleared first.
        specialEffectRateList.Clear();
        if (_json["event_special_up_rate"] != null)
        {
            IList ilist = (IList)_json["event_special_up_rate"];          
            foreach(IDictionary i in ilist)
            {
                int eventId = Convert.ToInt32(i["event_id"]);
                float rate = (float)Convert.ToDouble(i["rate"]);
                
                // The duplicate rule from setJsonData holds here too: a repeated event_id makes
                // Add throw.
                specialEffectRateList.Add(eventId,rate);
            }
        }
            
    }

    /// <summary>キャラMasterIDから着替えIDを探す(指定したキャラが存在しない場合は-1を返す).</summary>
    public int getDressId(int masterCharaId){
        // The slots are checked in order 1 to 6 and the first match wins. Passing 0 matches any
        // empty slot, whose dress ID is normally 0.
        int targetDressId = 0;

        // With setCharaId3 = 12 and dressId3 = 4, getDressId(12) skips slots 1 and 2 and returns
        // 4, while getDressId(99) with no slot holding 99 returns -1.
        if (setCharaId1 == masterCharaId)
        {
            targetDressId = dressId1;
        }
        else if (setCharaId2 == masterCharaId)
        {
            targetDressId = dressId2;
        }
        else if (setCharaId3 == masterCharaId)
        {
            targetDressId = dressId3;
        }
        else if (setCharaId4 == masterCharaId)
        {
            targetDressId = dressId4;
        }
        else if (setCharaId5 == masterCharaId)
        {
            targetDressId = dressId5;
        }
        else if (setCharaId6 == masterCharaId)
        {
            targetDressId = dressId6;
        }
        else
        {
            // Only this branch yields -1; a matched slot returns its dress ID exactly as stored.
            return -1;
        }
        return targetDressId;
    }

    /// <summary>
    /// レア度と現在のレベルからくれるメモリー売却経験値を算出.
    /// </summary>
    /// <returns>The mix exp.</returns>
    /// <param name="_hierarchy">Hierarchy.</param>
    public int getMixExp(MemoryData _hierarchy)
    {
        // Reads only _hierarchy and never this instance, so the receiver can be any MemoryData;
        // value stays 0 when the user ID check fails.
        int value = 0;

        // Memories without a user ID give 0 experience.
        if (_hierarchy.userMemoryID > 0)
        {
            // Rarities outside 1 to 6 keep the base value of 1.
            int addValue = 1;

            // A rarity of 0 or below logs an error but still reaches the formula with addValue 1.
            if (_hierarchy.rarity > 0)
            {
                switch (_hierarchy.rarity)
                {
                    case 1:
                        addValue = MemoryMixDef.mixAdjustedList.getExpRarity.rarity1;
                        break;
                    case 2:
                        addValue = MemoryMixDef.mixAdjustedList.getExpRarity.rarity2;
                        break;
                    case 3:
                        addValue = MemoryMixDef.mixAdjustedList.getExpRarity.rarity3;
                        break;
                    case 4:
                        addValue = MemoryMixDef.mixAdjustedList.getExpRarity.rarity4;
                        break;
                    case 5:
                        addValue = MemoryMixDef.mixAdjustedList.getExpRarity.rarity5;
                        break;
                    case 6:
                        addValue = MemoryMixDef.mixAdjustedList.getExpRarity.rarity6;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "ERROR!:MemoryRartiy is Empty... userMemoryID:[" + _hierarchy.userMemoryID.ToString() + "]");
            }
            // Integer arithmetic: the base value grows by addValue/getExpRate2 for each level
            // above getExpRate1. For example, addValue 100, lv 5, rate1 1, rate2 2 gives 100 +
            // 4*100/2 = 300.
            value = (int)(addValue + (_hierarchy.memoryStatus.lv - MemoryMixDef.mixAdjustedList.getExpRate1) * addValue / MemoryMixDef.mixAdjustedList.getExpRate2);
        }

        // The event multiplier is applied last and truncated toward zero.
        value = (int)(value * MemoryMixDef.mixAdjustedList.eventExp);

        // In the formula the multiplication happens before the division, so 3 * 5 / 2 gives 7
        // rather than 3 * (5 / 2) = 6, and a level below getExpRate1 lowers the result below
        // addValue; if eventExp is 1.5, a base of 300 returns 450, and a user ID of 0 returns 0
        // whatever the multiplier.
        return value;
    }

    /// <summary>メモリーのテクスチャ名を取得.</summary>
    /// <returns>The texture name.</returns>
    public string getTextureName()
    {
        // Pads the master ID to five digits, so 42 becomes "00042a".
        return masterMemoryID.ToString("d5") + "a";
    }

    /// <summary>メモリー追加データを持つ構造体.</summary>
    public struct MemoryAdditionData
    {
        /// <summary>レアリティ.</summary>
        public int rarity;
        /// <summary>付加レベル.</summary>
        public int additionLV;
        /// <summary>必要付加値.</summary>
        public int needAddition;
    }

    /// <summary>メモリーのレベル毎の必要経験値を持つ構造体.</summary>
    public struct MemoryLvNeedExp
    {
        /// <summary>
        /// A value type, so each assignment makes an independent copy, unlike MemoryData instances,
        /// which are shared by reference.
        /// </summary>
        public int rarity;
        public int lv;
        public int nextExp;
    }

    /// <summary>メモリーの構造体.</summary>
    public struct MemoryAction
    {
        /// <summary>メモリーデータ.</summary>
        public MemoryData memoryData;
        /// <summary>メモリーのアクション種別.</summary>
        public BattleDef.ActionType action;
    }

    /// <summary>ストーリー情報.</summary>
    public StoryAlbumDef.StoryMemoryData storyData;

    /// <summary>メモリーの効果種別.</summary>
    public int effectType;

    /// <summary>メモリーイベント効果欄のテキスト.</summary>
    public string specialEffectText = string.Empty;

    /// <summary>メモリーイベント効果欄のリスト.</summary>
    public Dictionary<int,float> specialEffectRateList = new Dictionary<int, float>();
}
