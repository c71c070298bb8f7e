/*
 * Shows one memory's status panel: title, character names, level and exp, the six stats, addition,
 * rarity, radar chart and skill. setData fills it with the memory's full values, and
 * setDataAddStatus replaces the number labels with "+" differences. Callers switch between the
 * two; setLabelColor and the change button are set to match outside this class. Character names
 * come from the memory's name list or, if that is empty, from up to six character ids looked up in
 * two global tables.
 */
using UnityEngine;

public class MemoryStatus : MonoBehaviour {

	/// <summary>
	/// タイトルラベルの取得、Set
	/// </summary>
	public UILabel titleLabel;
	public UILabel charaNameLabel;
	public UILabel lvLabel;
	public UILabel powLabel;
	public UILabel brnLabel;
	public UILabel expLabel;
	public UILabel spdLabel;
	public UILabel stmLabel;
	public UILabel tecLabel;
	public UILabel jmpLabel;
	public UISprite addSprite;
	public UILabel addLabel;
	public UILabel skillNameLabel;
	public UILabel skillLvLabel;
	public UILabel skillDescriptionLabel;

	/// <summary>
	/// rarityIconの生成と位置指定
	/// </summary>
	public ABSprite raritySprite;
	public ABSprite raritySprite2;

	/// <summary>
	/// レイダーチャートの生成と位置指定
	/// </summary>
	public RadarChart chart;
	public RadarChart chartNew;

	/// <summary>
	/// Lv/Exp文字表示非表示.
	/// しか使わないのでPrefabでRewardメモリはレベルのラベルを非表示にする
	/// </summary>
	public UILabel lvStringLabel;
	public UILabel expStringLabel;
	public StatusChangeButton changeButton;
	Character.Status nowStatus;

	/// <summary>
	/// Loads the prefab, makes a copy and attaches it to parent at the local origin with scale one.
	/// </summary>
	public static MemoryStatus createMemoryStatus(Transform parent) {
		string path = "Prefab/Common/MemoryStatus";
		var prefab = Resources.Load<MemoryStatus> (path);
		var obj = UnityEngine.Object.Instantiate<MemoryStatus> (prefab);
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;

		return obj;
	}

	/// <summary>
	/// Moves the panel to pos and makes its TweenPosition run from pos to a point that keeps only
	/// pos.y, with x and z set to zero.
	/// </summary>
	public void setTweenPos(Vector3 pos) {
		transform.localPosition = pos;
		Vector3 toPos = new Vector3(0,pos.y);
		TweenPosition tween = gameObject.GetComponent<TweenPosition>();
		tween.from = pos;
		tween.to = toPos;
	}

