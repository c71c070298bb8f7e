/*
 * Fills a raid banner button from a JSON dictionary. In a guild with a positive raid boss level,
 * it shows the boss banner, texts, level and an HP bar. In a guild with no boss, it hides the
 * whole button. With no guild, it shows only the invite text. RaidFlg is 1 only when the boss is
 * shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidBtn : MonoBehaviour
{
	public ProgressUpdateBar progressUpdateBar	;
	public UILabel RaidLabel1		;
	public UILabel RaidLabel2		;
	public UILabel RaidLvLabel;
	public GameObject btnAll;		

	public ABSprite  RaidBg		;
	public GameObject GuildBg		;
	public	Gradient	m_BossHpColor;
	public	UIWidget	m_BossBarFore;

	public int RaidFlg;


	// Use this for initialization
	void Start () {
	
	}

	public void setInfo(Dictionary<string,object> jsonData){
		RaidFlg = 0;
		btnAll.SetActive(true);
//guild check 0=noguild  >0 attendguild
		int GuildCheck = System.Convert.ToInt32(jsonData["guild_id"]);
		int RaidCheck = System.Convert.ToInt32(jsonData["raid_event"]);
		int RaidBossFlag = System.Convert.ToInt32(jsonData["raid_boss_lv"]);

		if(GuildCheck > 0) {// have guild
			if(RaidBossFlag>0){
				RaidBg.m_AtlasName = "AtlasRaidBanner";
				RaidBg.spriteName = "icon_" + jsonData["chara_event"].ToString();
				RaidBg.gameObject.SetActive(true);
				GuildBg.gameObject.SetActive(false);
				RaidLvLabel.gameObject.SetActive(true);
				RaidLabel1.gameObject.SetActive(true);
				RaidLabel2.gameObject.SetActive(true);
				
				RaidLabel1.text = (string)jsonData["raid_boss_txt1"];
				
				RaidLabel2.text = (string)jsonData["raid_boss_txt2"];
				
				RaidLvLabel.text = "LV" + (string)jsonData["raid_boss_lv"];
				float bossHpRatio = 0f;
				progressUpdateBar.gameObject.SetActive(true);
				// A max HP of zero leaves the ratio at 0 and avoids dividing by zero.
				if(System.Convert.ToInt64(jsonData["raid_boss_hp_max"]) > 0) {
					bossHpRatio = (float)System.Convert.ToInt64(jsonData["raid_boss_hp"]) / (float)System.Convert.ToInt64(jsonData["raid_boss_hp_max"]);
					// The ratio is inverted so the bar shows damage dealt: 300 HP left of 1000
					// gives 0.3, which becomes 0.7.
					bossHpRatio = 1f - bossHpRatio;
				}
				RaidFlg = 1;

	           	 // The bar color is sampled from the gradient at the same ratio that sets the bar
	           	 // length.
	           	 m_BossBarFore.color = m_BossHpColor.Evaluate(bossHpRatio);
				progressUpdateBar.setValue(bossHpRatio);

			}else{
				btnAll.SetActive(false);
			}


		}else{//no guild
			RaidBg.gameObject.SetActive(false);
			GuildBg.gameObject.SetActive(true);
			RaidLvLabel.gameObject.SetActive(false);
			RaidLabel1.gameObject.SetActive(true);
			RaidLabel2.gameObject.SetActive(false);
			RaidLabel1.text = (string)jsonData["guild_invite_txt"];
			progressUpdateBar.gameObject.SetActive(false);

		}
		

	}
	// Update is called once per frame
	void Update () {
	
	}
}
