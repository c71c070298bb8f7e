/*
 * A spike gauge that sizes two target sprites from their volumes and slides a bar across by the
 * thumb position.
 */
using UnityEngine;

public class SpikeGauge : RaidGauge
{
	private const int MIN_SPRITE_SIZE = 100;
	private const int MAX_SPRITE_SIZE = 648;
	private const float MIN_BAR_XPOS = -275f;
	private const float MAX_BAR_XPOS = 275f;
	#region have to inspector valiable

	[Header("SpikeGauge")]
	public UISprite m_DonpishaSprite;
	public UISprite m_NiceSprite;
	public Transform m_MoveBar;
	#endregion

	#region editor functions

	override protected void OnValidate()
	{
		base.OnValidate();
		// Widths map a volume of 0 to 100 and 1 to 648, with the fraction cut off by the int cast;
		// a volume of 0.5 gives 100+274=374.
		m_DonpishaSprite.width = MIN_SPRITE_SIZE + (int)(m_DonpishaVolume * (MAX_SPRITE_SIZE - MIN_SPRITE_SIZE));
		m_NiceSprite.width = MIN_SPRITE_SIZE + (int)(m_NiceVolume * (MAX_SPRITE_SIZE - MIN_SPRITE_SIZE ));

		// The bar spans -275 to 275, so a thumb at 0.5 puts it at -275+275=0.
		float moveX = (MAX_BAR_XPOS - MIN_BAR_XPOS) * MoveThumb;
		m_MoveBar.localPosition = new Vector3( MIN_BAR_XPOS + moveX, 0f);
	}
	#endregion

	public override float getScore()
	{
		// Same center-peaked score as the receive gauge: 1 at 0.5, 0 at either end.
		return 1.0f - (Mathf.Abs(MoveThumb - 0.5f) * 2f);
	}

	public static SpikeGauge create(Transform _parent, Vector3 _pos)
	{
		SpikeGauge instance = Instantiate<SpikeGauge>(Resources.Load<SpikeGauge>("Prefab/Raid/Dynamic/SpikeGauge"));
		instance.transform.parent = _parent;
		instance.transform.localPosition = _pos;
		instance.transform.localScale = Vector3.one;
		return instance;
	}

}
