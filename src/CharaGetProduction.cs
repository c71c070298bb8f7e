/*
 * Drives the new-character acquisition sequence. AddProdutionData parses server JSON into
 * CharaData, registers characters not yet in AppMgr.charaDataList, and queues them in the static
 * getCharaData list. An instance then receives one entry per character through addProductionID or
 * addProductionIDTutorial. startTextureLoading fetches the background, memory and stand textures
 * and sets isAssetLoaded, which startProduction waits on. startProduction plays each CharaGet in
 * turn until its object deactivates, shows the collected icons in popups of up to twelve, then
 * clears both lists and destroys the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラゲット演出のルートとなるスクリプト.<para></para>
/// 新規キャラクター毎に演出を動作させ、すべての演出終了後にキャラアイコン演出を再生する.
/// </summary>
/// <seealso cref="CharaGet"/>
public class CharaGetProduction : MonoBehaviour {

    #region 定数宣言
    /// <summary> ゲットキャラ用のボイスアセット名 </summary>
    private const string VOICE_ASSET_NAME = "get_v";
    /// <summary> 引いたキャラクター数がこの数を超えた場合はキャラアイコン演出を複数に分けて行う </summary>
    private const int MAX_ICON_VIEW_COUNT = 12;
    #endregion
    /// <summary>
    /// Pairs a parsed character with the memory data read from the same JSON entry.
    /// </summary>
    public struct ProductionGetStruct {
		public CharaData  character;
        public MemoryData memoryData;
    }

    /// <summary>
    /// State for one acquisition clip: the assets to load, the CharaGet that plays it, and
    /// isVoiceLoaded, which is false when no voice should be used.
    /// </summary>
    public struct ProductionStruct {
        public int masterID;
        public MemoryDef.MemoryDirection memoryDirection;
        public ASSET memoryAsset;
        public ASSET standAsset;
        public ASSET voiceAsset;
        public CharaGet charaGet;
        public bool isVoiceLoaded;
    }

    private SceneMgr sceneMgr;
    private bool isAssetLoaded;
    private Transform parent;
    /// <summary>
    /// Static, so AddProdutionData can fill it before any instance exists. startProduction empties
    /// it at the end.
    /// </summary>
    public static List<ProductionGetStruct> getCharaData = new List<ProductionGetStruct>();
    private List<ProductionStruct> productionList = new List<ProductionStruct>();
    private List<int> iconIDList = new List<int>();
    private Texture2D bgTexture2D;
    private ASSET bgAsset = new ASSET();

    public static CharaGetProduction createInstance(GameObject _parent, SceneMgr _sceneMgr) {
		//プレハブを読み込み
		CharaGetProduction prefab = Resources.Load<CharaGetProduction>("Prefab/CharaGet/CharaGetProductionPanel");
        CharaGetProduction instance = Instantiate(prefab);
		instance.gameObject.transform.parent = _parent.transform;
        instance.gameObject.transform.localScale = Vector3.one;
        instance.setSceneMgr(_sceneMgr);
        // parent is where ContinuityProduction places its popups when no SceneMgr was given.
        instance.parent = _parent.transform;
        return instance;
    }

    /// <summary> ゲームキャラクターデータの配列化 </summary>
    public static void AddProdutionData(IList _jsonList){
        // A null list returns at once, so statusCalc is not run either.
        if(_jsonList == null) return;
        foreach (IDictionary chara in _jsonList)
		{
            CharaData charaData = new CharaData();
            charaData.familyName = (string)chara["family_name"];
            charaData.firstName = (string)chara["first_name"];
			// Convert.ToInt32 turns a null value into 0.
			charaData.schoolType = Convert.ToInt32(chara["school_type"]);
            charaData.player = Convert.ToInt32(chara["player"]);
            charaData.position = (BattleDef.CharaPos)Convert.ToInt32(chara["position"]);

            charaData.statusCharacter.power = Convert.ToInt32(chara["pow"]);
            charaData.statusCharacter.speed = Convert.ToInt32(chara["spd"]);
            charaData.statusCharacter.technique = Convert.ToInt32(chara["tec"]);
            charaData.statusCharacter.brain = Convert.ToInt32(chara["brn"]);
            charaData.statusCharacter.staminaMax = Convert.ToInt32(chara["stm"]);
            charaData.statusCharacter.jump = Convert.ToInt32(chara["jmp"]);

            charaData.statusCharacter.addPower = Convert.ToInt32(chara["add_pow"]);
            charaData.statusCharacter.addSpeed = Convert.ToInt32(chara["add_spd"]);
            charaData.statusCharacter.addTechnique = Convert.ToInt32(chara["add_tec"]);
            charaData.statusCharacter.addBrain = Convert.ToInt32(chara["add_brn"]);
            charaData.statusCharacter.addStaminaMax = Convert.ToInt32(chara["add_stm"]);
            charaData.statusCharacter.addJump = Convert.ToInt32(chara["add_jmp"]);
            charaData.totalStatus.expMax = Convert.ToInt32(chara["expMax"]);
            charaData.totalStatus.lv = Convert.ToInt32(chara["lv"]);

            charaData.masterCharaId = Convert.ToInt32(chara["master_chara_id"]);
            charaData.userCharaId = Convert.ToInt32(chara["user_chara_id"]);
            // Runs after every base and add field is read, because it takes statusCharacter as its
            // input.
            charaData.totalStatus.addStatus(charaData.statusCharacter,1f);

            charaData.memoryEquipmentCount = Convert.ToInt32(chara["max_set_number"]);
			// The dictionary is keyed by set_number, and each key gathers all need items for that
			// set. For example, items with set_number 2, 2 and 3 give key 2 with two items and key
			// 3 with one.
			charaData.equipmentReleaseNeedItemList.Clear();
			// Casting a null entry gives null, which skips the loop.
			IList needItemList = (IList)chara["need_items"];
			if (needItemList != null)
			{
				foreach (IDictionary needItem in needItemList)
				{
					CharacterDetailDef.EquipmentReleaseNeedItem element = new CharacterDetailDef.EquipmentReleaseNeedItem();
					element.id = Convert.ToInt32(needItem["item_id"]);
					element.count = Convert.ToInt32(needItem["value"]);
					element.charaID = Convert.ToInt32(needItem["master_chara_id"]);
					int setNum = Convert.ToInt32(needItem["set_number"]);
					if (charaData.equipmentReleaseNeedItemList.ContainsKey(setNum) == false)
					{
						charaData.equipmentReleaseNeedItemList.Add(setNum, new List<CharacterDetailDef.EquipmentReleaseNeedItem>());
					}
					charaData.equipmentReleaseNeedItemList[setNum].Add(element);
				}
			}

            ProductionGetStruct getStruct = new ProductionGetStruct();
            getStruct.character = charaData;
            getStruct.memoryData = new MemoryData();
            getStruct.memoryData.masterMemoryID = Convert.ToInt32(chara["master_memory_id"]);
            getStruct.memoryData.direction = (MemoryDef.MemoryDirection)Convert.ToInt32(chara["direction"]);
            CharaData data;
            // Only user IDs not already in AppMgr.charaDataList are queued and registered. An
            // entry whose user ID is already known is dropped and gets no production.
            if (AppMgr.charaDataList.TryGetValue(charaData.userCharaId, out data) == false) {
                getCharaData.Add(getStruct);
                int mainMemoryID = Convert.ToInt32(chara["main_memory_id"]);

                // If the user owns the main memory, it is marked as equipped and linked to the new
                // character by its user memory ID.
                if(AppMgr.memoryDataList.ContainsKey(mainMemoryID)){
			        AppMgr.memoryDataList[mainMemoryID].isEquipment = true;
                    charaData.MemoryIDList.Add(AppMgr.memoryDataList[mainMemoryID].userMemoryID);
                }
                AppMgr.charaDataList.Add(charaData.userCharaId, charaData);
            }           
        }

		// Runs once after the whole batch, not once per character.
		AppMgr.statusCalc();
    }

    private void setSceneMgr(SceneMgr _sceneMgr) {
        sceneMgr = _sceneMgr;
    }

    /// <summary>
    /// Counts the queued productions, one per addProductionID or addProductionIDTutorial call.
    /// </summary>
    public int getNewCharaCount() {
        return productionList.Count;
    }

    public void addProductionID(int _charaID, MemoryData _memoryData) {
        ProductionStruct data = new ProductionStruct();
        data.masterID = _charaID;
        // The stand asset is named by the master ID padded to three digits, so 7 becomes 007.
        data.standAsset = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND, _charaID.ToString("d3"));
        data.memoryAsset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, _memoryData, -1);
        data.isVoiceLoaded = true;
        CharaData charaData = null;
        // Linear search over all owned characters by master ID. The first match is used.
        foreach (CharaData key in AppMgr.charaDataList.Values) {
            if (key.masterCharaId == _charaID) {
                charaData = key;
                break;
            }
        }

        // A voice asset is set only when the character is found and its position is not SP.
        // Otherwise isVoiceLoaded is false and voiceAsset keeps its default.
        if (charaData != null) {
            if (charaData.position != BattleDef.CharaPos.SP) {
                data.voiceAsset = new ASSET
                {
                    bundleName = VOICE_ASSET_NAME + _charaID.ToString("d3"),
                    name = VOICE_ASSET_NAME + _charaID.ToString("d3")
                };
            } else {
                data.isVoiceLoaded = false;
            }
        } else {
            data.isVoiceLoaded = false;
        }
        // The CharaGet is created here, so its object already exists under this panel when the
        // textures are loaded.
        data.charaGet = CharaGet.createInstance(transform);
        data.charaGet.setEffectRoll(_memoryData.direction);
        data.memoryDirection = _memoryData.direction;
        productionList.Add(data);
    }

    /// <summary>
    /// Tutorial variant. It always sets a voice asset, builds the memory asset from a raw ID padded
    /// to five digits, and instantiates the CharaGet prefab directly.
    /// </summary>
    public void addProductionIDTutorial(int _charaID, int _memoryID, MemoryDef.MemoryDirection _direction = MemoryDef.MemoryDirection.VERTICAL) {
        ProductionStruct data = new ProductionStruct();
        data.masterID = _charaID;
        data.standAsset = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND, _charaID.ToString("d3"));
        data.memoryAsset = Utility.packageAssetData(AssetBundleDef.BundleNameType.MEMORY_L, _memoryID.ToString("d5"));
        data.isVoiceLoaded = true;
        data.voiceAsset = new ASSET
        {
            bundleName = VOICE_ASSET_NAME + _charaID.ToString("d3"),
            name = VOICE_ASSET_NAME + _charaID.ToString("d3")
        };
        data.charaGet = Instantiate(Resources.Load<CharaGet>("Prefab/CharaGet/Dynamic/CharaGet")) as CharaGet;
        data.charaGet.gameObject.transform.parent = gameObject.transform;
        data.charaGet.gameObject.transform.localScale = Vector3.one;
        data.charaGet.setEffectRoll(_direction);
        data.memoryDirection = _direction;
        productionList.Add(data);
    }

    /// <summary>
    /// BG生成
    /// </summary>
    private IEnumerator createBGTexture() {
        // An already loaded background is reused and not downloaded again.
        if(bgTexture2D != null)
            yield break;
        yield return AssetLoader.Instance.DownloadCoroutine<Texture2D>(bgAsset.bundleName, bgAsset.name, (Texture2D temp) => {
            bgTexture2D = temp;
        });
    }

    /// <summary>
    /// ゲームキャラのテクスチャダウンロード開始
    /// </summary>
    public IEnumerator startTextureLoading() {
        // The fixed ID is formatted as two digits, giving "08".
        int bgAssetID = 8;
        bgAsset = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, bgAssetID.ToString("00"));
        yield return StartCoroutine(createBGTexture());
        // Loads run one after another. iconIDList gets one master ID per production, in production
        // order, and ContinuityProduction later splits it into popups.
        foreach (ProductionStruct production in productionList) {
			yield return StartCoroutine(production.charaGet.setMemoryTexture(production));
			yield return StartCoroutine (production.charaGet.setCharaTexture (production.standAsset));
            iconIDList.Add(production.masterID);
        }
        // startProduction waits on this flag, so it is set only after every texture load has
        // finished.
        isAssetLoaded = true;
        yield return 0;
    }

    /// <summary>
    /// ゲットキャラ演出開始
    /// </summary>
    public IEnumerator startProduction() {
        // This local sceneMgr comes from AppMgr and hides the field. The header and footer calls
        // use the local one; the loading circle uses the field, which can be null.
        SceneMgr sceneMgr = AppMgr.getSceneBaseManager();
        sceneMgr.ixheaderEdit(true);
		sceneMgr.ixfooterEdit (true);
        if (productionList.Count > 0) {
            if (!isAssetLoaded && this.sceneMgr != null) {
                // The loading circle is shown only if textures are still loading when production
                // starts.
                this.sceneMgr.openCircleLoading(0.502f);
            }
            while (!isAssetLoaded) {
                yield return 0;
            }
            // Every clip is hidden first, so only the current one is visible.
            foreach (ProductionStruct production in productionList) {
                production.charaGet.gameObject.SetActive(false);
            }
            if (isAssetLoaded && this.sceneMgr != null) {
                this.sceneMgr.hideCircleLoading();
            }
            bool isFirst = true;
            // Each clip starts only after the previous one has deactivated its own object, which
            // is how it signals the end. isFirst is true only for index 0.
            for(int i = 0; i < productionList.Count; i++){
                productionList[i].charaGet.gameObject.SetActive(true);
                productionList[i].charaGet.bgTexture.mainTexture = bgTexture2D;
                productionList[i].charaGet.startProduction(isFirst);
                productionList[i].charaGet.setVoiceData(productionList[i].voiceAsset, productionList[i].masterID, productionList[i].isVoiceLoaded);
                isFirst = false;
                while (productionList[i].charaGet.gameObject.activeSelf) {
                    yield return 0;
                }
            }
            // The icon popups run only when at least one production was queued.
            yield return StartCoroutine(ContinuityProduction());
        }
        // Both lists are cleared and the panel destroyed whether or not anything was shown.
        productionList.Clear();
		getCharaData.Clear();
        sceneMgr.ixheaderEdit(false);
		sceneMgr.ixfooterEdit(false);
		Destroy(gameObject);
        yield return 0;
    }

    /// <summary>
    /// キャラクターアイコンを１２個ずつの演出を複数に分けて実行する
    /// </summary>
    private IEnumerator ContinuityProduction()
    {
        // The popup count is the ceiling of icons divided by 12. For example, 27 icons give 2 + 1
        // = 3 popups.
        int popupCreateCount = iconIDList.Count / MAX_ICON_VIEW_COUNT;                  //何個の演出が必要かを算出
        if(iconIDList.Count % MAX_ICON_VIEW_COUNT != 0) popupCreateCount++;             //余りが出るならもう一度演出（生成回数）を追加
        List<int> iconCreateList = new List<int>();                                     //各演出に、どのくらいのアイコンを表示するかのリスト
        // Every popup holds 12 icons except the last, which takes the remainder. For 27 icons the
        // list is 12, 12, 3; for 24 it is 12, 12.
        for(int i=1; i<=popupCreateCount; i++)
        {
            int count = MAX_ICON_VIEW_COUNT;                                                //最大表示アイコンに設定
            if(i == popupCreateCount && iconIDList.Count % MAX_ICON_VIEW_COUNT != 0)        //最後で余りが出る場合は
            {
                count = iconIDList.Count % MAX_ICON_VIEW_COUNT;                             //余りを最後の表示数に設定
            }
            iconCreateList.Add(count);
        }

        //アイコンの表示処理
        //プレハブを生成
        GameObject parentObj = sceneMgr ? sceneMgr.objNGUIRoot : parent.gameObject;
        // Popups go under the SceneMgr's NGUI root if one exists, otherwise under parent. They are
        // shown one at a time: each is filled, laid out and waited on until its closing tween
        // ends, then destroyed before the next is created.
        for (int i = 0; i < popupCreateCount; i++)
        {
            //ポップアップを生成
            CharaGetPopUp charaGetPopUp = CharaGetPopUp.createInstance(parentObj);
            charaGetPopUp.transform.localScale = Vector3.one;

            for (int j = 0; j < iconCreateList[i]; j++)
            {
                //配列とアイコンカウント番号を足す
                int iconID = j + i * MAX_ICON_VIEW_COUNT;
                // The index is j + i * 12, so the second popup (i = 1) reads entries 12 to 23.
                charaGetPopUp.addIcon(iconIDList[iconID]);
            }
            charaGetPopUp.iconReposition();
			// This blocks until tapEventTween has been triggered on the popup and its reverse
			// tween has finished.
			while (charaGetPopUp.checkTweenEnd () == false) {
            	yield return 0;
			}

            GameObject.Destroy(charaGetPopUp.gameObject);
        }
        yield return 0;
    }
}
