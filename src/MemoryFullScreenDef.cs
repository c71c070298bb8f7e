/*
 * Fixed layout values for showing a memory card full-screen: draw depths, a tween duration, and
 * position, rotation and scale targets. Each target comes in a plain and a home variant, and each
 * scale comes in a vertical and a horizontal form. The horizontal scales are the vertical ones
 * with x and y swapped, so 0.8 by 1.25 becomes 1.25 by 0.8. Each rarity-6 array holds one vector
 * per Rarity6TweenEffectType member, in enum order.
 */
using UnityEngine;

public class MemoryFullScreenDef
{
	public const float TWEEN_TIME = 0.3f;
	public const int NORMAL_DEPTH = 10;
	public const int FULLSCREEN_DEPTH = 35;

	public static Vector3 TWEEN_ROTATION = new Vector3(0f, 0f, 90f);
	public static Vector3 TWEEN_HOME_ROTATION = new Vector3(0f, 0f, -5f);
	public static Vector3 TWEEN_HOME_ROTATION2 = new Vector3(0f, 0f, 3f);

	public static Vector3 MEMORY_POSITION = new Vector3(0f, 160f, 0f);
	public static Vector3 MEMORY_HOME_POSITION = new Vector3(0f, 90f, 0f);
	public static Vector3 MEMORY_HOME_POSITION2 = new Vector3(-20f, 140f, 0f);

	public static Vector3 MEMORY_SCALE_VERTICAL = new Vector3(0.8f, 1.25f, 0f);
	public static Vector3 MEMORY_SCALE_HOME_VERTICAL = new Vector3(1.072f, 1.6750001f, 0f);
	public static Vector3 TWEEN_SCALE_VERTICAL = new Vector3(1.4f, 2.18f, 0f);
	/// <summary>
	/// Home tween scales are the plain tween scales times 1.4: 1.4 becomes 1.96 and 2.18 becomes
	/// 3.052.
	/// </summary>
	public static Vector3 TWEEN_SCALE_HOME_VERTICAL = new Vector3(1.9599999f, 3.052f, 0f);
	public static Vector3 MEMORY_SCALE_HORIZON = new Vector3(1.25f, 0.8f, 0f);
	public static Vector3 MEMORY_SCALE_HOME_HORIZON = new Vector3(1.6750001f, 1.072f, 0f);
	public static Vector3 TWEEN_SCALE_HORIZON = new Vector3(2.18f, 1.4f, 0f);
	public static Vector3 TWEEN_SCALE_HOME_HORIZON = new Vector3(3.052f, 1.9599999f, 0f);

	public enum Rarity6TweenEffectType
	{
		POSITION,
		ROTATION,
		SCALE
	}

	/// <summary>
	/// Element order follows Rarity6TweenEffectType (position, then rotation, then scale), so the
	/// enum and these four arrays must change together.
	/// </summary>
	public static Vector3[] RARITY6_EFFECT_TWEEN_FROM_VERTICAL = new Vector3[]
	{
		new Vector3(0f, 160f, 0f),
		new Vector3(0f, 0f, 90f),
		new Vector3(1.2f, 1.2f, 1f)
	};

	public static Vector3[] RARITY6_EFFECT_TWEEN_TO_VERTICAL = new Vector3[]
	{
		new Vector3(0f, 0f, 0f),
		new Vector3(0f, 0f, 90f),
		new Vector3(2.1f, 2.1f, 1f)
	};

	public static Vector3[] RARITY6_EFFECT_TWEEN_FROM_HORIZON = new Vector3[]
	{
		new Vector3(0f, 160f, 0f),
		new Vector3(0f, 0f, 0f),
		new Vector3(1.2f, 1.2f, 1f)
	};

	public static Vector3[] RARITY6_EFFECT_TWEEN_TO_HORIZON = new Vector3[]
	{
		new Vector3(0f, 0f, 0f),
		new Vector3(0f, 0f, 90f),
		new Vector3(2.1f, 2.1f, 1f)
	};
}
