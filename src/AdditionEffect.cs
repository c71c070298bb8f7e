/*
 * Shows a memory's addition-level effect. createInstance puts the prefab under a parent. setData
 * hides every level sprite, then turns on the one picked by the memory's addition level and
 * direction, along with its rarity star group. changeTexSize then sizes that sprite and its stars
 * to the texture once the texture has loaded. Update tints the active sprite by cycling through
 * the rarity's gradient. setData has to run first, because the other methods use the
 * applicableObj, memoryData and sizeType values it stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdditionEffect : MonoBehaviour
{
	public enum MemorySizeType
	{
		L,
		S,
		Board,
	}

	private ABSprite applicableObj;
	public AdditionEffectSpriteAnimation spriteAnimation;
	private Transform applicableStarObj;
	/// <summary>
	/// Each level list is indexed by the memory direction's integer value minus one, so a direction
	/// value of 1 selects element 0.
	/// </summary>
	public List<ABSprite> objListLv1 = new List<ABSprite>();
	public List<ABSprite> objListLv2 = new List<ABSprite>();
	public List<ABSprite> objListLv3 = new List<ABSprite>();
	public List<ABSprite> objListLv4 = new List<ABSprite>();
	public List<ABSprite> objListLv5 = new List<ABSprite>();
	[SerializeField]
	public List<Gradient> colorList = new List<Gradient>(6);	// レアリティによって色を変更

	public float adjustTime = 1.5f;
	private float gradientTimer;
    MemoryData memoryData;
	AdditionEffect.MemorySizeType sizeType;
    UITexture memoryImage;

	public Vector3 starSizeMemorySLocal = new Vector3(1.5f, 1.5f, 1f);
	public Vector3 starSizeMemoryL = new Vector3(2f, 1.3f, 1f);
	public Vector3 starSizeMemoryS = new Vector3(0.4f, 0.4f, 1f);
	public Vector3 starSizeMemoryBoard = new Vector3(0.4f, 0.3f, 1f);

	/// <summary>
	/// Star sprites under the chosen rarity group; setData collects them and the coroutine rescales
	/// them and sets their depth.
	/// </summary>
	private List<ABSprite> applicableStarList = new List<ABSprite>();

    public static AdditionEffect createInstance(Transform parentTrans, UITexture memoryImage = null)
    {
        // The prefab is loaded from Resources and given an identity local transform, so it lines
        // up with its parent.
        AdditionEffect obj = Instantiate(Resources.Load<AdditionEffect>("Prefab/Common/Dynamic/AdditionEffect"));
        obj.transform.parent = parentTrans;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        obj.memoryImage = memoryImage;

        // メモリエフェクトOFF
        if (EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[9]) != 0) {
            obj.gameObject.SetActive(false);
        }

        // The instance is returned even when it is deactivated, so callers can still call setData
        // on it.
        return obj;
    }

	// Update is called once per frame
	void Update () {
		if (applicableObj == null) return;

		gradientTimer += Time.deltaTime;

        // The gradient is picked by rarity, so rarity 1 uses colorList[0]. With adjustTime 1.5, a
        // timer of 0.75 samples the gradient at 0.5.
        applicableObj.color = colorList[memoryData.rarity - 1].Evaluate(gradientTimer / adjustTime);

		// Resetting the timer to zero restarts the colour cycle, so the tint loops about every
		// adjustTime seconds.
		if(gradientTimer > adjustTime) gradientTimer = 0;
	}

    public void setData(MemoryData memoryData, AdditionEffect.MemorySizeType sizetype, bool isReadyEffect = true)
    {
        // メモリエフェクトOFF時もエフェクト生成を行うが、非表示とする

        switch (sizetype) {
            case MemorySizeType.L:
                if (memoryImage != null) {
                    // The check for an existing attacher stops repeated setData calls from adding
                    // a second one.
                    if (memoryImage.GetComponent<MemoryLEffectAttacher>() == null) {
                        Utility.setTagToObjectWithMemoryData(memoryImage.gameObject, memoryData);
                        memoryImage.gameObject.AddComponent<MemoryLEffectAttacher>();
                    }
                }
                else if (transform.parent.gameObject.GetComponent<MemoryLEffectAttacher>() == null) {
                    Utility.setTagToObjectWithMemoryData(transform.parent.gameObject, memoryData);
                    MemoryLEffectAttacher effectAtacher = transform.parent.gameObject.AddComponent<MemoryLEffectAttacher>();
                    effectAtacher.m_EffectScale = new Vector3(0.98f, 1.52f, 1f);	// 誤差が出たので比率を調整
                }
                break;
        }

        // メモリエフェクトOFF
        if (EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[9]) != 0) {
            return;
        }

		this.sizeType = sizetype;

		// Hides every level sprite and the previous star group, so only the sprite chosen below
		// ends up visible.
		resetEffectAll();

		if(applicableObj != null){
			applicableObj = null;
		}
		this.memoryData = memoryData;
		// At rarity RARITY_MAX or above no level sprite is picked, so everything stays hidden
		// after the reset.
		if(memoryData.rarity < SurfDef.RARITY_MAX){
			
			switch(memoryData.additionLV){
			case 1:
                applicableObj = objListLv1[(int)memoryData.direction-1];
				break;
			case 2:
                applicableObj = objListLv2[(int)memoryData.direction-1];
				break;
			case 3:
                applicableObj = objListLv3[(int)memoryData.direction-1];
				break;
			case 4:
                applicableObj = objListLv4[(int)memoryData.direction-1];
				break;
			case 5:
                applicableObj = objListLv5[(int)memoryData.direction-1];
				break;
			// Addition levels outside 1 to 5 leave every sprite hidden.
			default:
				return;
			}
			if(applicableObj == null){
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "applicableObj null");
				return;
			}

			spriteAnimation = applicableObj.GetComponent<AdditionEffectSpriteAnimation>();
			spriteAnimation.isReadyEffect = isReadyEffect;

			applicableStarObj = applicableObj.transform.FindChild("LightCircle");
			if (applicableStarObj != null) {
				// The star group is the child named by the rarity number; for example, rarity 3
				// looks up the child "3".
				applicableStarObj = applicableStarObj.transform.FindChild(memoryData.rarity.ToString());
				applicableStarObj.gameObject.SetActive(true);
				for (int i = 0; i < applicableStarObj.childCount; i++) {
					ABSprite sprite = applicableStarObj.GetChild(i).GetComponent<ABSprite>();
					if (sprite == null)
					{
						continue;
					}
					applicableStarList.Add(sprite);
				}
			}
			
			applicableObj.gameObject.SetActive(true);
		}
	}

	public void resetEffectAll(){
		foreach(ABSprite obj in objListLv1){
			obj.gameObject.SetActive(false);
		}
		foreach(ABSprite obj in objListLv2){
			obj.gameObject.SetActive(false);
		}
		foreach(ABSprite obj in objListLv3){
			obj.gameObject.SetActive(false);
		}
		foreach(ABSprite obj in objListLv4){
			obj.gameObject.SetActive(false);
		}
		foreach(ABSprite obj in objListLv5){
			obj.gameObject.SetActive(false);
		}

		if (applicableStarObj != null) {
			applicableStarObj.gameObject.SetActive(false);
		}
	}

	public void changeTexSize(UITexture tex){
        // メモリエフェクトOFF
        if (EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[9]) != 0) {
            return;
        }
		
		// The coroutine runs on the loader's instance, so its lifetime follows that host rather
		// than this object.
		AssetLoader.Instance.StartCoroutine(coroutineTexSize(tex));
	}

	private IEnumerator coroutineTexSize(UITexture parentTex){

		if(applicableObj == null){
			yield break;
		}

		// 元画像テクスチャのサイズ取得が出来ない端末があるようなのでサイズを取れるまで待機
		applicableObj.transform.localScale = Vector3.zero;
		while (parentTex.mainTexture == null)
		{
			yield return 0;
		}
		// This is checked again because the wait can span frames, and a later setData call may
		// have cleared the sprite in the meantime.
		if(applicableObj == null){
			yield break;
		}
		applicableObj.transform.localScale = Vector3.one;

		applicableObj.gameObject.SetActive(true);
		
		applicableObj.width = parentTex.width;
		applicableObj.height = parentTex.height;
		// The effect sits one depth above the texture and the stars two above, so both draw over
		// it.
		applicableObj.depth = parentTex.depth + 1;


		
		if (applicableStarObj)
		{
			Vector3 parentSize = Vector3.one;
			switch (sizeType)
			{
				case MemorySizeType.L:
					parentSize = starSizeMemoryL;
					break;
				case MemorySizeType.S:
					parentSize = starSizeMemoryS;
					break;
				case MemorySizeType.Board:
					parentSize = starSizeMemoryBoard;
					break;
			}

			// Horizontal memories swap x and y, so starSizeMemoryL (2, 1.3) becomes (1.3, 2).
			if (memoryData.direction == MemoryDef.MemoryDirection.HORIZONTAL)
			{
				Vector3 tmpVec = Vector3.one;
				tmpVec.x = parentSize.y;
				tmpVec.y = parentSize.x;
				parentSize = tmpVec;
			}
			applicableStarObj.transform.localScale = parentSize;

			foreach (ABSprite sprite in applicableStarList)
			{
				// Only the S and Board sizes rescale each star; the L size keeps the stars' own
				// scale.
				switch (sizeType)
				{
					case MemorySizeType.S:
						sprite.transform.localScale = starSizeMemorySLocal;
						break;
					case MemorySizeType.Board:
						sprite.transform.localScale = starSizeMemorySLocal;
						break;
				}
				sprite.depth = parentTex.depth + 2;
			}
		}
	}
}
