/*
 * Drives a download gauge prefab. A static factory instantiates it under a parent, and Awake
 * caches its child widgets by name and zeroes the bar. Callers then push progress through
 * setGaugeValue and fade the whole bar with setAlpha. While the object is active, Update replays
 * the typewriter text every two seconds.
 */
#region define
using UnityEngine;
#endregion

public class DownloadBar : MonoBehaviour
{
    #region var
    private UIProgressBar downloadProgressBar;
	private UISprite gaugeForeSprite;
	private UISprite gaugeBackSprite;
	private UILabel gaugeLabel;
	private UILabel typeWriterLabel;
	private UILabel percentLabel;
	private TypewriterEffect typeWriterEffect;
	private float typeWritterTimer;
    private UIWidget[] UIwidgetList;
    #endregion

    #region static function
    //create
    public static GameObject cretareInstance(Transform _trans, Vector3 Pos)
    {
        // Setting the parent keeps the world transform, so local position and scale are set
        // afterwards to place the bar relative to _trans at unit scale.
        GameObject Win = Instantiate(Resources.Load("Prefab/Tips/DownloadBar")) as GameObject;
        Win.transform.parent = _trans;
        Win.transform.localPosition = Pos;
        Win.transform.localScale = Vector3.one;
        return Win;
    }
    #endregion

    #region MonoBehaviour Callbacks
    // Use this for initialization
    void Awake()
	{
		gaugeForeSprite = gameObject.transform.FindChild("Fore").GetComponent<UISprite>();
		gaugeBackSprite = gameObject.transform.FindChild("Back").GetComponent<UISprite>();
		gaugeLabel = gameObject.transform.FindChild("Label").GetComponent<UILabel>();
		typeWriterLabel = gameObject.transform.FindChild("TypeWriterLabel").GetComponent<UILabel>();
		percentLabel = gameObject.transform.FindChild("PercentLabel").GetComponent<UILabel>();
		typeWriterEffect = gameObject.transform.FindChild("TypeWriterLabel").GetComponent<TypewriterEffect>();
		downloadProgressBar = gameObject.transform.GetComponent<UIProgressBar>();

        // Cached once here, so setAlpha only reaches widgets that exist and are active at Awake,
        // including any on this object itself.
        UIwidgetList = transform.GetComponentsInChildren<UIWidget>();

        // Must come after the lookups above, because setGaugeValue writes to both the progress bar
        // and the percent label.
        setGaugeValue(0);
	}

	// Update is called once per frame
	void Update()
	{
        typeWritterTimer += Time.deltaTime;
        // Once more than two seconds have accumulated, the timer resets and the effect restarts,
        // so the label keeps retyping.
        if (typeWritterTimer > 2)
        {
            typeWritterTimer = 0;
            typeWriterEffect.ResetToBeginning();
        }
	}

	public void setGaugeValue(float _value)
	{
		// Clamps to the 0..1 range the bar uses; the "0%" format multiplies by 100 and rounds, so
		// 0.456 shows as 46%.
		_value = Mathf.Max(0, _value);
		_value = Mathf.Min(1, _value);
		downloadProgressBar.value = _value;
		percentLabel.text = _value.ToString("0%");
    }

	public void setGaugeTitleLabel(string _title)
	{
		gaugeLabel.text = _title;
		
		// Puts the typewriter label at the title's x plus the title's width, keeping its own y and
		// z; a title at x -100 with width 160 places it at x 60.
		float _x = gaugeLabel.transform.localPosition.x + gaugeLabel.GetComponent<UIWidget>().localSize.x;
		typeWriterLabel.transform.localPosition = new Vector3(_x, typeWriterLabel.transform.localPosition.y, typeWriterLabel.transform.localPosition.z);
	}

    public void setAlpha(float _alpha)
    {
        foreach(var v in UIwidgetList)
        {
            v.alpha = _alpha;
        }
    }

    public float getGaugeValue()
    {
        return downloadProgressBar.value;
    }

    #endregion
}
