/*
 * Drives a character cut-in for one battle action, moving its tween and alpha components from code
 * rather than letting them run as a fixed animation. A caller creates or copies the instance and
 * calls resetPrefab to hide every group and clear textures. It then calls setData to choose the
 * front or side layout, start texture loads, fill labels and pick the team's power effect, whose
 * tween setData returns. setBlockPartner and setGaugeResult add optional details, and
 * tweenAlphaStart plays the entry tweens and returns how long they take.
 */
using UnityEngine;
using System.Collections.Generic;


//カットイン内にあるtweeintポジションコンポーネント、透過コンポーネントを演出ではなく立ち絵生成で動かす
public class CharaCutIn : MonoBehaviour 
{
    public TweenAlpha           charaInSideTweenAlpha;
    public TweenAlpha           charaInFrontTweenAlpha;
    public TweenPosition        charaInSideTweenPos;
    public TweenPosition        charaInFrontTweenPos;

    //横テクスチャ格納GameObject・縦テクスチャ格納GameObject・テクスチャスクロールGameObject
    public GameObject charaInSide,charaInFront;
    public GameObject scrollVertical, scrollHorizontal;

    //自チームカットインセットグループ
    public GameObject       logMyTeam;
    public ABSprite         actionSprite;
    public UILabel          atkLabel;
    public UILabel          powerLabel;
    public GameObject       powerEff_1,powerEff_2;    
    public TweenPosition    powerEff_1Tween;

    public GameObject		powerEff_2TweenObj;
    /// <summary>
    /// Awake fills this with the longest-running TweenPosition on powerEff_2TweenObj, and setData
    /// returns it for a power-down.
    /// </summary>
    private TweenPosition   powerEff_2Tween;

    public ABSprite         logGaugeResultSprite;

    //敵チームカットインセットグループ
    public GameObject       logEnemyTeam;
    public ABSprite         actionSpriteEnemy;
    public UILabel          atkLabelEnemy;
    public UILabel          powerLabelEnemy;
    public GameObject       powerEff_1Enemy,powerEff_2Enemy;    
    public TweenPosition    powerEff_1EnemyTween;

    /// <summary>
    /// Although this is typed as a component, Awake scans all TweenPosition components on its
    /// GameObject.
    /// </summary>
    public TweenPosition    powerEff_2EnemyTweenObj;
    private TweenPosition   powerEff_2EnemyTween;

    public ABSprite         logGaugeResultSpriteEnemy;

    //ブロックパートナー
    public GameObject       myBlockPartnerObj;
    public ABSprite         myBlockPartnerFirstSprite;
    public UILabel          myBlockPartnerFirstPowerLabel;
    public ABSprite         myBlockPartnerSecondSprite;
    public UILabel          myBlockPartnerSecondPowerLabel;
    public UILabel          myBlockPartnerNumLabel;
    public GameObject       enemyBlockPartnerObj;
    public ABSprite         enemyBlockPartnerFirstSprite;
    public UILabel          enemyBlockPartnerFirstPowerLabel;
    public ABSprite         enemyBlockPartnerSecondSprite;
    public UILabel          enemyBlockPartnerSecondPowerLabel;
    public UILabel          enemyBlockPartnerNumLabel;

    //カバーテクスチャ
    public GameObject       myCoverObj;
    public GameObject       enemyCoverObj;

    //横テクスチャリスト・縦テクスチャリスト
    public List<UITexture> charaTextureListSide = new List<UITexture>();
    public List<UITexture> charaTextureListFront = new List<UITexture>();

    // CharaCutInオブジェ作成
    public static CharaCutIn createInstance(Transform parentTrans)
    {
        //生成
        CharaCutIn obj = Instantiate( Resources.Load<CharaCutIn> ( "Prefab/Battle/Dynamic/CharaCutIn" ) );
        obj.transform.parent = parentTrans;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale    = Vector3.one;

        return obj;
    }

    // すでに用意したカットインをコピー
    public static CharaCutIn copyInstance( Transform parentTrans, CharaCutIn dummy  ) 
    {
        //生成
        CharaCutIn obj = Instantiate(dummy);
        // The copy inherits the template's active state, so it is activated here.
        obj.gameObject.SetActive(true);
        obj.transform.parent = parentTrans;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale    = Vector3.one;

        return obj;
    }

