/*
 * Button layouts, two box sizes with matching button cell widths, and button kinds for message
 * boxes. SIZE_TYPE_MAX and BUTTON_MAX equal the number of members before them, 2 and 4.
 */
using UnityEngine;

public class MessageBoxDef
{
	public enum MessageBoxType
	{
		NONE,
		OK,
		CANCEL_OK,
		NO_YES,
        YES
	}

	public enum MessageBoxSizeType
	{
		SMALL,
		BIG,
		SIZE_TYPE_MAX
	}
	public static readonly Vector2 MESSAGE_BOX_SIZE_SMALL = new Vector2(446f, 214f);
	public static readonly Vector2 MESSAGE_BOX_SIZE_BIG = new Vector2(700f, 500f);
	public static float MESSAGE_BOX_BUTTON_CELLWIDTH_SMALL = 200f;
	public static float MESSAGE_BOX_BUTTON_CELLWIDTH_BIG = 350f;

	public static string MESSAGE_BOX_DESC = "\nタイトル画面に戻ります。";

	public enum MessageBoxButtonType
	{
		OK,
		CANCEL,
		YES,
		NO,
		BUTTON_MAX
	}
}
