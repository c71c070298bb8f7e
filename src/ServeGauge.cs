/*
 * A serve gauge that fills a bar sprite to the thumb position and tints a widget according to the
 * current result.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServeGauge : RaidGauge
{

	#region have to inspector valiable

	[Header("ServeGauge")]
	public UISprite m_BarSprite;
	public Color m_DColor;
	public Color m_NColor;
	public Color m_MColor;
	public UIWidget m_ColorTarget;

	#endregion

	#region editor functions

	override protected void OnValidate()
	{
		base.OnValidate();
		m_BarSprite.fillAmount = MoveThumb;
		// MISS uses m_MColor, SUCCESS uses m_NColor and SUPER_SUCCESS uses m_DColor; any other
		// result keeps the previous color.
		switch (getResult())
		{
			case BattleDef.TOUCH_ACTION_RESULT.MISS:
				m_ColorTarget.color = m_MColor;
				break;
			case BattleDef.TOUCH_ACTION_RESULT.SUCCESS:
				m_ColorTarget.color = m_NColor;
				break;
			case BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS:
				m_ColorTarget.color = m_DColor;
				break;
		}
	}
	#endregion

	/// <summary>
	/// Loads the prefab from Resources and places it at _pos under _parent with unit scale.
	/// </summary>
	public static ServeGauge create(Transform _parent, Vector3 _pos)
	{
		ServeGauge instance = Instantiate<ServeGauge>(Resources.Load<ServeGauge>("Prefab/Raid/Dynamic/ServeGauge"));
		instance.transform.parent = _parent;
		instance.transform.localPosition = _pos;
		instance.transform.localScale = Vector3.one;
		return instance;
	}
}
