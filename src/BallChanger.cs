/*
 * Applies a ball sprite on Awake, choosing the design at random only while AppMgr.ballID is still
 * 0.
 */
using UnityEngine;

public class BallChanger : MonoBehaviour {

	public string spriteName = "ball_";

	/// <summary>
	/// Awakeにてボールのデザインをランダムで選択
	/// </summary>
	void Awake () {
		UISprite attachedSprite = transform.GetComponent<UISprite>();

		//ランダムを付けてボールを選択
		if( AppMgr.ballID == 0 ) {
			// Range(1,3) excludes 3, so ballID becomes 1 or 2 and the sprite becomes ball_01 or
			// ball_02.
			AppMgr.ballID = UnityEngine.Random.Range(1,3);
		}

		attachedSprite.spriteName = spriteName + AppMgr.ballID.ToString("00");
	}
}
