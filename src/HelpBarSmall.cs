/*
 * A help entry row. Create loads the prefab, stores the caption and detail text, and adds
 * HelpMgr.ShowDetail to the button's onClick. tapButton copies the caption and detail into
 * HelpMgr's labels and sets the header back key.
 */
using UnityEngine;

public class HelpBarSmall : MonoBehaviour 
{
	private HelpMgr m_HelpMgr;
	
	public UIButton m_Button;
	public UILabel m_CaptionLabel;
	
	public string m_DetalText;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static HelpBarSmall Create(Transform Parent, string Caption, string DetailText, HelpMgr HelpMgr)
	{
		GameObject obj	= GameObject.Instantiate(Resources.Load("Prefab/Help/HelpBarSmall")) as GameObject;

		obj.transform.parent = Parent;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		
		HelpBarSmall script = obj.GetComponent<HelpBarSmall>();

		script.m_HelpMgr = HelpMgr;
		script.m_CaptionLabel.text = Caption;
		script.m_DetalText = DetailText;

		EventDelegate.Add (script.m_Button.onClick, new EventDelegate.Callback(script.m_HelpMgr.ShowDetail));
		
		return script;
	}
	
	public void tapButton()
	{
		// Nothing happens without a live HelpMgr. The back key is set only if HelpMgr has a
		// header.
		if(m_HelpMgr)
		{
			if(m_HelpMgr.header)
			{
				m_HelpMgr.header.setBackKey(new EventDelegate.Callback(m_HelpMgr.tapBackKey), m_CaptionLabel.text);
			}
			
			m_HelpMgr.m_DetailLabel.text = m_DetalText;
			m_HelpMgr.m_DetailCaptionLabel.text = m_CaptionLabel.text;
		}
	}
}
