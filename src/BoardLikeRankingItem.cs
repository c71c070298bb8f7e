/*
 * One row of a like ranking. Create instantiates the prefab, parents it at unit scale, and stores
 * rank, user id, names, like count and character id. OnValidate then writes these into the labels
 * and the character sprite. A long tap opens the row user's profile. The board button opens that
 * user's memory board and records the ranking list on the board's scene history.
 */
using UnityEngine;

public class BoardLikeRankingItem : MonoBehaviour
{

    private const string RANK_SUFFIX = "位"; // ランク表記用サフィックス
    public UILabel rankLabel;
    public UILabel nameLabel;
    public UILabel playerRankLabel;
    public UILabel likeCountLabel;
    public ABSprite charaSprite;
    public ABSprite bgSprite;
    [Space]
    public int rank;
    public string playerName;
    public string playerBoardName;
    public int likeCount;
    public int masterCharaId;
    public bool isSelfInfo;
    public long userId;

    //--------------------------------
    // 生成
    //--------------------------------
    public static BoardLikeRankingItem Create(Transform Parent, int rank, string userId, string userName, string boardName, int likeCount, int masterCharaId)
    {
        // 生成&親設定
        BoardLikeRankingItem instance =
            Instantiate(Resources.Load<BoardLikeRankingItem>("Prefab/Board/Dynamic/BoardLikeRankingItem"));
        instance.transform.parent = Parent;
        instance.transform.localScale = Vector3.one;

        // TDの初期化
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;

        // データの設定
        instance.rank = rank;
        // A non-numeric user id throws here.
        instance.userId = long.Parse(userId);
        instance.playerName = userName;
        instance.playerBoardName = boardName;
        instance.likeCount = likeCount;
        instance.masterCharaId = masterCharaId;
       
        instance.OnValidate();

        return instance;
    }
    //--------------------------------
    // 変更
    //--------------------------------
    public void OnValidate()
    {
        // 表示の更新
        rankLabel.text = rank + RANK_SUFFIX;
        if (rank <= 0)
        {
            rankLabel.text = "-位";
        }
        nameLabel.text = playerName;
        // The label named for player rank is filled with the board name.
        playerRankLabel.text = playerBoardName.ToString();
        likeCountLabel.text = likeCount.ToString();
       
        // The character id is zero-padded to three digits to form the sprite name, e.g. 42 becomes
        // "042".
        charaSprite.spriteName = masterCharaId.ToString("d3");
        charaSprite.MakePixelPerfect();
    }
    
    //--------------------------------
    // アイテム長押し 
    //--------------------------------
    public void longTapItem()
    {
        if (this.userId == AppMgr.userData.userID)
        {
            ProfileMgr.setMyData();
        }
        else
        {
            // Another user's id is cast to int before being passed to ProfileMgr.
            ProfileMgr.setUserData((int)this.userId);
        }

        SceneMgr mgr = AppMgr.getSceneBaseManager();
        mgr.objSound.PlaySE(SurfDef.SE.BUTTON_OK, true);
        mgr.changeScene(SurfDef.Scene.SCENE_PROFILE);
    }

    public void tapBoardButton()
    {
        // Pushes the current board owner tagged RANKING before atherUserId is replaced; -1 is
        // stored when the row is the signed-in user.
        MemoryBoardMgr.sceneHistory.Push(new MemoryBoardMgr.HistoryData(MemoryBoardMgr.atherUserId, MemoryBoardMgr.SCENE_TYPE.RANKING));
        if (this.userId != AppMgr.userData.userID)
        {
            MemoryBoardMgr.atherUserId = this.userId;
        }
        else
        {
            MemoryBoardMgr.atherUserId = -1;
        }

        AppMgr.getSceneBaseManager().changeScene(SurfDef.Scene.SCENE_MEMORY_BOARD);
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
