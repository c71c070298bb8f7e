/*
 * Plays a short banner announcing a serve or spike chance. create loads the prefab, parents it at
 * the origin with unit scale, chooses sprites through setType, and schedules its own destruction.
 * Spike uses the success bar sprite and serve uses the failure one, while each type gets its own
 * action and color text sprites.
 */
using UnityEngine;

public class RaidStartProd : MonoBehaviour
{
	private const string BAR_SNAME_SPIKE = "mini_game_result_success_base";
	private const string BAR_SNAME_SERVE = "mini_game_result_failure_base";
	private const string ACTION_SNAME_SPIKE = "chance_text_spike_chance_01";
	private const string ACTION_SNAME_SERVE = "chance_text_serve_chance_01";
	private const string COLOR_SNAME_SPIKE = "chance_text_spike_chance_02";
	private const string COLOR_SNAME_SERVE = "chance_text_serve_chance_02";
	private const float DISPLAY_TIME = 2.0f;

	public System.Collections.Generic.List<UISprite> m_ActionSprites;
	public System.Collections.Generic.List<UISprite> m_ColorSprites;
	public UISprite m_ColorSprite;

	/// <summary>
	/// Attack types other than SERVE_CHANCE and SPIKE_CHANCE keep the sprites from the prefab.
	/// </summary>
	private void setType(RaidBattleWindow.ATTACK_TYPE type)
	{
		switch (type)
		{
			case RaidBattleWindow.ATTACK_TYPE.SERVE_CHANCE:
				foreach (UISprite _sprite in m_ActionSprites)
				{
					_sprite.spriteName = ACTION_SNAME_SERVE;
				}
				foreach (UISprite _sprite in m_ColorSprites)
				{
					_sprite.spriteName = COLOR_SNAME_SERVE;
				}
				m_ColorSprite.spriteName = BAR_SNAME_SERVE;
				break;
			case RaidBattleWindow.ATTACK_TYPE.SPIKE_CHANCE:
				foreach (UISprite _sprite in m_ActionSprites)
				{
					_sprite.spriteName = ACTION_SNAME_SPIKE;
				}
				foreach (UISprite _sprite in m_ColorSprites)
				{
					_sprite.spriteName = COLOR_SNAME_SPIKE;
				}
				m_ColorSprite.spriteName = BAR_SNAME_SPIKE;
				break;
		}
	}

	public static RaidStartProd create(Transform parent, RaidBattleWindow.ATTACK_TYPE type)
	{
		RaidStartProd instance = Instantiate<RaidStartProd>(Resources.Load<RaidStartProd>("Prefab/Raid/Dynamic/RaidStartProd"));
		instance.transform.parent = parent;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		instance.setType(type);
		// The object is destroyed DISPLAY_TIME (2 seconds) after creation; after that, the
		// returned reference compares equal to null in Unity.
		Destroy(instance.gameObject, DISPLAY_TIME);
		
		return instance;
	}
}
