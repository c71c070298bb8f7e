/*
 * Fills a login bonus popup that shows either an item icon or a memory texture. Awake caches the
 * children and hides the rarity bar. Each setter swaps which of the two is visible before filling
 * it.
 */
using UnityEngine;

public class LoginBonusPopUp : MonoBehaviour
{
	private UILabel titleLabel;
	private UISprite itemSprite;
	private UILabel itemLabel;
	private UITexture memoryTexture;
	private ABSprite memoryRaritySprite;

	private void Awake()
	{
		this.titleLabel = this.gameObject.transform.FindChild("TitleLabel").GetComponent<UILabel>();
		this.itemSprite = this.gameObject.transform.FindChild("ItemIcon").GetComponent<UISprite>();
		this.itemLabel = this.gameObject.transform.FindChild("ItemLabel").GetComponent<UILabel>();
		this.memoryTexture = this.gameObject.transform.FindChild("MemoryScale/MemoryTexture").GetComponent<UITexture>();

		this.memoryRaritySprite = this.gameObject.transform.FindChild("RaritySprite").GetComponent<ABSprite>();
		this.memoryRaritySprite.gameObject.SetActive( false );
	}

	public void setIconSpriteID(int _id)
	{
		this.itemSprite.gameObject.SetActive( true );
		this.memoryTexture.gameObject.SetActive( false );

		// The icon name uses the master data's iconID padded to three digits, so iconID 7 gives
		// item_007.
		this.itemSprite.spriteName = "item_" + AppMgr.getItemMasterData(_id).iconID.ToString("000");
	}

	public void loadMemoryTexture(ASSET assetData)
	{
		this.itemSprite.gameObject.SetActive( false );
		this.memoryTexture.gameObject.SetActive( true );

		// Loading starts only when no texture is set yet, so a later call keeps the first texture.
		if( this.memoryTexture.mainTexture == null )
		{
			StartCoroutine( Utility.texture2DSetUITexture( this.memoryTexture, assetData ) );
		}
	}

	public void setBonusItemText(string _text)
	{
		this.itemLabel.text = _text;
	}

	public void setTitleText(string _title)
	{
		this.titleLabel.text = _title;
	}

	public void setRaritySprite( int rarity )
	{
		this.memoryRaritySprite.gameObject.SetActive( true );
		// Shows the rarity bar at 21 pixels per step.
		this.memoryRaritySprite.width = 21 * rarity;
	}
}
