/*
 * Holds the member list header button name and sort label suffix.
 */
using UnityEngine;

public class CharacterListDef
{
	public const string HEADER_BUTTON_NAME = "メンバー一覧";
	public const string SORT_BUTTON_LABEL_END = "順 ↓";
}
