/*
 * Runs the mode-start banner of a battle, which has a player side and an enemy side. Each side has
 * its own background, team name, scale tween and current/next action character icons.
 * createInstance loads the prefab. copyInstance clones a template, activates it and writes both
 * team names. changeBG shows one side, resetting the other side's tween and hiding its background.
 * The remaining methods toggle the filter, the backgrounds, the name groups and the icon groups.
 */
using UnityEngine;

public class ModeStart : MonoBehaviour
{
	public GameObject playerBack; 		//player スキルを渡す時の背景
	public GameObject enemyBack; 		//プレイヤースキルを受け取る時の背景
	public GameObject filter;			//モード演出のフィルター
	public UILabel playerTextNameLabel; //プレイヤーの文字部分
	public UILabel enemyTextNameLabel; 	//エネミーの文字部分
	public TweenScale playerTwwenScale;	//プレイヤーのトゥイーン
	public TweenScale enemyTwwenScale;	//エネミーのトゥイーン

	public GameObject playerNameObj;			//プレイヤー　名前ごと
	public GameObject enemyNameObj;				//エネミー　名前ごと

	public GameObject playerActionCharaObj;		//プレイヤー　アクションキャラ取得ごと
	public GameObject playerActionNextObj;		//プレイヤー　アクションキャラの矢印ごと
	public ABSprite playerActionCharaSprite;	//プレイヤー　アクションキャラの絵
	public ABSprite playerActionNextCharaSprite;//プレイヤー　アクションキャラ取得次キャラの絵
	public GameObject enemyActionCharaObj;		//エネミー　アクションキャラ取得ごと
	public GameObject enemyActionNextObj;		//エネミー　アクションキャラの矢印ごと
	public ABSprite enemyActionCharaSprite;		//エネミー　アクションキャラの絵
	public ABSprite enemyActionNextCharaSprite;	//エネミー　アクションキャラ取得次キャラの絵

	public static ModeStart createInstance(Transform parentTrans)
	{
		ModeStart _dummy = Resources.Load<ModeStart>("Prefab/Battle/Dynamic/ModeStart");
		ModeStart _instance = Instantiate(_dummy) as ModeStart;
		_instance.transform.parent = parentTrans;
		_instance.transform.localPosition = Vector3.zero;
		_instance.transform.localScale = Vector3.one;
		return _instance;  
	}
	
	public static ModeStart copyInstance(Transform parentTrans, ModeStart dummy, string _playerTeamName, string _enemyTeamName)
	{
		ModeStart _instance = Instantiate(dummy) as ModeStart;
		_instance.gameObject.SetActive(true);
		_instance.transform.parent = parentTrans;
		_instance.transform.localPosition = Vector3.zero;
		_instance.transform.localScale = Vector3.one;
		_instance.playerTextNameLabel.text = _playerTeamName;
		_instance.enemyTextNameLabel.text = _enemyTeamName;
		return _instance;  
	}

	public void changeBG(BattleDef.TeamType team)
	{
		// Icons are first set with ids 0, which also hides both next-arrow objects until
		// setActionCharaIcon is called with a nonzero next.
		setActionCharaIcon(team, 0, 0);
		switch (team) {
			case BattleDef.TeamType.MY_TEAM:
				playerBack.SetActive(true);
				// The shown side plays forward while the other side's tween is reset to its start,
				// so switching back later replays that tween from the beginning.
				playerTwwenScale.PlayForward();
				enemyTwwenScale.ResetToBeginning();
				enemyBack.SetActive(false);
				break;
			case BattleDef.TeamType.ENEMY_TEAM:
				playerTwwenScale.ResetToBeginning();
				playerBack.SetActive(false);
				enemyBack.SetActive(true);
				enemyTwwenScale.PlayForward();
				break;
		}
	}

	public void hideActionCharaObj()
	{
		playerActionCharaObj.SetActive(false);
		enemyActionCharaObj.SetActive(false);
	}

	/// <summary>
	/// Only the given team's icon group is activated and updated; the other team's group keeps its
	/// state. Sprite names are ids padded to three digits, e.g. now 12 gives "012".
	/// </summary>
	public void setActionCharaIcon(BattleDef.TeamType team, int now, int next)
	{
		switch (team) {
			case BattleDef.TeamType.MY_TEAM:
				playerActionCharaObj.SetActive(true);
				playerActionCharaSprite.spriteName = now.ToString("d3");
				playerActionNextCharaSprite.spriteName = next.ToString("d3");
				break;
			case BattleDef.TeamType.ENEMY_TEAM:
				enemyActionCharaObj.SetActive(true);
				enemyActionCharaSprite.spriteName = now.ToString("d3");
				enemyActionNextCharaSprite.spriteName = next.ToString("d3");
				break;
		}
		// A next of 0 hides both teams' arrow objects, whichever team was passed; any other value
		// shows both.
		bool _isEnable = false;
		if (next != 0) {
			_isEnable = true;
		}
		enemyActionNextObj.gameObject.SetActive(_isEnable);
		playerActionNextObj.gameObject.SetActive(_isEnable);
	}

	public void filterEnable(bool enable)
	{
		filter.SetActive(enable);
	}

	public void closeScroll()
	{
		// Only the backgrounds are hidden; tweens, names and icons keep their current state.
		playerBack.SetActive(false);
		enemyBack.SetActive(false);
	}

	/// <summary>
	/// The same flag drives both sides, so the player and enemy name groups are always shown or
	/// hidden together.
	/// </summary>
	public void closeNameLabel(bool _isEnable){
		playerNameObj.SetActive(_isEnable);
		enemyNameObj.SetActive(_isEnable);
	}
}
