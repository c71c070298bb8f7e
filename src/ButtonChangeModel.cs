/*
 * Makes a square GUITexture button that asks LAppLive2DManager to change the model, on touch for
 * Android and iPhone and on mouse click on other platforms.
 */
using UnityEngine;

public class ButtonChangeModel : MonoBehaviour
{
	// ボタンの初期化
	void Awake()
	{
		// ボタンを正方形に整形する場合の対応
		int length = (int)Screen.height / 14;
		// At 1080 pixels high, 1080 / 14 gives a 77 by 77 square.
		Rect r 	= new Rect(0, 0,length,length);
		GetComponent<GUITexture>().pixelInset = r;
	}

	// この Script が有効になった直後にCall
	void Start ()
	{
	}


	// フレーム毎に1回Call
	void Update ()
	{
		if(Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// スマホ向け処理：指でタップしたら反応
			foreach(Touch t in Input.touches)
			{
				if(GetComponent<GUITexture>().HitTest((Vector3)t.position, Camera.main))
				{
					// Only Began counts, so a held finger changes the model once.
					if(t.phase == TouchPhase.Began)
					{
						LAppLive2DManager.Instance.ChangeModel();
					}
				}
			}
		}
	}

	void OnMouseDown()
	{
		if(Application.platform != RuntimePlatform.Android &&
			Application.platform != RuntimePlatform.IPhonePlayer)
		{
			// Pc向け処理：　マウスでクリックしたら反応
			LAppLive2DManager.Instance.ChangeModel();
		}
	}
}
