/*
 * Draws a short-lived line between two points. A factory loads the prefab, setLine places and
 * rotates the object and stretches its sprites, and Update destroys it once the timer set in Start
 * runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class BondsEffect : MonoBehaviour
{
    private float deleteTimer;
    public List<UISprite> lineSpriteList = new List<UISprite>();

    // Use this for initialization
    void Start ()
    {
	    // Lifetime is 1.5 s, halved to 0.75 s when battle speed-up is on at Start.
	    deleteTimer = 1.5f;
        //スピードアップ用処理追加
        if( BattleMgr.speedUpEnable ){
            deleteTimer /= 2f;
        }

	}
	
	// Update is called once per frame
	void Update () 
    {
        if((deleteTimer -= Time.deltaTime) <= 0)
        {
            Destroy( gameObject );
        }
	}

    public static BondsEffect createBondsEffect(Transform parentTrans)
    {
        //生成
        BondsEffect obj = Instantiate( Resources.Load<BondsEffect> ( "Prefab/Battle/Dynamic/BondsEffect" ) );
        obj.transform.parent = parentTrans;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale    = Vector3.one;
        return obj;
    }

    // 線を引く
    public void setLine( Vector3 start, Vector3 end)
    {
        // 開始地点、終了地点、degree
        transform.localPosition = start;

        Vector3 getVec3 = end - start;

        // 始点から終点までの距離を線の長さにする
        float height = Vector3.Distance( getVec3, Vector3.zero );

        // 上方向に対する角度
        float oppositeSide = Vector2.Angle( (Vector2)getVec3, Vector2.up );

        // Vector2.Angle is unsigned, so the sign comes from x. For (1,1) the angle is 45, x is
        // positive, and rota.z becomes -45, which turns the up axis clockwise toward the end
        // point.
        if ( getVec3.x < 0 )
        {
            oppositeSide = -oppositeSide;
        }

        Vector3 rota = new Vector3 ();

        rota.z = -oppositeSide;

        AppMgr.DebugLog( SurfDef.DebugLogType.INFO, "rota = " + rota.z + " width = " + height );

        this.gameObject.transform.localRotation = Quaternion.Euler( rota );

        foreach( UISprite tmp in lineSpriteList )
        {
            // Heights are truncated to int, e.g. 5.9 becomes 5. Each sprite's local rotation is
            // cleared so that it follows the parent's rotation alone.
            tmp.height = (int)height;
            tmp.transform.localRotation = Quaternion.Euler( Vector3.zero );
        }
    }
}
