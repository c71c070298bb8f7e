/*
 * A collapsible help section header. Create loads the prefab, places it under the parent at zero
 * position and unit scale, and links it to HelpMgr. Each tap toggles the child grid, turns the
 * arrow, and after a short delay scrolls HelpMgr's list.
 */
using UnityEngine;
using System.Collections;

public class HelpBarBig : MonoBehaviour 
{
	private const float TAP_SCROLL_VALUE = 0.8f;
	private const float TAP_SCROLL_DELAY = 0.05f;

	public UIGrid m_Grid;
	public UIButton m_Button;
	public UILabel m_CaptionLabel;
	
	public UISprite m_ArrowSprite;
	
	private HelpMgr m_HelpMgr;
	
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public static HelpBarBig Create(Transform Parent, string Caption, HelpMgr HelpMgr)
	{
		GameObject obj	= GameObject.Instantiate(Resources.Load("Prefab/Help/HelpBarBig")) as GameObject;

		obj.transform.parent = Parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		
		HelpBarBig script = obj.GetComponent<HelpBarBig>();

		script.m_HelpMgr = HelpMgr;
		script.m_CaptionLabel.text = Caption;

		return script;
	}
	
	public void tapButton()
	{
		m_Grid.gameObject.SetActive (!m_Grid.gameObject.activeSelf);
		// The arrow is rotated -90 when the grid is open and 90 when it is closed.
		m_ArrowSprite.transform.localRotation = Quaternion.Euler(0f, 0f, m_Grid.gameObject.activeSelf? -90 : 90);

		if (m_Grid.gameObject.activeSelf) 
		{
			// Opening scrolls by -0.8 and closing by +0.8, each after a 0.05-second wait.
			StartCoroutine(DelayScroll(-TAP_SCROLL_VALUE));
		}
		else
		{
			StartCoroutine(DelayScroll(TAP_SCROLL_VALUE));
		}
	}

	
	public IEnumerator DelayScroll(float value)
	{
		yield return new WaitForSeconds(TAP_SCROLL_DELAY);
		m_HelpMgr.m_ScrollList.Scroll(value);
	}
}
