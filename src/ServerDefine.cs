/*
 * Holds server-supplied definitions as one flat dictionary whose keys are slash-joined paths.
 * Instance creates a persistent GameObject on first use. set() first restores the built-in
 * defaults and then flattens the server's nested dictionaries over them, so any server value
 * replaces the default with the same key. The typed getters look up a key, convert the value and
 * return an empty or zero value when the key is absent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ServerDefine : MonoBehaviour {

	static ServerDefine m_Instance;

	//サーバ定義格納用のDictionaryのインスタンス
	Dictionary<string, object> m_DefineData = new Dictionary<string, object> ();

	/// <summary>
	/// サーバ定義管理クラスのインスタンスを返す
	/// インスタンスが無い場合は作成する
	/// </summary>
	public static ServerDefine Instance {
		get {
			// Unity's overloaded == also treats a destroyed component as null, so a new
			// "_ServerConf" object is created in that case too; DontDestroyOnLoad keeps it alive
			// across scene loads.
			if (m_Instance == null) {
				var obj = new GameObject ("_ServerConf");
				DontDestroyOnLoad (obj);
				m_Instance = obj.AddComponent<ServerDefine> ();
			}
			return m_Instance;
		}
	}

	//サーバが返さない可能性のあるデータを初期化する
	void setDefaults() {

		//指定がない、あるいはエラーで取れない場合に使用する

		m_DefineData = new  Dictionary<string, object> ();

		m_DefineData.Add ("raid_def/member_marquee_empty_text", "参戦しているユーザーがいません");

		m_DefineData.Add ("raid_def/special_boost_text", "特殊ブースト発動中!! ");
		m_DefineData.Add ("raid_def/special_boost_format", "「{0}」の排球力[C41F00]{1}倍!![3B3B3BFF]");
		m_DefineData.Add ("raid_def/raid_get_pt_notes", "※激闘Ptはテンションを多く下げた部員ほど獲得できます");
		m_DefineData.Add ("raid_def/raid_get_pt", "獲得激闘Pt");
		m_DefineData.Add ("raid_def/raid_get_cumulative_pt", "累計獲得激闘Pt");
		m_DefineData.Add ("raid_def/raid_get_next_pt", "次回報酬までPt");
		m_DefineData.Add ("raid_def/boss_lv_clear", "Lv{0}まで攻略済み!!");
		m_DefineData.Add ("raid_def/raid_current_point_format", "[FFFFFF]現在のあなたの獲得激闘Pt [FEF905]{0}");
		m_DefineData.Add ("raid_def/raid_no_set_character", "※チームに同一キャラクターはセットできません");
		m_DefineData.Add ("raid_def/special_up_result_memory_fomart", "メモリー ×{0}");
		m_DefineData.Add ("raid_def/special_up_result_chara_fomart", "キャラクター ×{0}");
		m_DefineData.Add ("raid_def/boss_start_name", "{0}");
		m_DefineData.Add ("tutorial_def/tutorial_op_texture", "83,84");

	}

	/// <summary>
	/// サーバ定義データをセットする
	/// fail over 用なので、Dictionaryもいったんクリアさせている
	/// </summary>
	public void set(IDictionary _data) {
		// setDefaults replaces the whole dictionary, so keys from an earlier set() call that the
		// server no longer sends fall back to the defaults instead of keeping their old values.
		setDefaults();

		molding(m_DefineData, _data);
	}

	/// <summary>
	/// Recursively flattens nested dictionaries: an entry "boss_start_name" inside a dictionary
	/// under "raid_def" is stored as "raid_def/boss_start_name". The indexer assignment overwrites
	/// an existing default, where Add would throw on the duplicate key.
	/// </summary>
	void molding(Dictionary<string, object> _out, IDictionary _input, string _keyPrefix = "") {
		foreach(DictionaryEntry de in _input) {
			IDictionary d = de.Value as IDictionary;
			if(d != null) {
				molding(_out, d, _keyPrefix + de.Key + "/");
			}
			else {
				// Only leaf keys are cast to string, so a non-string key at leaf level throws
				// InvalidCastException; keys on the prefix path are joined through string
				// concatenation instead.
				_out[_keyPrefix + (string)de.Key] = de.Value;
			}
		}
	}
	
	/// <summary>
	/// 指定のkeyに対応する文字列を返す
	/// </summary>
	public string getString(string _key) {
		// A missing key gives string.Empty, so callers cannot tell a missing key from an empty
		// value.
		return m_DefineData.ContainsKey(_key) ? System.Convert.ToString(m_DefineData[_key]) : string.Empty;
	}
	
	/// <summary>
	/// 指定のkeyに対応する整数値を返す
	/// </summary>
	public int getInt(string _key) {
		// The stored value must convert to an integer; a string that is not a plain integer makes
		// Convert.ToInt32 throw FormatException.
		return m_DefineData.ContainsKey(_key) ? System.Convert.ToInt32(m_DefineData[_key]) : 0;
	}
	
	/// <summary>
	/// 指定のkeyに対応する浮動小数点数値を返す
	/// </summary>
	public float getFloat(string _key) {
		return m_DefineData.ContainsKey(_key) ? System.Convert.ToSingle(m_DefineData[_key]) : 0f;
	}
		
	/// <summary>
	/// 指定のkeyのDateTime値を返す
	/// </summary>
	public DateTime getDateTime(string _key) {
		// A missing key yields the default DateTime, which equals DateTime.MinValue.
		return m_DefineData.ContainsKey(_key) ? System.Convert.ToDateTime(m_DefineData[_key]) : new DateTime();
	}

	public T get<T>(string _key) where T : class {
		// Returns null both for a missing key and for a value of another type; nested dictionaries
		// never come back this way, because molding flattens them into leaf keys.
		return m_DefineData.ContainsKey(_key) ? m_DefineData[_key] as T : null;
	}
	

}
