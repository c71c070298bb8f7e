/*
 * Holds NGUI references for one offered memory card, grouped into skill, stat and action panels
 * plus a texture and a rarity icon; it has no logic, and type marks the card as pickup or other.
 */
using UnityEngine;

public class OfferMemory : MonoBehaviour
{
    public static Vector3 RARITY_ICON_POSITION = new Vector3(37f, -0.5f);
	public UILabel nameLabel;

	public UILabel charaName;

	public GameObject memorySkill;
	public UILabel skillName;
	public UILabel skillDetail;

	public GameObject memoryParam;
	public UILabel memoryPow;
	public UILabel memorySpd;
	public UILabel memoryTec;
	public UILabel memoryBrn;
	public UILabel memoryStm;
	public UILabel memoryJmp;

	public GameObject memoryAction;
	public UILabel memoryTotal;
	public UILabel memoryServe;
	public UILabel memoryReceive;
	public UILabel memoryToss;
	public UILabel memorySpike;
	public UILabel memoryBlock;

	public OfferMemory.offerType type;

	public UITexture memoryTexture;

    public GameObject rarityObj;
    public MemoryRarityIconS rarityIconS;

	public enum offerType{

		PickUp,

		Other,
	}
}