	//予備　情報をAddStatsusに変える前
	public void setData(MemoryData memoryData,bool isChartAnimation = true) {
		titleLabel.text = memoryData.memoryName;
		//キャラクター名取得
		setCharaName (memoryData);

		lvLabel.color = Color.white;
		// Level and max are each capped at 999 for display, so level 1200 with max 1500 shows
		// "999/999". The bracket codes color the level and the "/max" part differently.
		if(memoryData.memoryStatus.lv > 999) {
			if(memoryData.memoryStatus.lvMax > 999) {
				lvLabel.text = string.Format("[F57200FF]{0}[808080FF]/{1}", 999, 999);
			} else {
				lvLabel.text = string.Format("[F57200FF]{0}[808080FF]/{1}", 999, memoryData.memoryStatus.lvMax);
			}
		} else {
			if(memoryData.memoryStatus.lvMax > 999) {
				lvLabel.text = string.Format("[F57200FF]{0}[808080FF]/{1}", memoryData.memoryStatus.lv, 999);
			}else {
				lvLabel.text = string.Format("[F57200FF]{0}[808080FF]/{1}", memoryData.memoryStatus.lv, memoryData.memoryStatus.lvMax);
			}
		}
		expLabel.color = Color.white;
		// Exp and next exp are each capped at 9999999 in the same way.
		if(memoryData.exp > 9999999) {
			if(memoryData.nextExp > 9999999) {
				expLabel.text = string.Format("[F57200FF]{0}[808080FF]/{1}", 9999999, 9999999);
			}else {
				expLabel.text = string.Format("[F57200FF]{0}[808080FF]/{1}", 9999999, memoryData.nextExp);
			}
		} else {
			if(memoryData.nextExp > 9999999) {
				expLabel.text = string.Format("[F57200FF]{0}[808080FF]/{1}", memoryData.exp, 9999999);
			}else {
				expLabel.text = string.Format("[F57200FF]{0}[808080FF]/{1}", memoryData.exp, memoryData.nextExp);
			}
		}

		powLabel.text = memoryData.memoryStatus.power.ToString ();
		brnLabel.text = memoryData.memoryStatus.brain.ToString ();
		spdLabel.text = memoryData.memoryStatus.speed.ToString ();
		stmLabel.text = memoryData.memoryStatus.staminaMax.ToString ();
		tecLabel.text = memoryData.memoryStatus.technique.ToString ();
		jmpLabel.text = memoryData.memoryStatus.jump.ToString ();
		
		addSprite.gameObject.SetActive (true);
		// The addition is shown capped at 9999, and its sprite is hidden when the value is 0 or
		// less.
		addLabel.text = "+" + (memoryData.addition > 9999 ? 9999 : memoryData.addition).ToString ();
		if (memoryData.addition <= 0) {
			addSprite.gameObject.SetActive (false);
		}

		// Above rarity 5 the first sprite gets a fixed width of 205 and the second sprite is
		// shown. Otherwise the width is 41 per point, so rarity 3 gives 123, and the second sprite
		// is hidden.
		if (memoryData.rarity > 5) {
			raritySprite.transform.localPosition = new Vector3 (301, raritySprite.transform.localPosition.y, raritySprite.transform.localPosition.z);
			raritySprite.width = 205;
			raritySprite2.gameObject.SetActive (true);
		} else {
			raritySprite.transform.localPosition = new Vector3 (342, raritySprite.transform.localPosition.y, raritySprite.transform.localPosition.z);
			raritySprite.width = 41 * memoryData.rarity;
			raritySprite2.gameObject.SetActive (false);
		}
		
		chart.initPlane (memoryData.memoryStatus , memoryData.memoryStatus.highStatusPoint());
		// When isChartAnimation is false, the chart is set to the new values without playing the
		// progress animation.
		if (isChartAnimation) {
			chart.progressStart ();
		}

		skillNameLabel.text = memoryData.skillData.skillName;
		// additionLV is shown plus one, so a stored 0 displays as level 1.
		skillLvLabel.text = (memoryData.additionLV + 1).ToString();
		skillDescriptionLabel.text = LabelNumberLimit.RemoveBBCode( memoryData.skillData.skillExplnatory );
	}

	/// <summary>
	/// Shows the gains only: each label is set to "+" and the value, and the colors stay as they
	/// are. nowStatus keeps the last status passed in.
	/// </summary>
	public void setDataAddStatus(Character.Status status) {
		nowStatus = status;
		lvLabel.text = "+" + status.lv;
		powLabel.text = "+" + status.power;
		brnLabel.text = "+" + status.brain;
		spdLabel.text = "+" + status.speed;
		stmLabel.text = "+" + status.staminaMax;
		tecLabel.text = "+" + status.technique;
		jmpLabel.text = "+" + status.jump;
		expLabel.text = "+" + status.exp;

	}

	public void setLabelColor(Color color) {
		lvLabel.color = color;
		powLabel.color = color;
		brnLabel.color = color;
		expLabel.color = color;
		spdLabel.color = color;
		stmLabel.color = color;
		tecLabel.color = color;
		jmpLabel.color = color;
	}

