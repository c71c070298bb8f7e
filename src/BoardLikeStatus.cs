/*
 * Shows the user's board like status. OnValidate formats the rank, the total like count capped
 * through LabelNumberLimit at MAX_LIKE_COUNT, and the likes left today out of dailyMaxLikeCount.
 * When none are left, it greys the like button and its widgets.
 */
using UnityEngine;

public class BoardLikeStatus : MonoBehaviour
{
    private const string RANK_SUFFIX = "位"; // ランク表記用サフィックス
    private const string NULL_STR = "-";
    private const string AMOUNT_FORMAT_MAX_SUFFIX = "/{0}";
    private const int MAX_LIKE_COUNT = 99999;
    /// <summary>
    /// Static, so one value serves every instance; it starts at 3.
    /// </summary>
    public static int dailyMaxLikeCount = 3;

    public UIButton editButton;
    public UIButton rankingButton;
    public UIButton historyButton;
    public UIButton likeButton;
    [Space]
    public UILabel rankLabel;
    public UILabel rankLabelShadow;
    public UILabel likeLabel;
    public UILabel likeAmount;
    public UILabel likeAmoutSuffix;
    public UIWidget[] likeButtonColor;
    [Space]
    public int rank;
    public int likeCount;
    public int dailyUseLike;

    //--------------------------------
    // 変更
    //--------------------------------
    public void OnValidate()
    {
        // 表示の更新
        string rankText = NULL_STR + RANK_SUFFIX;
        if (rank > 0)
        {
            rankText = rank + RANK_SUFFIX;
        }
        rankLabel.text = rankLabelShadow.text = rankText;
        likeLabel.text = LabelNumberLimit.ToString(likeCount, MAX_LIKE_COUNT);

        // Likes left today: with a maximum of 3 and 1 used, 2 are shown with the suffix "/3". With
        // 3 or more used, "0" is shown and the button turns gray.
        int useCount = dailyMaxLikeCount - this.dailyUseLike;
        if (useCount <= 0)
        {
            likeAmount.text = "0";
            likeAmoutSuffix.text = string.Format(AMOUNT_FORMAT_MAX_SUFFIX, dailyMaxLikeCount);
            // Every UIButton state colour is set, so the button stays gray on hover and press as
            // well.
            this.likeButton.defaultColor = Color.gray;
            this.likeButton.disabledColor = Color.gray;
            this.likeButton.pressed = Color.gray;
            this.likeButton.hover = Color.gray;
            
            foreach(UIWidget widget in this.likeButtonColor)
            {
                widget.color = Color.gray;
            }
        }
        else
        {
            // A negative dailyUseLike makes the remainder exceed the maximum; it is clamped, so a
            // maximum of 3 with -1 used shows 3.
            if (useCount > dailyMaxLikeCount)
            {
                useCount = dailyMaxLikeCount; // カウントが０以下になることが稀にある、ランキング取得レスポンスにて正しい情報が得られる
            }
            likeAmount.text = useCount.ToString();
            likeAmoutSuffix.text = string.Format(AMOUNT_FORMAT_MAX_SUFFIX,dailyMaxLikeCount);
            this.likeButton.defaultColor = Color.white;
            this.likeButton.disabledColor = Color.white;
            this.likeButton.pressed = Color.white;
            this.likeButton.hover = Color.white;
            foreach(UIWidget widget in this.likeButtonColor)
            {
                widget.color = Color.white;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
	
    }
	
    // Update is called once per frame
    void Update()
    {
	
    }
}
