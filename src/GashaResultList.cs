using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result list screen; frames can be looked up through the list or by master id.
/// </summary>
public class GashaResultList : MonoBehaviour
{
    //結果表示で使う親クラス
    [Serializable]
    public class Frame
    {
        public Transform trans;
        public UILabel addPoint;
        public int masterId;
    }

    //リスト版、コマチェン形式
    public List<GashaResultList.Frame> frameList;
    public Dictionary<int, Frame> frameDic;

    public UIButton backBtn;

    public UILabel backBtnLabel;
    public UILabel retryBtnLabel;

    //お知らせ画像
    public ABSprite appealSprite;

    public void SetAppealLabel(GashaData.Lot.SALE_TYPE saleType, bool saleEndFlag, int appealId)
    {//売り切れ、おまけ報酬有 
        // A global stop flag hides the appeal sprite regardless of sale type.
        if (GashaDef.GAHSA_RESULT_APPEAL_VIEW_STOP_FLAG)
        {
            appealSprite.gameObject.SetActive(false);
            return;
        }
        else
        {
            appealSprite.spriteName = GashaDef.SNAME_SUFFIX_BTN_SALE + appealId.ToString("00");
            switch (saleType)
            {
                case GashaData.Lot.SALE_TYPE.NONE:
                case GashaData.Lot.SALE_TYPE.FOREVER:
                    appealSprite.gameObject.SetActive(true);
                    break;
                case GashaData.Lot.SALE_TYPE.FIRST_ONLY:
                case GashaData.Lot.SALE_TYPE.DAILY:
                    // One-time and daily sales hide the appeal once the sale has ended. Other sale
                    // types leave the sprite's visibility unchanged.
                    if (saleEndFlag)
                    {
                        appealSprite.gameObject.SetActive(false);
                    }
                    else
                    {
                        appealSprite.gameObject.SetActive(true);
                    }
                    break;
            }
        }
    }

}
