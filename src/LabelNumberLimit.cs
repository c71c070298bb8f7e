/*
 * Caps a numeric UILabel each frame: the text is parsed with its colour tag removed, and a value
 * above nLimit is rewritten as the limit plus "+", keeping the opening tag.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelNumberLimit : MonoBehaviour
{
	public int nLimit;
	private UILabel label;

	void Awake()
	{
		label = GetComponent<UILabel>();
	}
	void Start () 
	{
	}

	void OnValidate()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		int n;
		if (int.TryParse (RemoveBBCode (label.text), out n)) 
		{
			if (nLimit < n)
			{
				// With nLimit 99, "[ff0000]150[-]" becomes "[ff0000]99+"; that text no longer
				// parses, so later frames leave it alone.
				label.text = GetBBCodeHaed (label.text) + nLimit + "+"; 
			}
		}
	}
	public static string RemoveBBCode(string self)
	{
		// Unwraps one [rrggbb]...[-] colour tag, so "[ff0000]150[-]" becomes "150".
		self = System.Text.RegularExpressions.Regex.Replace(self, @"\[[0-9a-f]{6}\](.*)\[\-\]", @"$1", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		return self;
	}
	public static string GetBBCodeHaed(string self)
	{
		string selfPre = self;
		self = System.Text.RegularExpressions.Regex.Replace(self, @"(\[[0-9a-f]{6}\]).*", @"$1", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		// An unchanged string means no colour tag matched, so no prefix is returned.
		if (selfPre == self)
		{
			return string.Empty;
		}
		return self;
	}
	
	/// <summary>
	/// The same cap for plain numbers: (150, 99) gives "99+", and (50, 99) gives "50".
	/// </summary>
	public static string ToString(int num, int limit)
	{
		if (limit < num)
		{
			return limit.ToString() + "+";
		}
		return num.ToString();
	}
}