    // 初期化
    void Awake()
    {
        // Picks the tween whose delay plus duration ends last, e.g. 0.2+0.5 against 0.4+0.5 keeps
        // the second. On a tie the earlier tween stays, and with no TweenPosition components the
        // field stays null.
        TweenPosition[] posTween = powerEff_2TweenObj.GetComponents<TweenPosition>();

        for (int ii = 0; ii < posTween.Length; ii++) 
        {
            if(powerEff_2Tween == null || posTween[ii].duration + posTween[ii].delay > powerEff_2Tween.duration + powerEff_2Tween.delay)
            {
                powerEff_2Tween = posTween[ ii ];
            }
        }

        posTween = powerEff_2EnemyTweenObj.GetComponents<TweenPosition>();

        for (int ii = 0; ii < posTween.Length; ii++) 
        {
            if(powerEff_2EnemyTween == null || posTween[ii].duration + posTween[ii].delay > powerEff_2EnemyTween.duration + powerEff_2EnemyTween.delay)
            {
                powerEff_2EnemyTween = posTween[ ii ];
            }
        }
    }

    //初期化
    public void resetPrefab()
    {
        //リセット
        Utility.resetAllTween( transform );
        Utility.activeAllTween( transform, true, true );
        //テクスチャをすべて削除
        OnDestroy();

        charaInFront.gameObject.SetActive(false);
        charaInSide.gameObject.SetActive(false);
        scrollHorizontal.gameObject.SetActive(false);
        scrollVertical.gameObject.SetActive(false);
        // Every widget under both power-down effects starts fully transparent.
        UIWidget[] widges = powerEff_2.GetComponentsInChildren<UIWidget>();
        for(int ii=0;ii<widges.Length;ii++)
        {
            widges[ii].alpha = 0;
        }
        widges = powerEff_2Enemy.GetComponentsInChildren<UIWidget>();
        for(int ii=0;ii<widges.Length;ii++)
        {
            widges[ii].alpha = 0;
        }
        logMyTeam.gameObject.SetActive(false);
        powerEff_1.SetActive(false);
        powerEff_2.SetActive(false);
        logEnemyTeam.gameObject.SetActive(false);
        powerEff_1Enemy.SetActive(false);
        powerEff_2Enemy.SetActive(false);
        myBlockPartnerObj.SetActive(false);
        enemyBlockPartnerObj.SetActive(false);
        // The second partner sprites are reactivated here, and setBlockPartner hides them again
        // before deciding how many to show.
        myBlockPartnerSecondSprite.gameObject.SetActive(true);
        enemyBlockPartnerSecondSprite.gameObject.SetActive(true);

		// The character tweens are disabled so they stay idle until tweenAlphaStart plays them.
		charaInFrontTweenPos.enabled    = false;
		charaInFrontTweenAlpha.enabled  = false;
		charaInSideTweenPos.enabled     = false;
		charaInSideTweenAlpha.enabled   = false;
    }

