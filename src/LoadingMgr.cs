/*
 * Runs a loading screen: Awake picks the ball sprite from a ball ID and finds the tip widgets,
 * MakeTipsData fills a list of tips capped in count and length, and Update drives two coroutines
 * each frame. One coroutine shows a random tip, with its sprite, at most once per second, and the
 * other restarts the typewriter text after a delay. The isWaiting and isTypeReset flags are set
 * before each coroutine's first wait, so runs started meanwhile return at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingMgr : MonoBehaviour
{
	private const float TIPS_CHANGE_TIME = 1f;
	
	/// <summary>
	/// Divided by the typewriter's characters per second to get the reset delay; for example, 20 /
	/// 10 chars per second gives a 2 second wait.
	/// </summary>
	private const float TYPE_WITTER_EFFECT_RESET_TIME_DIVIDEND = 20f;
	
	private const int LIMIT_TIPS_STRING_LENGTH = 120;
	
	private const int LIMIT_TIPS_NUM = 10;
	
	private bool isChangeTips;
	
	private bool isWaiting;
	
	/// <summary>
	/// Last tip shown, starting at 0, so the next pick can avoid repeating it.
	/// </summary>
	private int prevTipsIndex;
	
	private UISprite ballSprite;
	
	private UILabel tipsLabel;
	
	private UISprite tipsFrame;
	
	private UISprite tipsSprite;
	
	private List<string> tipsData = new List<string>();
	
	private List<string> tipsSpriteName = new List<string>();
	
	private List<string> tipsSpriteBundleName = new List<string>();
	
	private List<string> tipsSpriteAtlasName = new List<string>();
	
	private TypewriterEffect typeWriterEffect;
	
	private bool isTypeReset;
	
	private WebClient webClient;


	private void Awake()
	{
		// Each path must exist under this object, or the cast gives null and GetComponent throws.
		ballSprite = (gameObject.transform.FindChild("LoadingCounter") as Transform).GetComponent<UISprite>();
		tipsLabel = (gameObject.transform.FindChild("Tips/TipsTxt") as Transform).GetComponent<UILabel>();
		tipsFrame = (gameObject.transform.FindChild("Tips/TipsFrame") as Transform).GetComponent<UISprite>();
		tipsSprite = (gameObject.transform.FindChild("Tips/TipsSprite") as Transform).GetComponent<UISprite>();
		typeWriterEffect = GameObject.Find("LoadingTxt").GetComponent<TypewriterEffect>();
		webClient = WebClient.GetComponent();
		// For example, ballID 3 gives "ball_icon_03".
		ballSprite.spriteName = "ball_icon_" + AppMgr.ballID.ToString("00");
	}

	public void Initialize(int tipsID, bool isChangeTips = false)
	{
		this.isChangeTips = isChangeTips;
		tipsLabel.enabled = false;
		tipsFrame.enabled = false;
		tipsSprite.enabled = false;
		this.isChangeTips = false;
	}

	private void Update()
	{
		// Needs at least one tip, since picking from an empty list would index past its end.
		if (isChangeTips && tipsData.Count > 0)
		{
			StartCoroutine("ChangeTipsText");
		}
		// Started every frame; while one run is waiting, the isTypeReset guard ends each new one
		// at once.
		StartCoroutine(ResetTypeEffect());
	}

	public void MakeTipsData(List<string> data)
	{
		// With 15 entries, only the first 10 are kept; tips are appended, so repeated calls add to
		// earlier ones.
		int num = data.Count;
		if (num > LIMIT_TIPS_NUM)
		{
			num = LIMIT_TIPS_NUM;
		}
		for (int i = 0; i < num; i++)
		{
			string text = data[i];
			if (!IsStringCodeUTF_8(text))
			{
				text = ChangeStringToUTF_8(text);
			}
			text = RemoveStringLengthLimit(text);
			tipsData.Add(text);
		}
	}

	private System.Collections.IEnumerator ChangeTipsText()
	{
		if (isWaiting)
		{
			yield break;
		}
		// Rerolls up to 10 times to avoid the previous tip; with a single tip the loop gives up
		// and shows it again.
		int tipsIndex = Random.Range(0, tipsData.Count);
		int count = 0;
		while (tipsIndex == prevTipsIndex && count < LIMIT_TIPS_NUM)
		{
			tipsIndex = Random.Range(0, tipsData.Count);
			count++;
		}
		prevTipsIndex = tipsIndex;
		tipsLabel.text = tipsData[tipsIndex];
		ASSET assetData = default(ASSET);
		// The three sprite lists are read at the tip's index, so each must hold at least as many
		// entries as tipsData.
		assetData.bundleName = tipsSpriteBundleName[tipsIndex];
		assetData.name = tipsSpriteAtlasName[tipsIndex];
		StartCoroutine(Utility.AtlasSpriteSet(tipsSprite, assetData, tipsSpriteName[tipsIndex]));
		tipsSprite.MakePixelPerfect();
		isWaiting = true;
		// Holds isWaiting for one second, which sets the minimum time between tip changes.
		yield return new WaitForSeconds(TIPS_CHANGE_TIME);
		isWaiting = false;
		yield break;
	}

	private System.Collections.IEnumerator ResetTypeEffect()
	{
		if (isTypeReset)
		{
			yield break;
		}
		if (typeWriterEffect == null)
		{
			yield break;
		}
		isTypeReset = true;
		yield return new WaitForSeconds(TYPE_WITTER_EFFECT_RESET_TIME_DIVIDEND / typeWriterEffect.charsPerSecond);
		typeWriterEffect.ResetToBeginning();
		isTypeReset = false;
		yield break;
	}

	public bool IsStringCodeUTF_8(string str)
	{
		return false;
	}

	public string ChangeStringToUTF_8(string str)
	{
		return str;
	}

	public string RemoveStringLengthLimit(string str)
	{
		if (str.Length > LIMIT_TIPS_STRING_LENGTH)
		{
			// A 150 character tip is cut to its first 120 characters.
			str = str.Remove(LIMIT_TIPS_STRING_LENGTH);
		}
		return str;
	}

	public void changeLoadingBallIDRandom()
	{
		// Random.Range with ints excludes the upper bound, so this picks 1.
		NullLoading.ballID = Random.Range(1, 2);
		ballSprite.spriteName = "ball_icon_" + NullLoading.ballID.ToString("00");
	}
}
