using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the bonus-point result effect (miss, success or super success) and then calls back after a
/// fixed pause.
/// </summary>
public class PileupGashaAnim : MonoBehaviour
{
	public enum TYPE
	{
		NONE			= 0,
		MISS			= 1,
		SUCCESS			= 2,
		SUPER_SUCCESS	= 3,
		
		MAX,
	}

	/// <summary>
	/// 超成功のオブジェクト
	/// </summary>
	public GameObject SuperSuccessObj;
	/// <summary>
	/// 成功のオブジェクト
	/// </summary>
	public GameObject SuccessObj;
	/// <summary>
	/// 失敗のオブジェクト
	/// </summary>
	public GameObject MissObj;
	/// <summary>
	/// 背景のオブジェクト
	/// </summary>
	public GameObject BackGround;

	/// <summary>
	/// 背景に付いているTweenコンポーネント
	/// </summary>
	public UITweener BGTween;

	/// <summary>
	/// 内側に使うイベントアイコン
	/// </summary>
	public List<UITexture> FloorTextures;
	/// <summary>
	/// 外側に使うイベントアイコン
	/// </summary>
	public List<UITexture> Floor2Textures;
	/// <summary>
	/// 壁に位置するイベントアイコン
	/// </summary>
	public List<UITexture> WallTextures;

	/// <summary>
	/// 加算ポイントのラベル
	/// </summary>
	public List<UILabel> AddPointLabels;

	/// <summary>
	/// アニメーションの間隔
	/// </summary>
	private const float ANIMATION_DELAY = 0.65f;

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="parent">生成する親</param>
	/// <param name="Floor">床のテクスチャ</param>
	/// <param name="Floor2">外側の床テクスチャ</param>
	/// <param name="Wall">壁テクスチャ</param>
	/// <returns>生成したアニメーションクラス</returns>
	public static PileupGashaAnim Create(Transform parent, Texture2D Floor, Texture Floor2, Texture Wall)
	{
		// The prefab is loaded from Resources, so the path must match the asset's location.
		var obj = Instantiate(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/PileupGashaAnim"));
		obj.gameObject.transform.parent = parent;
		obj.gameObject.transform.localScale = Vector3.one;
		obj.gameObject.transform.localPosition = Vector3.zero;
		
		var Script = obj.GetComponent<PileupGashaAnim>();

		foreach(var texture in Script.FloorTextures)
		texture.mainTexture = Floor;
		foreach(var texture in Script.Floor2Textures)
		texture.mainTexture = Floor2;
		foreach(var texture in Script.WallTextures)
		texture.mainTexture = Wall;

		return Script;
	}

	/// <summary>
	/// アニメーションを再生する
	/// </summary>
	/// <param name="type">再生するアニメーションのタイプ</param>
	/// <param name="cb">再生完了後のコールバック</param>
	/// <param name="AddPoint">加算ポイント</param>
	public void Play(TYPE type, EventDelegate.Callback cb, int AddPoint)
	{
		// The background is destroyed on the first play, so Play must be called only once per
		// instance.
		Destroy(BackGround.gameObject);
		foreach(var label in AddPointLabels)
		label.text = "+" + AddPoint.ToString("N0") + "Pt";
		UITweener tween = null;
		// NONE and MAX show nothing and leave tween null, so the callback is never called for
		// them.
		switch(type)
		{
		case TYPE.SUPER_SUCCESS:
			SuperSuccessObj.SetActive(true);
			tween = Utility.getLongTimeTween(SuperSuccessObj.transform);
			break;
			
		case TYPE.SUCCESS:
			SuccessObj.SetActive(true);
			tween = Utility.getLongTimeTween(SuccessObj.transform);
			break;
			
		case TYPE.MISS:
			MissObj.SetActive(true);
			tween = Utility.getLongTimeTween(MissObj.transform);
			break;
		}
		if(tween != null)
		EventDelegate.Add(tween.onFinished, delegate() { base.StartCoroutine(this.delay(cb)); });
	}

	/// <summary>
	/// アニメーションが完了したのち、指定した時間ディレイを開けて、コールバックを呼ぶ
	/// </summary>
	/// <param name="cb">コールバック</param>
	private IEnumerator delay(EventDelegate.Callback cb)
	{
		yield return new WaitForSeconds(ANIMATION_DELAY);
		cb();
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