    //パラメータ渡し
    public UITweener setData(BattleDef.TeamType team, BattleDef.ActionType action, int power, ASSET assetData, bool scrollEffect = true,
                      bool isPowerDown = false, bool isCoverAction = false)
    {
        // Stays null when team matches neither side.
        UITweener powerObj = null;
        // Actions not listed, such as TWO_ATTACK or NON, leave both labels with their previous
        // text.
        switch(action)
        {
            case BattleDef.ActionType.SERVE:
            case BattleDef.ActionType.TOSS:
            case BattleDef.ActionType.SPIKE:
            case BattleDef.ActionType.PINCH_SERVE:
            atkLabel.text = BattleDef.LOG_POWER_TYPE.ATTACK.ToString();
            atkLabelEnemy.text = BattleDef.LOG_POWER_TYPE.ATTACK.ToString();
            break;

            case BattleDef.ActionType.RECEIVE:
            case BattleDef.ActionType.BLOCK:
            atkLabel.text = BattleDef.LOG_POWER_TYPE.DEFENCE.ToString();
            atkLabelEnemy.text = BattleDef.LOG_POWER_TYPE.DEFENCE.ToString();
            break;
        }

        BattleDef.ActionType actionTmp = action;

        if (actionTmp == BattleDef.ActionType.SERVE)
            actionTmp = BattleDef.ActionType.SERVE;

        //ミニゲームの場合同一ゲームであるトスとして扱う
        if(actionTmp == BattleDef.ActionType.TWO_ATTACK)
        {
            actionTmp = BattleDef.ActionType.TOSS;
        }

        actionSprite.spriteName = BattleDef.LOG_ACTION_NAME_POWER + ( (int)actionTmp ).ToString("d2");
        actionSpriteEnemy.spriteName = BattleDef.LOG_ACTION_NAME_POWER + ( (int)actionTmp ).ToString("d2");

        //横テクスチャ
        if(action == BattleDef.ActionType.RECEIVE)//レシーブだけ横表示
        {
            charaInSide.SetActive(true);
            scrollHorizontal.SetActive(scrollEffect);
            foreach(UITexture c in charaTextureListSide)
            {
	            // The coroutine runs on the AssetLoader instance, so the texture may arrive after
	            // setData returns, and loading does not depend on this object being active.
	            AssetLoader.Instance.StartCoroutine( Utility.texture2DSetUITexture( c, assetData) );
            }
        }
        else//それ以外は縦表示
        {
            charaInFront.SetActive(true);
            scrollVertical.SetActive(scrollEffect);
            foreach(UITexture c in charaTextureListFront)
            {
	            AssetLoader.Instance.StartCoroutine( Utility.texture2DSetUITexture( c,  assetData) );
            }
        }

        //Log系
        powerLabel.text = power.ToString();
        powerLabelEnemy.text = power.ToString();

        //カバーSprite
        myCoverObj.SetActive(false);
        enemyCoverObj.SetActive(false);
        if(isCoverAction)
        {
            myCoverObj.SetActive(true);
            enemyCoverObj.SetActive(true);
        }

        switch(team)
        {
            case BattleDef.TeamType.MY_TEAM:
            logMyTeam.SetActive(true);
            actionSprite.MakePixelPerfect();
            // The power effect is shown only without the scroll effect, but its tween is returned
            // either way. isPowerDown chooses the longest tween found in Awake instead of
            // powerEff_1's tween.
            if(isPowerDown)
            {
                powerEff_2.SetActive(!scrollEffect);
                powerObj = powerEff_2Tween;
            }
            else
            {
                powerEff_1.SetActive(!scrollEffect);
                powerObj = powerEff_1Tween;
            }
            break;

            case BattleDef.TeamType.ENEMY_TEAM:
            logEnemyTeam.SetActive(true);
            actionSpriteEnemy.MakePixelPerfect();
            if(isPowerDown)
            {
                powerEff_2Enemy.SetActive(!scrollEffect);
                powerObj = powerEff_2EnemyTween;
            }
            else
            {
                powerEff_1Enemy.SetActive(!scrollEffect);
                powerObj = powerEff_1EnemyTween;
            }
            break;
        }

        return powerObj;
    }
    
    //演出開始
    public float tweenAlphaStart()
    {
        // Returns the later end time (delay plus duration) of the active layout's alpha and
        // position tweens, e.g. 0.1+0.3 and 0+0.5 give 0.5. With neither layout active it returns
        // 0.
        float timer = 0;
        if(charaInFront.activeSelf)
        {
            timer = charaInFrontTweenAlpha.delay + charaInFrontTweenAlpha.duration;
            charaInFrontTweenAlpha.PlayForward();

            if(timer < charaInFrontTweenPos.delay + charaInFrontTweenPos.duration)
            {
                timer = charaInFrontTweenPos.delay + charaInFrontTweenPos.duration;
            }
            charaInFrontTweenPos.PlayForward();
        }
        if(charaInSide.activeSelf)
        {
            charaInSideTweenPos.PlayForward();
            // The side block overwrites the front result rather than comparing with it, so if both
            // layouts were active the side timing would be returned.
            timer = charaInSideTweenAlpha.delay + charaInSideTweenAlpha.duration;
            charaInSideTweenAlpha.PlayForward();

            if(timer < charaInSideTweenPos.delay + charaInSideTweenPos.duration)
            {
                timer = charaInSideTweenPos.delay + charaInSideTweenPos.duration;
            }
        }
        return timer;
    }

