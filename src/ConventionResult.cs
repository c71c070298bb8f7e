/*
 * Holds inspector-assigned header and label references for the top three players' names and
 * points, plus a rank and point value.
 */
using UnityEngine;

public class ConventionResult : MonoBehaviour {
	public ABSprite headerSprite;
	public UILabel headerTermLabel;
	public UILabel rank1PlayerNameLabe;
	public UILabel rank1PlayerPointLabel;
	public UILabel rank2PlayerNameLabe;
	public UILabel rank2PlayerPointLabel;
	public UILabel rank3PlayerNameLabe;
	public UILabel rank3PlayerPointLabel;
	public UILabel rankLabel;
	public UILabel pointLabel;
}
