/*
 * A popup where the user types text, such as a name, with OK and cancel buttons. createInstance
 * loads the prefab, attaches it to a parent and adds the given button handlers. Awake finds the
 * child widgets by path and hooks eventUserInput to the input's change event. A caller then picks
 * a type with setInfoLabel or setInfoInputType, so the line and character limits from ProfileDef
 * apply, and eventUserInput trims the value on each change. popUpClose plays the window's scale
 * tween backwards and destroys the object when it ends.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
/// ユーザー名を登録するポップアップ
/// </summary>
public class ProfileUserInput : MonoBehaviour {
	/// <summary>ポップアップウィンドウ</summary>
	private GameObject popUpWindow;
	/// <summary>ユーザー入力エリア</summary>
	private UIInput userInput;
	/// <summary>ユーザー入力ラベル</summary>
	private UILabel inputLabel;
	/// <summary>ユーザー入力エリアのタイトル</summary>
	private UILabel titleLabel;
	/// <summary>ユーザー入力の注意ラベル</summary>
	private UILabel cautionLabel;
	/// <summary>ユーザー入力エリア背景</summary>
	private UISprite bgSprite;
	/// <summary>ユーザー入力の当たり判定</summary>
	private BoxCollider inputCollision;
	/// <summary>OKボタン</summary>
	public UIButton btnOK;
	/// <summary>キャンセルボタン</summary>
	public UIButton btnCancel;
	/// <summary>スケール</summary>
	private TweenScale tweenScale;
	/// <summary>改行</summary>
	public bool allowsLineBreaks { get; set; }
	/// <summary>選択状態の名前</summary>
	private string selectName;
	/// <summary>ユーザー入力のタイプ</summary>
	private ProfileDef.InputPopUpType inputType;

	/// <summary>
	/// このクラスのインスタンスを生成し、オブジェクトを返す
	/// </summary>
	/// <param name="_parentTransform">親となるオブジェクトの Transform</param>
	/// <param name="_okBtnFunc">OKボタンを押した時のイベント</param>
	/// <param name="_cancelBtnFunc">キャンセルボタンを押した時のイベント</param>
	/// <returns>このスクリプトがアタッチされたUnityオブジェクト</returns>
	public static ProfileUserInput createInstance(Transform _parentTransform, EventDelegate _okBtnFunc = null, EventDelegate _cancelBtnFunc = null) {
		// リソースからプレハブを読み込み
		ProfileUserInput obj = GameObject.Instantiate(Resources.Load<ProfileUserInput>("Prefab/Profile/PopUpUserInput")) as ProfileUserInput;
		// ペアレントを登録
		obj.transform.parent = _parentTransform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;

		// ボタンイベント登録
		if (_okBtnFunc != null) {
			obj.btnOK.onClick.Add(_okBtnFunc);
		}

		if (_cancelBtnFunc != null) {
			obj.btnCancel.onClick.Add(_cancelBtnFunc);
		}

		// 改行ON
		obj.allowsLineBreaks = true;

		return obj;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake() {
		// オブジェクトを取得
		popUpWindow = gameObject.transform.FindChild("Window").gameObject;

		userInput = gameObject.transform.FindChild("Window/Input").GetComponent<UIInput>();
		
		inputLabel = gameObject.transform.FindChild("Window/Input/Label").GetComponent<UILabel>();
		
		bgSprite = gameObject.transform.FindChild("Window/Input/Background").GetComponent<UISprite>();
		
		inputCollision = gameObject.transform.FindChild("Window/Input").GetComponent<BoxCollider>();
		
		titleLabel = gameObject.transform.FindChild("Window/TitleLabel").GetComponent<UILabel>();

		cautionLabel = gameObject.transform.FindChild("Window/CautionLabel").GetComponent<UILabel>();
		
		// Both buttons are looked up here, replacing whatever the inspector assigned to the public
		// fields.
		btnOK = gameObject.transform.FindChild("Window/OKButton").GetComponent<UIButton>();

		btnCancel = gameObject.transform.FindChild("Window/CancelButton").GetComponent<UIButton>();

		tweenScale = gameObject.transform.FindChild("Window").GetComponent<TweenScale>();
		

		// 入力イベントを登録
		EventDelegate func = new EventDelegate( this, "eventUserInput");
		userInput.onChange.Add(func);
	}

	/// <summary>
	/// 表示用ラベルの文字に改行数が仕様内を超えたら計算
	/// </summary>
	public void caluculationMessageLabel() {
		// Each "\r" and "\n" splits on its own, so "\r\n" yields an empty piece and counts as two
		// lines. Only the first maxLine pieces are kept, joined by "\n". With maxLine 2, "a\nb\nc"
		// becomes "a\nb". The limit comes from inputType, which stays at its default unless a
		// setter assigned it.
		if (inputLabel.text != string.Empty) {
			string inputString = string.Empty;

			int lineCount = 0;
			string[] dataText= inputLabel.text.Split(new string[] {"\r", "\n"},System.StringSplitOptions.None);
			foreach (string text in dataText) {
				// 制限に達したら処理しない
				if (lineCount < ProfileDef.POPUP_INPUT_LABEL[(int)inputType].maxLine) {
					if (lineCount > 0) {
						inputString += "\n";
					}
					inputString += text;
				}
				lineCount++;
			}
			// 文字列を登録
			inputLabel.text = inputString;
		}
	}

	/// <summary>
	/// コンポーネント情報を設定
	/// </summary>
	/// <param name="_title">表示するタイトル</param>
	/// <param name="_content">表示するメッセージ</param>
	/// <param name="_initText">初期文字</param>
	/// <param name="_maxInputText">入力する上限文字数</param>
	public void setInfo(string _title, string _content, string _initText, int _maxInputText) {
		titleLabel.text = _title;
		cautionLabel.text = _content;
		// Unlike setInfoLabel, this leaves inputType and the label's maxLineCount unchanged.
		userInput.value = _initText;
		inputLabel.text = _initText;
		// selectName keeps the last accepted text, which eventUserInput restores when new input
		// holds surrogate pairs.
		selectName = _initText;
		userInput.characterLimit = _maxInputText;
	}

	/// <summary>
	/// コンポーネント情報を設定
	/// </summary>
	/// <param name="_type">登録するタイプ</param>
	/// <param name="_initText">初期文字</param>
	public void setInfoLabel(ProfileDef.InputPopUpType _type, string _initText) {
		inputType = _type;
		ProfileDef.InputPopUpLabel info = ProfileDef.POPUP_INPUT_LABEL[(int)_type];
		titleLabel.text = info.title;
		cautionLabel.text = string.Format(info.content, info.maxString);
		userInput.value = _initText;
		inputLabel.text = _initText;
		selectName = _initText;
		userInput.characterLimit = info.maxString;
		// maxLineCount only limits what the label shows; eventUserInput trims the input value by
		// the same maxLine separately.
		inputLabel.maxLineCount = info.maxLine;
	}
	/// <summary>
	/// 入力エリアの情報を設定
	/// </summary>
	/// <param name="_type">登録するタイプ</param>
	public void setInfoInputType(ProfileDef.InputPopUpType _type) {
		// Setting the type here also changes the line limit that eventUserInput and
		// caluculationMessageLabel use.
		inputType = _type;
		ProfileDef.InputPopUpView view = ProfileDef.POPUP_INPUT_VIEW[(int)_type];
		
		// ユーザー入力欄の情報を変更
		inputCollision.size = view.collSize;
		inputCollision.center = view.collPos;
		
		// The widget is sized first, then moved, for the background and again for the label.
		bgSprite.GetComponent<UIRect>().SetRect(0.0f, 0.0f, view.bgScale.x, view.bgScale.y);
		bgSprite.gameObject.transform.localPosition = view.bgPos;
		
		inputLabel.GetComponent<UIRect>().SetRect(0.0f, 0.0f, view.labelScale.x, view.labelScale.y);
		inputLabel.gameObject.transform.localPosition = view.labelPos;
	}

	/// <summary>
	/// 現在のテキストを取得する
	/// </summary>
	/// <returns>処理されたテキスト</returns>
	public string getInputText() {
		// The text comes from the label's processed text, not from userInput.value.
		return inputLabel.processedText;
	}

	/// <summary>
	/// 現在のテキストをセットする
	/// </summary>
	/// <param name="text">セットするテキスト</param>
	public void setInputText(string text) {
		userInput.value = text;
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void popUpClose() {
		// 閉じるアニメーションを終了したら、オブジェクトを削除する
		EventDelegate func = new EventDelegate( this, "popUpDelete");
		// A new destroy handler is added on each call and runs once the reverse scale finishes.
		tweenScale.onFinished.Add(func);
		
		// ウィンドウのスケールアニメーション
		tweenScale.PlayReverse();
	}

	/// <summary>
	/// このポップアップを破棄する
	/// </summary>
	private void popUpDelete() {
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// ユーザー入力文字を制限する
	/// </summary>
	private void eventUserInput() {
		// An empty value is left as it is. When selectName is set, text with fewer text elements
		// than chars reverts to the last accepted text. For example, "a😀" is 2 elements but 3
		// chars, so it is rejected.
		if (userInput.value != string.Empty) {
			// 文字数を数える時はUTF-32 -> UTF-16の変換があるようなのでこのようにする
			if (selectName != null) {
				StringInfo s = new StringInfo(userInput.value);
				
				if (s.LengthInTextElements < userInput.value.Length) {
					userInput.value = selectName;

					return;
				}
			}

			string ss = string.Empty;
			// Any lone surrogate char is dropped, which matters when selectName is null and the
			// check above was skipped.
			foreach(char c in userInput.value) {
				if (!char.IsSurrogate(c)) {
					ss += c;
				}
			}

			// 選択状態の文字列を取得（テキスト変換前に取得しないとCUT中に変換してしまう）
			selectName = ss;
			userInput.value = ss;

			// 改行数を調べる
			int lineCount = 0;

			string msg = string.Empty;
			// 改行がOKなら
			if (allowsLineBreaks) {
				// 待受け文章確認
				string[] dataText= userInput.value.Split(new string[] {"\r", "\n"},System.StringSplitOptions.None);
				int lineIndex = 0;
				foreach (string text in dataText) {
					// 制限に達したら処理しない
					if (lineIndex < ProfileDef.POPUP_INPUT_LABEL[(int)inputType].maxLine) {
						if (lineIndex > 0) {
							msg += "\n";
							// 改行数を数える
							lineCount++;
						}
						msg += text;
					}
					lineIndex++;
				}
			}
			// 改行がNGの時
			else {
				// 改行コードを消して完成
				msg = userInput.value.Replace("\r",string.Empty).Replace("\n",string.Empty);
			}

			// 制限を超えていた場合は文字を１つ消す
			if (userInput.value.Length - lineCount > userInput.characterLimit) {
				// １つ減らしてInputに影響させる
				msg = msg.Remove(msg.Length - 1, 1);
			}

			userInput.value = msg;
		}
	}
}
