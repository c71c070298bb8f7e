/*
 * Subclass of EventWindow whose members add no behavior beyond the base class.
 */
using UnityEngine;

public class BattleConfWindow : EventWindow
{

	public BattleConfWindow()
	{}
	
	protected override void Awake ()
	{
		base.Awake();
	}

	public void setInfo()
	{}
}