	/// <summary>
	/// Names are joined with " &amp; ", but the fourth name starts a new line instead, so five
	/// names read "A &amp; B &amp; C", then a new line, then "D &amp; E". The same counter rule is
	/// used in createNameText.
	/// </summary>
	void setCharaName(MemoryData memoryData) {
		int charaCount = 0;
		charaNameLabel.text = string.Empty;
		if(memoryData.setCharaNameList.Count > 0) {
			foreach (string charaName in memoryData.setCharaNameList.Values) {
				charaCount += 1;
				if (charaCount == 4) {
					charaNameLabel.text += "\n";
				}
				else if(charaCount >= 2) {
					charaNameLabel.text += " & ";
				}
				charaNameLabel.text += charaName;
			}
		}
		else {
			// When the name list is empty, the six id fields are tried in order. An id of 0 or one
			// not found is skipped, and the error is logged only if none resolves.
			createNameText(memoryData.setCharaId1, ref charaCount);
			createNameText(memoryData.setCharaId2, ref charaCount);
			createNameText(memoryData.setCharaId3, ref charaCount);
			createNameText(memoryData.setCharaId4, ref charaCount);
			createNameText(memoryData.setCharaId5, ref charaCount);
			createNameText(memoryData.setCharaId6, ref charaCount);
			if (charaCount <= 0) {
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR , "Character Data ERROR：ID of equipment character can not be confirmed.");
			}
		}
	}

	public void setRewardLv() {
		lvStringLabel.gameObject.SetActive (true);
		lvLabel.gameObject.SetActive (true);
		// Sets the level text to 1 and shows the level labels.
		lvLabel.text = "[F57200FF]1";
	}

	/// <summary>
	/// Searches the owned characters first, then the gacha character table. Returns the first match
	/// on masterCharaId, or null when neither table has it.
	/// </summary>
	CharaData getCharaData(int masterId) {
		foreach (CharaData chara in AppMgr.charaDataList.Values) {
			if (chara.masterCharaId == masterId) {
				return chara;
			}
		}
		foreach (CharaData chara in GashaMgr.memoryCharaDataList.Values) {
			if (chara.masterCharaId == masterId) {
				return chara;
			}
		}
		return null;
	}

	void createNameText (int setNo, ref int charaCount) {
		if (setNo != 0) {
			CharaData chara = getCharaData(setNo);
			if ( chara != null ) {
				charaCount += 1;
				if (charaCount == 4) {
					charaNameLabel.text += "\n";
				} else if (charaCount >= 2) {
					charaNameLabel.text += " & ";
				}
				// The family name and first name are joined without a space.
				charaNameLabel.text += chara.familyName + chara.firstName;
			}
		}
	}

	public void hideBG(){
		// Turns off the sprite on this object and hides the child named "Ring"; the method fails
		// if that child is missing.
		gameObject.GetComponent<ABSprite>().enabled = false;
		gameObject.transform.FindChild ("Ring").gameObject.SetActive (false);
	}

	public UILabel getAddLabel() {
		return addLabel;
	}

	public void setAddLabel(int add) {
		if (add <= 0) {
			addSprite.gameObject.SetActive (false);
		}
		else {
			addSprite.gameObject.SetActive (true);
			addLabel.text = "+" + add.ToString ();
		}
	}

	/// <summary>
	/// Switches the level label between "lv/lv" and "lv/lvMax" and returns the new state. The bool
	/// is passed by value, so the caller must store the returned value to keep switching.
	/// </summary>
	public bool setLvMaxChange(bool pulsView , int lv , int lvMax ) {
		//レベルカンストの時に表示を切り替える
		if (!pulsView) {
			pulsView = true;
			lvLabel.text	= string.Format("[F57200FF]{0}[808080FF]/{1}",lv,lv);
		} else {
			pulsView = false;
			lvLabel.text = string.Format("[F57200FF]{0}[808080FF]/{1}",lv,lvMax);
		}
		return pulsView;
	}

	public RadarChart getChart() {
		return chart;
	}

	public RadarChart getChartSecond() {
		return chartNew;
	}

	/// <summary>
	/// Shows or hides the "Lv" and "Exp" caption labels only; the value labels stay as they are.
	/// </summary>
	public void changeViewLvExp(bool isView) {
		lvStringLabel.gameObject.SetActive (isView);
		expStringLabel.gameObject.SetActive (isView);
	}
}
