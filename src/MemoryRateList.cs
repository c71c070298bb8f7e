/*
 * Builds the scrollable rate table for a gasha window from three memory lists and the lots of a
 * draw. SetData stores the lists, picks the current lot from the coin-type lots, clears the table
 * and adds blocks in order: notice, optional caption, per-rarity rates, then per-memory rates for
 * each list. CreateRarityText turns a rarity weight map into star lines and percentages. Its
 * result feeds CreateMemoryText, which splits each rarity's share across memories by weight. The
 * two tap handlers change the lot index or the promise flag and rerun SetData on the stored data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MemoryRateList : TweenWindow {

	public UIBasicSprite			memoryRateBtn;
	public UITable					table;
	public UIScrollView				scrollView;
	public UILabel					lotChangeBtnLabel;
	public UILabel					promiseChangeBtnLabel;
	public UIButton					promiseChangeBtn;
	/// <summary>
	/// Index into the coin-type lots; SetData wraps it by modulo, so tapChangeBtn can keep
	/// increasing it.
	/// </summary>
	public int						swichLotNum;
	/// <summary>
	/// When true, the table shows rates for the current lot's guaranteed-rarity or
	/// guaranteed-pickup draw instead of the normal draw.
	/// </summary>
	public bool						isPromise;

	string							attentionText;
	List<GashaDef.GashaOutMemoryData>	rollpickUpMemoryList;
	List<GashaDef.GashaOutMemoryData>	pickUpMemoryList;
	List<GashaDef.GashaOutMemoryData>	otherMemoryList;
	/// <summary>
	/// Lots whose item is a COIN in the item master; when SetData gets a null lot map, the list
	/// built by an earlier call is reused.
	/// </summary>
	List<GashaData.Lot>				serialLotList;

	/// <summary>
	/// Repositions the table and resets the scroll after showing, so the view starts at its first
	/// row.
	/// </summary>
	public void Show() {

		base.Show();

		table.Reposition();
		this.scrollView.ResetPosition();
	}

	/// <summary>
	/// lotNum picks the lot; the tap handlers pass null for lotList, so only the first call builds
	/// serialLotList.
	/// </summary>
	public void SetData(string AttentionText, List<GashaDef.GashaOutMemoryData> rollpickUpMemoryList, List<GashaDef.GashaOutMemoryData> pickUpMemoryList, List<GashaDef.GashaOutMemoryData> otherMemoryList,  Dictionary<int, List<GashaData.Lot>> lotList, int lotNum) {

		this.attentionText			= AttentionText;
		this.rollpickUpMemoryList	= rollpickUpMemoryList;
		this.pickUpMemoryList		= pickUpMemoryList;
		this.otherMemoryList		= otherMemoryList;

		// シリアルのロットを取ってくる
		if (lotList != null) {
			serialLotList = new List<GashaData.Lot>();

			foreach (List<GashaData.Lot> works in lotList.Values) {
				foreach (GashaData.Lot _lot in works) {
					if (AppMgr.itemMasterDataDictionary.ContainsKey (_lot.itemID)
					   && AppMgr.itemMasterDataDictionary [_lot.itemID].itemType == MasterDataItem.ItemType.COIN) {
						serialLotList.Add (_lot);
					}
				}
			}
		}

		// With no coin-type lot there is nothing to show, so the rate button is hidden and the
		// table is left as it was.
		if( serialLotList.Count <= 0 ) {

			memoryRateBtn.gameObject.SetActive(false);

			return;
		}

		memoryRateBtn.gameObject.SetActive(true);

		// For example, with three coin lots and lotNum 5, swichLotNum becomes 2, the third lot.
		swichLotNum			= lotNum % serialLotList.Count;

		GashaData.Lot nowLot	= serialLotList[swichLotNum];

		lotChangeBtnLabel.text	= nowLot.lotName;

		// A lot with no positive promise rarity hides the promise button here; the branch below
		// can show it again when the roll-pickup flag is set.
		if(nowLot.oncePromiseRarity <= 0) {
			promiseChangeBtn.gameObject.SetActive(false);
		}

		// 一旦コンテンツをクリアする
		foreach (Transform _t in this.table.transform) {
			_t.gameObject.SetActive(false);
			GameObject.Destroy(_t.gameObject);
		}

		GashaContent _childrenContent;

		// 注意事項
		{
			_childrenContent = GashaContent.CreateTextContent(this.table.transform, "ご注意", this.attentionText);
			// Each block's name gets a leading digit from 1 to 6 that matches the order in which
			// the blocks are built.
			_childrenContent.name = "1"  + _childrenContent.name;
		}

		// The caption and the promise button exist only when the lot has some guarantee; the
		// button label names the mode being shown.
		if (nowLot.oncePromiseRarity != 0 || nowLot.oncePromiseRollPickupFlag) {

			string pickName = string.Empty;

			// 目玉排出時のレートリストボタン
			if (isPromise) {

				if (nowLot.oncePromiseRarity != 0) {

					// 確定演出時に目玉当確ガシャ
					if (nowLot.oncePromiseRollPickupFlag) {
						
						pickName = string.Format("目玉{0}時",GashaDef.RateList.getPromiseRarityStr(nowLot));

						_childrenContent			= GashaContent.CreateCaptionContent(this.table.transform, string.Format("目玉{0}確定時提供割合", GashaDef.RateList.getPromiseRarityStr(nowLot)));
						_childrenContent.name = "2" + _childrenContent.name;

					} else {

						pickName = GashaDef.RateList.getPromiseRarityStr(nowLot) + "時";

						_childrenContent			= GashaContent.CreateCaptionContent(this.table.transform, GashaDef.RateList.getPromiseRarityStr(nowLot) + "確定時提供割合");
						_childrenContent.name = "2" + _childrenContent.name;
					}


				} else {

					pickName = "目玉確定時";

					_childrenContent			= GashaContent.CreateCaptionContent(this.table.transform, "目玉確定時提供割合");
					_childrenContent.name = "2" + _childrenContent.name;
				}
				


			} else {

				pickName = "通常時";

				_childrenContent			= GashaContent.CreateCaptionContent(this.table.transform, "通常時提供割合");
				_childrenContent.name = "2" + _childrenContent.name;


			}

			promiseChangeBtnLabel.text	= pickName;

			promiseChangeBtn.gameObject.SetActive(true);

		} else {

			// 確定抽選がなければ押せないので削除
			promiseChangeBtn.gameObject.SetActive(false);
		}


		// 確定時の場合はロールピックアップのメモリーのみで重みを合計する
		List<int> tempList = new List<int>();
		// IDs of the roll-pickup memories; in promise mode with the roll-pickup flag, only these
		// memories add their weight to a rarity's total.
		foreach(GashaDef.GashaOutMemoryData waitdata in rollpickUpMemoryList){
			tempList.Add(waitdata.memoryData.masterMemoryID);
		}
		Dictionary<int, int> temp_memoryWaitSum = new Dictionary<int, int>();
		List<GashaDef.GashaOutMemoryData> memoryDataExtent = new List<GashaDef.GashaOutMemoryData>();
		memoryDataExtent.AddRange(rollpickUpMemoryList);
		memoryDataExtent.AddRange(pickUpMemoryList);
		memoryDataExtent.AddRange(otherMemoryList);
		// Weights are summed per rarity over all three lists, so a memory's share is its weight
		// against every memory of that rarity, not just those in its own list.
		foreach (GashaDef.GashaOutMemoryData _data in memoryDataExtent) {

			if (this.isPromise && nowLot.oncePromiseRollPickupFlag) {
				if(tempList.Contains(_data.memoryData.masterMemoryID)){
					
					if(temp_memoryWaitSum.ContainsKey(_data.memoryData.rarity)) {
						temp_memoryWaitSum[_data.memoryData.rarity] += _data.wait;
					} else {
						temp_memoryWaitSum.Add(_data.memoryData.rarity, _data.wait);
					}
				}
			} else {
				if(temp_memoryWaitSum.ContainsKey(_data.memoryData.rarity)) {
					temp_memoryWaitSum[_data.memoryData.rarity] += _data.wait;
				} else {
					temp_memoryWaitSum.Add(_data.memoryData.rarity, _data.wait);
				}

			}
		}
		
		
		// Every rarity from 1 to MAX_RARITY starts at zero so the lookups in CreateRarityText find
		// each key.
		Dictionary<int, int> tempRarityRates = new Dictionary<int, int>();
		for(int i=GashaDef.MAX_RARITY ; i>0 ; i--) {
			tempRarityRates.Add(i, 0);
		}
		// In roll-pickup promise mode only rarities held by roll-pickup memories copy the lot's
		// rate, and the rest stay zero and drop out of the table. Otherwise the lot's own rate map
		// is used as it is.
		if (this.isPromise && nowLot.oncePromiseRollPickupFlag) {
			
			List<int> tempList2 = new List<int>();
			
			foreach(GashaDef.GashaOutMemoryData waitdata in rollpickUpMemoryList){
				
				tempList2.Add(waitdata.memoryData.rarity);
			}
			
			foreach(int c in tempList2){
				
				tempRarityRates[c] = nowLot.rarityRates[c];
			}
		} else {
				tempRarityRates = nowLot.rarityRates;
		}


		// レアリティ毎の提供割合
		string content, rate;

		// The promise rarity is passed only in promise mode; with 0, every rarity with a nonzero
		// rate gets its own line.
		Dictionary<int, float>	rarityRate = this.CreateRarityText(tempRarityRates, out content, out rate,  (this.isPromise ? nowLot.oncePromiseRarity : 0));

		_childrenContent			= GashaContent.CreateTextContent(this.table.transform, "レアリティ毎の提供割合", content, rate, 80f);
		_childrenContent.name = "3" + _childrenContent.name;

		// 目玉が出力されたメモリ一覧
		CreateMemoryText(rarityRate, rollpickUpMemoryList, temp_memoryWaitSum, nowLot, out content, out rate, (this.isPromise ? nowLot.oncePromiseRarity : 0));

		_childrenContent			= GashaContent.CreateTextContent(this.table.transform, "目玉メモリー提供割合", content, rate, 10f);
		_childrenContent.name = "4" + _childrenContent.name;



		// 目玉確定+ロールショーアップ系なら下部は出さないでおく
		if(this.isPromise == false || nowLot.oncePromiseRollPickupFlag == false) {
			// ピックアップメモリー提供割合
			CreateMemoryText(rarityRate, pickUpMemoryList, temp_memoryWaitSum, nowLot, out content, out rate, (this.isPromise ? nowLot.oncePromiseRarity : 0));

			_childrenContent			= GashaContent.CreateTextContent(this.table.transform, "ピックアップメモリー提供割合", content, rate, 10f);
			_childrenContent.name = "5" + _childrenContent.name;

			// その他のメモリー提供割合
			CreateMemoryText(rarityRate, otherMemoryList, temp_memoryWaitSum, nowLot, out content, out rate, (this.isPromise ? nowLot.oncePromiseRarity : 0));

			_childrenContent			= GashaContent.CreateTextContent(this.table.transform, "その他のメモリー提供割合", content, rate, 10f);
			_childrenContent.name = "6" + _childrenContent.name;
		}


		this.table.Reposition();

	}

	/// <summary>
	/// Turns weights into shares of the total over rarities 1 to MAX_RARITY. Rarities at or below
	/// promiseRarity are merged into one line at promiseRarity, and lower ones get no line; the
	/// merged line still needs a nonzero weight at promiseRarity itself. Example, if MAX_RARITY is
	/// 5, with weights 10, 30, 60 for rarities 5, 4, 3 and promiseRarity 4: total 100, merged 90,
	/// giving five stars at 10% and four stars at 90%. The returned map holds each listed rarity's
	/// share as a fraction.
	/// </summary>
	Dictionary<int, float> CreateRarityText(Dictionary<int, int> rarityRates, out string content, out string rate, int promiseRarity = 0) {

		Dictionary<int, float>		rarityRate	= new Dictionary<int, float>();

		// Textの初期化
		content				= string.Empty;
		rate				= string.Empty;

		int		index, kazu;
		int		raritySum		= 0;
		int		raritySum_bottom = 0;

		index= GashaDef.MAX_RARITY;
		for(; index > 0; index--) {

			raritySum += rarityRates[index];

			if( index <= promiseRarity) {
				raritySum_bottom += rarityRates[index];
			}
		}

		index = GashaDef.MAX_RARITY;
		for (; index >= promiseRarity; index--) {

			if (rarityRates.ContainsKey(index) && rarityRates[index] != 0) {

				for(kazu = index ; kazu > 0; kazu--) {
					content += "★";
				}

				float fpromilRate = 0.0f;
				if(index == promiseRarity) {
					fpromilRate = (float)raritySum_bottom / (float)raritySum;
				} else {
					fpromilRate = (float)rarityRates [index] / (float)raritySum;
				}

				// The 0.### format keeps at most three decimals, so 0.1 prints as 10% and one
				// third as 33.333%.
				rate += string.Format("{0:0.###}%\r\n", (fpromilRate * 100));

				rarityRate.Add(index, fpromilRate);

				content += "\n";
			}
		}

		// Trims the line breaks left after the last line so the text ends without a blank row.
		char[] cutChar = {'\r', '\n'};
		rate		= rate.TrimEnd (cutChar);
		content		= content.TrimEnd (cutChar);


		return rarityRate;
	}

	/// <summary>
	/// Each memory at or above promiseRarity gets its rarity's share times its weight over that
	/// rarity's weight sum; for example share 0.1, weight 20 and sum 200 give 1%. Names and rates
	/// are gathered in arrays indexed by rarity, then joined from MAX_RARITY down, with a star
	/// header only where some rate was written.
	/// </summary>
	void CreateMemoryText(Dictionary<int, float> rarityRate, List<GashaDef.GashaOutMemoryData> memoryList, Dictionary<int,int> memoryWaitSum, GashaData.Lot lotInfo, out string content, out string rate, int promiseRarity = 0) {

		int index;

		// Seven slots indexed directly by rarity, so rarities 0 to 6 fit.
		string[] memoryNames = new string[]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,string.Empty};
		string[] memoryRates = new string[]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,  string.Empty};

		content = string.Empty;
		rate	= string.Empty;

		foreach (GashaDef.GashaOutMemoryData _memoryData in memoryList) {
			if( _memoryData.memoryData.rarity < promiseRarity) {
				continue;
			}

			index = _memoryData.memoryData.rarity;

			// 演出上のランク
			memoryNames [index] += _memoryData.memoryData.memoryName + "\n";

			// パーセント
			if(rarityRate.ContainsKey(index) == false) {
				continue;
			}

			memoryRates [index] += string.Format("{0:0.###}%\r\n",  
				_memoryData.wait * rarityRate [index] / memoryWaitSum [index] * 100);

		}

		// Textの生成
		GashaData.Lot	lot = lotInfo;

		// 演出上の順に羅列
		index = GashaDef.MAX_RARITY;
		for (; index > 0; index--) {

			// Rarities are skipped by the lot's own rates, not by the map that was passed to
			// CreateRarityText.
			if( lot.rarityRates[index] != 0) {

				if(memoryRates[index] != string.Empty) {
					for(int dull = index ; dull > 0; dull--) {
						content	+= "★";
					}
					content += "\n\n";
					rate += "\n\n";
				}

				content	+= memoryNames [index];
				rate += memoryRates [index];

				// A blank gap is added only when the next lower rarity has names to follow.
				if (memoryNames [index - 1] != string.Empty) {
					content	+= "\n\n";
					rate += "\n\n";
				}
			}
		}

		char[] cutChar = {'\r', '\n'};
		content		= content.TrimEnd (cutChar);
		rate		= rate.TrimEnd (cutChar);
	}



	/// <summary>
	/// Moves to the next coin lot and always returns to the normal view; passing null for lotList
	/// keeps the stored coin lots.
	/// </summary>
	public void tapChangeBtn(){

		// 切り替え毎に初期化
		isPromise = false;


		swichLotNum++;

		SetData (this.attentionText, this.rollpickUpMemoryList, this.pickUpMemoryList, this.otherMemoryList, null, swichLotNum);

		// Repositions again a moment later, once the destroyed rows are really gone, since the
		// Reposition inside SetData still sees them.
		Invoke ("Repos", 0.001f);
	}


	public void tapPromiseChangeBtn() {

		isPromise = !isPromise;


		SetData (this.attentionText, this.rollpickUpMemoryList, this.pickUpMemoryList, this.otherMemoryList, null, swichLotNum);
		
		Invoke ("Repos", 0.001f);
	}

	void Repos() {
		table.Reposition();
		this.scrollView.ResetPosition();
	}


	void Start () {
	
	}
	
	void Update () {
	
	}
}