    //ブロックパートナーセット
	public void setBlockPartner(BattleDef.TeamType team, List<Character> partnerCharaList)
    {
        // An empty list returns before any state changes.
        if(partnerCharaList.Count<=0)
            return;

        enemyBlockPartnerFirstSprite.gameObject.SetActive(false);
        enemyBlockPartnerSecondSprite.gameObject.SetActive(false);
        myBlockPartnerFirstSprite.gameObject.SetActive(false);
        myBlockPartnerSecondSprite.gameObject.SetActive(false);
        // The count includes the blocking character, e.g. two partners show 3.
        int num = partnerCharaList.Count+1;


        switch(team)
        {
            case BattleDef.TeamType.MY_TEAM:
				myBlockPartnerNumLabel.text  = string.Format(BattleDef.BLOCK_PARTNER_TEXT_FORMAT,num);
				myBlockPartnerObj.SetActive( true );
            break;

            case BattleDef.TeamType.ENEMY_TEAM:
				enemyBlockPartnerNumLabel.text  = string.Format(BattleDef.BLOCK_PARTNER_TEXT_FORMAT,num);
				enemyBlockPartnerObj.SetActive( true );
            break;
        }

        // Both teams' sprites are filled even though only one container is shown. The sprite name
        // is the id in three digits, e.g. 7 gives "007", and the bonus is floored after a plus
        // sign, e.g. 12.7 gives "+12".
        myBlockPartnerFirstSprite.spriteName = partnerCharaList[0].charaData.masterCharaId.ToString("d3");
        myBlockPartnerFirstPowerLabel.text = "+"+System.Math.Floor(partnerCharaList[0].getBlockStatus(1)).ToString() ;
        enemyBlockPartnerFirstSprite.spriteName = partnerCharaList[0].charaData.masterCharaId.ToString("d3");
        enemyBlockPartnerFirstPowerLabel.text = "+"+System.Math.Floor(partnerCharaList[0].getBlockStatus(1)).ToString();

        // A single partner is centred at x 0. With two or more partners only the first two are
        // shown, at x -65 and 62, and each sprite keeps its y.
        if(partnerCharaList.Count == 1)
        {
            enemyBlockPartnerFirstSprite.transform.localPosition = new Vector3(0,enemyBlockPartnerFirstSprite.transform.localPosition.y, 0);
            myBlockPartnerFirstSprite.transform.localPosition = new Vector3(0,myBlockPartnerFirstSprite.transform.localPosition.y, 0);
            
            enemyBlockPartnerFirstSprite.gameObject.SetActive(true);
            myBlockPartnerFirstSprite.gameObject.SetActive(true);
        }
        else
        {
            myBlockPartnerSecondSprite.spriteName = partnerCharaList[1].charaData.masterCharaId.ToString("d3");
            myBlockPartnerSecondPowerLabel.text = "+"+System.Math.Floor(partnerCharaList[1].getBlockStatus(1)).ToString();
            enemyBlockPartnerSecondSprite.spriteName = partnerCharaList[1].charaData.masterCharaId.ToString("d3");
            enemyBlockPartnerSecondPowerLabel.text = "+"+System.Math.Floor(partnerCharaList[1].getBlockStatus(1)).ToString();

            enemyBlockPartnerFirstSprite.transform.localPosition = new Vector3(-65,enemyBlockPartnerFirstSprite.transform.localPosition.y, 0);
            enemyBlockPartnerSecondSprite.transform.localPosition = new Vector3(62,enemyBlockPartnerSecondSprite.transform.localPosition.y, 0);
            myBlockPartnerFirstSprite.transform.localPosition = new Vector3(-65,myBlockPartnerFirstSprite.transform.localPosition.y, 0);
            myBlockPartnerSecondSprite.transform.localPosition = new Vector3(62,myBlockPartnerSecondSprite.transform.localPosition.y, 0);

            enemyBlockPartnerFirstSprite.gameObject.SetActive(true);
            myBlockPartnerFirstSprite.gameObject.SetActive(true);
            enemyBlockPartnerSecondSprite.gameObject.SetActive(true);
            myBlockPartnerSecondSprite.gameObject.SetActive(true);
        }
    }

    public void setGaugeResult( BattleDef.TOUCH_ACTION_RESULT result )
    {
        // The sprite index is the result's enum value minus one, e.g. a value of 1 gives "00".
        // After resizing, both sprites are left fully transparent.
        logGaugeResultSprite        .spriteName = BattleDef.GAUGE_JUDGE_DEFAULT_NAME + ( (int)result - 1 ).ToString( "d2" );
        logGaugeResultSpriteEnemy   .spriteName = BattleDef.GAUGE_JUDGE_DEFAULT_NAME + ( (int)result - 1 ).ToString( "d2" );

        logGaugeResultSprite            .MakePixelPerfect();
        logGaugeResultSpriteEnemy       .MakePixelPerfect();

        logGaugeResultSprite.alpha      = 0;
        logGaugeResultSpriteEnemy.alpha = 0;
    }


    //オブジェクト破棄時に画像参照をすべてnullにしてメモリを解放する
    void OnDestroy()
    {
        // Skips entries that are unassigned or already destroyed. resetPrefab also calls this
        // method to clear textures between uses.
        foreach(UITexture c in charaTextureListSide)
        {
            if(c == null)
            {
                continue;
            }
            c.mainTexture = null;
            c.alpha = 0;
        }
        foreach(UITexture c in charaTextureListFront)
        {
            if(c == null)
            {
                continue;
            }
            c.mainTexture = null;
            c.alpha = 0;
        }
    }
}
