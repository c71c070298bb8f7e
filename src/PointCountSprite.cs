/*
 * Shows the PointCounter count as a row of digit sprites cloned from a template. Update lets the
 * base class advance the count and redraws only when the count differs from viewNumber. setNumber
 * reuses, adds or hides clones to match the digit count, and plays a sound on each redraw.
 */
using System.Collections.Generic;

public class PointCountSprite : PointCounter{

	public ABSprite dummy;
	public bool pivotCenter = true;

	public int  viewNumber;
	public string defaultName = "number_";
	public float sizeRate = 0.8f;
	public int spriteDepth = 10;

	private List<ABSprite> numberSpriteList = new List<ABSprite>();

	public PlaySE playSE;

	static int maxDigit = 7;
	static int maxNum = 9999999;

	public static PointCountSprite createPointCountSprite(UnityEngine.Transform parentTrans, UnityEngine.Vector3 position = default(UnityEngine.Vector3)){
		PointCountSprite pointSprite = UnityEngine.Object.Instantiate( UnityEngine.Resources.Load<PointCountSprite>("Prefab/Battle/Dynamic/PointCountSprite") ) as PointCountSprite;
		pointSprite.transform.parent = parentTrans;
		pointSprite.transform.localPosition = position;
		pointSprite.transform.localScale = UnityEngine.Vector3.one;
		return pointSprite;
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update();

		// ポイントが変更されてなければ何もしない
		if( viewNumber == getCount() ) return;

		setNumber(getCount());
	}

	public void setNum(int num)
	{
		// Setting every counter field to num makes the base Update return at once, so the number
		// shows without counting up.
		upValue = 0;
		countFirst = num;
		count = num;
		countMax = num;
		setNumber(num);
	}

	public void setNumber(int number, bool isForcing = false)
	{
		if( number == viewNumber && !isForcing) return;
	
		// Set on the template before cloning so that new digit sprites start at this depth.
		dummy.depth = spriteDepth;

		string numString = number.ToString();
		// Numbers longer than maxDigit characters are shown as maxNum followed by a plus, e.g.
		// 12345678 becomes 9999999+.
		if( numString.Length > maxDigit )
		{
			numString = maxNum.ToString() + "+";
		}

		viewNumber = number;

		int length = numString.Length;

		//nullチェック
		List<int> removelist = new List<int>();
		// Entries whose sprites were destroyed elsewhere compare equal to null; they are removed
		// from the back so earlier indices stay valid.
		for( int i = 0; i < numberSpriteList.Count; ++i ) {
			if( numberSpriteList[i] == null) {
				removelist.Add(i);
			}
		}
		for( int i = removelist.Count-1; i >= 0; --i ) {
			numberSpriteList.RemoveAt( removelist[i] );
		}

		if( numberSpriteList.Count < length ) {
			for( int i = numberSpriteList.Count; i < length; i ++ ) {
				ABSprite instSprite = UnityEngine.Object.Instantiate( dummy ) as ABSprite;
				instSprite.gameObject.SetActive( true );
				instSprite.transform.parent = this.gameObject.transform;
				instSprite.transform.localScale = UnityEngine.Vector3.one;
				numberSpriteList.Add(
					instSprite
				);
			}
		}

		UnityEngine.Vector3 pos = new UnityEngine.Vector3();
		if( pivotCenter ) {
			// Centers the row on this object; e.g. width 40, sizeRate 0.8 and three digits give x
			// positions of -32, 0 and 32.
			pos.x = -(dummy.width * sizeRate * (length-1))/2;
		}

		for( int i = 0; i < numberSpriteList.Count; ++ i ) {
			if( numberSpriteList[i] == null) continue;

			numberSpriteList[i].width = dummy.width;
			numberSpriteList[i].height = dummy.height;

			if( i + 1 > length ) {
				numberSpriteList[i].gameObject.SetActive(false);
				continue;
			}
			numberSpriteList[i].gameObject.SetActive(true);

			numberSpriteList[i].transform.localPosition = pos;
			// Sprite names are defaultName plus the character, e.g. number_4 or number_+.
			numberSpriteList[i].spriteName = defaultName + numString[i];
			pos.x += dummy.width * sizeRate;
		}

		playSE.playSE(0f, true);
	}

	public void changeDefaultName( string name, bool isUpdate = false ) {
		defaultName = name;
		if( isUpdate ) {
			// Forced so the same number redraws with the new sprite names.
			setNumber(viewNumber, true);
		}
	}
}
