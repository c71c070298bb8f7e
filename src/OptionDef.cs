/*
 * Option flags shared through static fields, plus a default sound level and per-channel sound bias
 * values.
 */
using UnityEngine;

public class OptionDef
{
    public static bool memoryEffectCheck;
	public static bool nortificationCheck = true;

	public const float DEFAULT_SOUND_VALUE = 0.5f;
	public const float BIAS_SOUND_BGM = 0.3f;
	public const float BIAS_SOUND_SE = 0.3f;
	public const float BIAS_SOUND_VO = 1f;
}
