/*
 * Builds one large battle-log entry. A factory either loads the prefab from Resources or clones a
 * prepared template. Callers then fill the entry with setPowerLabel for the team total and
 * setActionTxt for the per-team action icons and power counter. setPowerLabel reads the team and
 * totalPower members inherited from Log, while setActionTxt takes the team as a parameter, so the
 * two calls can address different sides. Sprite names are formed by appending the action enum's
 * value as two digits to a prefix from BattleDef.
 */
using UnityEngine;

public class BigLog : Log
{
    //合計出力用ラベル
    public UILabel powerTypeLabel;
    public UILabel powerValueLabel;

    //自チーム出力用ラベル
    public GameObject myActionObj;
    public GameObject mySubActionObj;
    public ABSprite myActionSprite;
    public ABSprite myActionSubSprite;
    public GameObject myPointCounterObj;

    //敵チーム出力用ラベル
    public GameObject enemyActionObj;
    public GameObject enemySubActionObj;
    public ABSprite enemyActionSprite;
    public ABSprite enemyActionSubSprite;
    public GameObject enemyPointCounterObj;

    //効果音
    public PlaySE           playSE;

    /// <summary>
    /// Loads the prefab from Resources on every call, then parents the instance under parentTrans
    /// with zero local position and unit scale.
    /// </summary>
    public static BigLog createInstance( Transform parentTrans ) 
    {
        //生成
        BigLog obj = Instantiate( Resources.Load<BigLog> ( "Prefab/Battle/Dynamic/BigLog" ) );
        obj.transform.parent = parentTrans;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale    = Vector3.one;
        return obj;
    }

    // ボタン生成（    すでに用意したログボタンをコピー
    public static BigLog copyInstance( Transform parentTrans, BigLog dummy  ) 
    {
        //生成
        BigLog obj = Instantiate(dummy);
        // Instantiate copies the template's active state, so the clone is switched on explicitly.
        // The entry tween is then rewound and replayed so each copy animates in from the start,
        // and the sound plays only when a PlaySE is assigned.
        obj.gameObject.SetActive(true);
        obj.transform.parent = parentTrans;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale    = Vector3.one;

        obj.tweenPos.ResetToBeginning();
		obj.tweenPos.PlayForward();

        if(obj.playSE != null)
        {
            obj.playSE.playSE();
        }

        return obj;
    }

    //合計出力セット
    public void setPowerLabel(BattleDef.LOG_POWER_TYPE type)
    {
        powerTypeLabel.text = type.ToString();
        // The value label shows the number even when it is 0; only the type label is hidden below.
        powerValueLabel.text = totalPower.ToString();

        if(team == BattleDef.TeamType.ENEMY_TEAM)
        {
            //位置変更
            powerTypeLabel.gameObject.transform.localPosition = BattleDef.LOG_ENEMY_TOTAL_POW_POS;
            // Enemy entries move the type label to a fixed position and set its world rotation to
            // the negation of its current world z angle, e.g. 30 degrees becomes -30.
            Vector3 tmpRotate = new Vector3();
            tmpRotate.z = -powerTypeLabel.gameObject.transform.eulerAngles.z;
            powerTypeLabel.gameObject.transform.rotation = Quaternion.Euler(tmpRotate);
        }
        if(totalPower == 0)
        {
            powerTypeLabel.gameObject.SetActive(false);
        }

        // The inherited team is cast to an index into the colour tables, so its enum values must
        // lie within their bounds.
        powerTypeLabel.effectColor = BattleDef.LOG_POWER_EFFECT_COLOR[(int)team];
        powerTypeLabel.color = BattleDef.LOG_POWER_COLOR[(int)team];
        powerValueLabel.effectColor = BattleDef.LOG_POWER_EFFECT_COLOR[(int)team];
    }

    //出力セット
    public void setActionTxt(BattleDef.TeamType team, BattleDef.ActionType actionType, int power = 0)
    {
        // Pinch serve and serve share one icon, so both use the same sprite index.
        if (actionType == BattleDef.ActionType.PINCH_SERVE)
            actionType = BattleDef.ActionType.SERVE;

        //ミニゲームの場合同一ゲームであるトスとして扱う
        if(actionType == BattleDef.ActionType.TWO_ATTACK)
        {
            actionType = BattleDef.ActionType.TOSS;
        }

        // The team parameter hides the inherited team member here; any value other than the two
        // teams leaves the entry untouched.
        switch(team)
        {
            case BattleDef.TeamType.MY_TEAM:
            myActionObj.SetActive(true);
            mySubActionObj.SetActive(true);
            // With NON the containers are still shown, but the sprites keep whatever names they
            // already had.
            if(actionType != BattleDef.ActionType.NON)
            {
                //アクション出力
                myActionSprite.spriteName = BattleDef.LOG_ACTION_NAME + ( (int)actionType ).ToString("d2");
                myActionSubSprite.spriteName = BattleDef.LOG_ACTION_NAME_MINI_GAME + ( (int)actionType ).ToString("d2");
                myActionSprite.MakePixelPerfect();
                myActionSubSprite.MakePixelPerfect();
                // A zero power adds no counter; each non-zero call creates a new counter under the
                // counter object.
                if(power != 0)
                {
                    //出力カウンター
                    PointCountSprite pc =  PointCountSprite.createPointCountSprite(myPointCounterObj.transform, Vector3.zero);
                    pc.changeDefaultName( BattleDef.POINT_COUNTER_NAME[(int)team] );
                    pc.setNum(power);
                }
            }
            break;

            case BattleDef.TeamType.ENEMY_TEAM:
            enemyActionObj.SetActive(true);
            enemySubActionObj.SetActive(true);
            if(actionType != BattleDef.ActionType.NON)
            {
                //アクション出力
                enemyActionSprite.spriteName = BattleDef.LOG_ACTION_NAME + ( (int)actionType ).ToString("d2");
                enemyActionSubSprite.spriteName = BattleDef.LOG_ACTION_NAME_MINI_GAME + ( (int)actionType ).ToString("d2");
                enemyActionSprite.MakePixelPerfect();
                enemyActionSubSprite.MakePixelPerfect();
                if(power != 0)
                {
                    //出力カウンター
                    PointCountSprite pc =  PointCountSprite.createPointCountSprite(enemyPointCounterObj.transform, Vector3.zero);
                    // Only the enemy counter turns off centred pivoting.
                    pc.pivotCenter = false;
                    pc.changeDefaultName( BattleDef.POINT_COUNTER_NAME[(int)team] );
                    pc.setNum(power);
                }
            }
            break;
        }
    }
}
