/*
 * Chooser window that opens either the gift-coin or the memory donation window, then shrinks
 * itself with a reverse tween and deactivates when the tween finishes. Choosing memory switches
 * the guild scene ID first.
 */
using UnityEngine;

public class GuildDonationWindow : MonoBehaviour
{
	public TweenScale m_TweenScale;
	public GuildDonationCoinWindow m_GuildDonationCoinWindow;
	public GuildDonationMemoryWindow m_GuildDonationMemoryWindow;

	// ウインドウを開く
	public void openWindow()
	{
		m_TweenScale.gameObject.SetActive(true);
		// Clearing onFinished keeps a pending close from hiding the window after it reopens.
		m_TweenScale.onFinished.Clear();
		m_TweenScale.PlayForward();
	}

	// ウインドウを閉じる
	public void closeWindow()
	{
		m_TweenScale.onFinished.Clear();
		EventDelegate.Add(m_TweenScale.onFinished, delegate(){
			m_TweenScale.gameObject.SetActive(false);
		});
		m_TweenScale.PlayReverse();
	}

	// ギフトコインボタンをタップしたとき
	public void tapCoinBtn()
	{
		m_GuildDonationCoinWindow.open();
		closeWindow();
	}

	// メモリーボタンをタップしたとき
	public void tapMemoryBtn()
	{
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager ();
		guildMgr.setSceneID (GuildDef.SceneID.DONATION_MEMORY);

		m_GuildDonationMemoryWindow.open();
		closeWindow();
	}
}
