/*
 * Holds one team's members and sums their stats into a team status. calcStatus looks up each
 * non-zero ID in AppMgr.charaDataList, adds its totals, and scores bonds between every pair of
 * members. calcTotalStatus runs it over charaIDList and keeps the result.
 */
using System.Collections.Generic;

public class TeamData
{
	/// <summary>キャラクターリスト.</summary>
	public List<int> charaIDList = new List<int>();

	/// <summary>メモリーリスト.</summary>
	public List<MemoryData> memoryIDList = new List<MemoryData>();

	/// <summary>チームステータス.</summary>
	public Character.Status teamStatus;

	/// <summary>チーム名.</summary>
	public string teamName;							// チーム名

	/// <summary>現在リーダーのキャラID.</summary>
	public int leaderCharaId;				// 現在リーダーのキャラID

	/// <summary>チーム番号.</summary>
	public int teamNo;

	/// <summary>総合ステータスを計算する.</summary>
	public void calcTotalStatus(){
        // Only charaIDList feeds the total; memoryIDList is not read here.
        teamStatus = calcStatus(charaIDList);
    }

    public static Character.Status calcStatus(List<int> dataList)
    {
    	Character.Status	status = new Character.Status();

        foreach(int charaId in dataList)
		{		
			// ID 0 marks an empty slot and adds nothing.
			if(charaId == 0)
			{
				continue;
			}

			CharaData	charaData = AppMgr.charaDataList[ charaId ];
            // Totals are refreshed before being read, so totalPower is current.
            charaData.totalStatus.calcTotalPower();

			status.power += charaData.totalStatus.power;
			status.speed += charaData.totalStatus.speed;
			status.technique +=  charaData.totalStatus.technique;
			status.brain += charaData.totalStatus.brain;
			status.staminaMax += charaData.totalStatus.staminaMax;
			status.jump += charaData.totalStatus.jump;
			status.totalPower += charaData.totalStatus.totalPower;

            foreach(int otherCharaId in dataList)
            {
                CharaData otherChara = new CharaData();

                if(otherCharaId != 0)
                {
                    otherChara = AppMgr.charaDataList[ otherCharaId ];
                }
               
                // A member is not bonded with itself; comparing userCharaId also skips a repeated
                // ID, whose stats are still added once per appearance.
                if(charaData.userCharaId ==  otherChara.userCharaId)
                {
                    //何もしない
                }
                else
                {
                    if(otherChara.userCharaId == 0)
                    {
                        continue;
                    }

                    if(charaData.BondDataList.ContainsKey(otherChara.userCharaId))
                    {
                        status.totalBonds += charaData.BondDataList[otherChara.userCharaId].point;
                    }else
                    {
                        // Pairs with no bond entry count as 1 point.
                        status.totalBonds ++;
                    }
                }
            }
        }

        // Each pair is visited from both sides, so the sum is halved with integer division: A with
        // 5 toward B and no entry back gives 5 + 1 = 6, then 3.
        status.totalBonds /= 2;

        return status;
    }
}
