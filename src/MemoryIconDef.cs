/*
 * Sprite names, positions and scales for memory icons, plus offsets for the level label and the
 * star row. Each array holds one entry per FrameType member, with CROSS at 0 and BOX at 1.
 */
using UnityEngine;

public class MemoryIconDef
{
	public enum FrameType
	{
		CROSS,
		BOX
	}
	public static string[] FRAME_NAME = new string[]
	{
		"memory_frame",
		"item_icon_frame"
	};

	public static string[] FRAME_LIGHT_NAME = new string[]
	{
		"memory_icon_effect_01",
		"chara_icon_light"
	};

	public static Vector3[] FRAME_POSITION = new Vector3[]
	{
		new Vector3(0f, 80f, 0f),
		new Vector3(0f, 62f, 0f)
	};

	public static Vector3[] MEMORY_SCALE = new Vector3[]
	{
		new Vector3(1f, 1f, 0f),
		new Vector3(0.72f, 0.72f, 0f)
	};

	public static Vector3 FRAME_LIGHT_ROTATION = new Vector3(0f, 0f, 90f);

	/// <summary>
	/// The level label and the star row use the same y offset of -50.
	/// </summary>
	public const int ICON_LEVEL_XPOS = -55;

	public const int ICON_LEVEL_YPOS = -50;

	public const int ICON_STAR_XPOS = -40;

	public const int ICON_STAR_YPOS = -50;

	public const int ICON_STAR_SPACING = 20;

	public const string LV_NAME = "LV";
}
