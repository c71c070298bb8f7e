/*
 * Switches a panel between a base-stat group and an action-stat group of objects. It also
 * recomputes the action-stat labels by parsing the six base-stat labels into a Character.Status.
 * Start refreshes once and then inserts the toggle at the front of the button's onClick list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[RequireComponent(typeof(UIButton))]
public class StatusChangeButton : MonoBehaviour {

	[Header("Status")]
	public List<GameObject> statusObjs;
	
	public UILabel pow;
	public UILabel spd;
	public UILabel tec;
	public UILabel brn;
	public UILabel stm;
	public UILabel jmp;

	[Header("ActionStatus")]
	public List<GameObject> actionStatusObjs;
	public UILabel total;
	public UILabel serve;
	public UILabel receive;
	public UILabel toss;
	public UILabel spike;
	public UILabel block;

	/// <summary>
	/// Starts true, but Start calls TapChangeButton(false), which flips it, so at first the
	/// action-stat group is shown and the base-stat group is hidden.
	/// </summary>
	bool toggle = true;

	public string prefix = string.Empty;


	public void TapChangeButton(bool nonToggle = false)
	{
		// Passing nonToggle = true only refreshes the labels and keeps the current group.
		if (!nonToggle) {
			toggle = !toggle;
		}
		foreach (GameObject obj in statusObjs)
		{
			obj.SetActive(toggle);
		}
		foreach (GameObject obj in actionStatusObjs)
		{
			obj.SetActive(!toggle);
		}
		try
		{
			Character.Status status = new Character.Status ();
			// Parentheses are stripped so "(120)" parses as 120; any other non-digit text throws
			// FormatException, which is handled below.
			status.power = int.Parse (pow.text.Replace(")", string.Empty).Replace("(", string.Empty));
			status.speed = int.Parse (spd.text.Replace(")", string.Empty).Replace("(", string.Empty));
			status.technique = int.Parse (tec.text.Replace(")", string.Empty).Replace("(", string.Empty));
			status.brain = int.Parse (brn.text.Replace(")", string.Empty).Replace("(", string.Empty));
			status.staminaMax = int.Parse (stm.text.Replace(")", string.Empty).Replace("(", string.Empty));
			status.jump = int.Parse (jmp.text.Replace(")", string.Empty).Replace("(", string.Empty));

			// prefix, empty by default, is put in front of every computed value.
			total.text = prefix + status.calcTotalPower ().ToString ();
			serve.text = prefix + status.getServeStatus ().ToString();
			receive.text = prefix + status.getReceiveStatus ().ToString();
			toss.text = prefix + status.getTossStatus().ToString();
			spike.text = prefix + status.getSpikeStatus().ToString();
			block.text = prefix + status.getBlockStatus().ToString();
		}
		catch(FormatException exception)
		{
			// On a parse failure all six action labels are cleared; group visibility has already
			// been switched above.
			block.text = 			
				serve.text = 			
				receive.text = 			
				toss.text = 			
				spike.text = 			
				total.text = string.Empty;
			Debug.Log(exception.Message);
		}
	}

	public void SetColor(Color color)
	{
		total.color = serve.color = receive.color = toss.color = spike.color = block.color = color;
	}

	void Start()
	{
		TapChangeButton(false);

		// Inserting at index 0 makes the toggle run before the other onClick delegates.
		gameObject.GetComponent<UIButton> ().onClick.Insert (0, new EventDelegate (() => TapChangeButton (false)));
	}

	void Update()
	{
	}

}
