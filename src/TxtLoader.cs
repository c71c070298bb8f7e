/*
 * Downloads a text file from the streaming assets location as a coroutine, rebuilds it with "\r\n"
 * after every line, and offers static parsers that pull typed values out of that text after a key
 * line. Callers start Read, poll ReadFlgGet until it turns false, and then pass Get's text to
 * getAnalysisInt, getAnalysisFloat, getAnalysisString, getAnalysisStrings or getAnalysisBool. Each
 * parser finds the key, skips it plus two characters for the line break, steps forward id times,
 * strips the given word along with "=", spaces and tabs, and converts what remains of the line.
 * LengthByte and ToRoundUp are standalone helpers.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// ターゲットテキスト読み込みスクリプト
/// </summary>

public class TxtLoader : MonoBehaviour
{
	/// <summary>
	/// Holds the whole downloaded text; it is cleared at the start of each Read and stays empty
	/// when the download fails.
	/// </summary>
	private string description = ""; // テキスト格納
	/// <summary>
	/// Set to true at the start of Read and back to false only at its last step, so a poller sees
	/// false again only once description is final.
	/// </summary>
	private bool read_flg = false;	// ファイル読み込み終了フラグ

	/// <summary>
	/// テキスト読み込み実行
	/// </summary>
	/// <param name="file_name">ファイル名</param>
	public IEnumerator Read( string file_name )
	{
		AppMgr.DebugLog( SurfDef.DebugLogType.INFO, "streaming asset DL start name=" + file_name );
		description = string.Empty;
		System.IO.TextReader txtReader = null;
		string txtBuffer = string.Empty;
		string	url = string.Empty;
		read_flg = true;

		url = AppMgr.GetStreamingAssetsURLAddr() + file_name;

		// Appending the current tick count makes every request URL different, so repeated reads of
		// the same file never ask for an identical URL.
		url = url + "?" + DateTime.Now.Ticks;

		WWW request = new WWW( url );
		yield return request;

		if( request.error == null ) 
		{
			AppMgr.DebugLog( SurfDef.DebugLogType.INFO, "streaming asset DL OK name=" + url );
			txtReader = new System.IO.StringReader( request.text );
		}
		else
		{
			// On error no reader is created, so the loop below does nothing and description stays
			// empty; the error goes to AppMgr.SetError, which runs as its own coroutine.
			StartCoroutine(AppMgr.SetError(
				request.error, SurfDef.ErrorType.NULL, null, false, string.Empty
			));
		}
		// Every line is re-terminated with "\r\n", whatever endings the source used; the parsers'
		// "+2" and "cut_pos - 1" offsets count on this two-character break.
		while( txtReader != null && (txtBuffer = txtReader.ReadLine()) != null )
		{
			description += txtBuffer + "\r\n";
		}
		if( txtReader != null ) txtReader.Close();

		yield return 0;//読み込みに時間がかかるとエラー出るので入れてあります

		read_flg = false;
	}

	/// <summary>
	/// ファイル読み込み終了フラグのGetter
	/// </summary>
	/// <returns>読み込みフラグ</returns>
	public bool ReadFlgGet()
	{
		return read_flg;
	}


	/// <summary>
	/// テキストGetter
	/// </summary>
	/// <returns>テキスト</returns>
	public string Get()
	{
		return description;
	}

	/// <summary>
	/// スクリプトテキストの整形
	/// </summary>
	/// <param name="msg">テキスト</param>
	/// <returns>処理済テキスト</returns>
	public static string ScriptMsgReplace( string msg )
	{
		// Removes every "=", space and tab, so "HP = 10" becomes "HP10"; any text value passed
		// through this loses its inner spaces as well.
		msg = msg.Replace("=",""  );
		msg = msg.Replace(" ",""  );
		msg = msg.Replace("\t","" );
		return msg;
	}

	/// <summary>
	/// float型文字変換
	/// </summary>
	/// <param name="msg">テキスト</param>
	/// <param name="command_1">キー文字列</param>
	/// <param name="command_2">削除文字列</param>
	/// <param name="id">要素番号</param>
	/// <returns>float型変換済テキスト</returns>
	public static float getAnalysisFloat(
		string msg, string command_1, string command_2, int id
		)
	{
		string command = command_1;
		int	cut_pos	= 0;
		int	find_pos = 0;
		string buff = string.Empty;

		find_pos = msg.IndexOf( command );
		if( find_pos != -1 )
		{
			// Skips the key and the two characters after it, which lands at the start of the next
			// line when the key line ends in "\r\n".
			msg = msg.Substring( find_pos + command.Length + 2 );
			// Each step moves to two characters past the next '\n' in the remaining text.
			for( int group=0; group<id; group++ )
			{
				cut_pos = msg.IndexOf( '\n' );
				msg = msg.Substring( cut_pos + 2 );
			}

			cut_pos = msg.IndexOf( '\n' );
			buff = msg.Substring( 0, cut_pos );
			buff = buff.Replace( command_2, "" );
			buff = ScriptMsgReplace( buff );
			float value = float.Parse(buff);

			return value;
		}

		return 0.0f;
	}

	/// <summary>
	/// string型文字変換
	/// </summary>
	/// <param name="msg">テキスト</param>
	/// <param name="command_1">キー文字列 = ##MEMO##</param>
	/// <param name="command_2">削除文字列 = MEMO</param>
	/// <param name="id">行（要素）</param>
	/// <returns>指定行のstring型文字列（エラー文字列："NOT"）</returns>
	public static string getAnalysisString(
		string msg, string command_1, string command_2, int id
		)
	{
		string command = command_1;
		int	cut_pos	= 0;
		int	find_pos = 0;
		string buff = string.Empty;

		find_pos = msg.IndexOf( command );
		if( find_pos != -1 )
		{
			buff = msg.Substring( find_pos + command.Length + 2 );
			for( int group=0; group<id; group++ )
			{
				cut_pos = buff.IndexOf( '\n' );
				buff = buff.Substring( cut_pos + 2 );
			}
			buff = buff.Replace( command_2, "" );
			buff = buff.Replace( "=", "" );
			buff = buff.Replace( " ", "" );
			buff = buff.Replace( "\t", "" );
			cut_pos = buff.IndexOf( '\n' );
			// Cutting at cut_pos - 1 drops the '\r' before the '\n'; the Replace then turns every
			// literal backslash-n in the file into a real line break.
			buff = buff.Substring( 0, cut_pos - 1 );
			return buff.Replace("\\n", "\n");;
		}

		// "NOT" is returned only when the key text does not appear anywhere in msg.
		return "NOT";
	}

	/// <summary>
	/// string型文字配列変換
	/// </summary>
	/// <param name="msg">テキスト</param>
	/// <param name="command_1">キー文字列 = ##MEMO##</param>
	/// <param name="command_2">削除文字列 = MEMO</param>
	/// <param name="id">行（要素）</param>
	/// <returns>キー行練の"(!NEXT!)"区切り文字列配列</returns>
	public static string[] getAnalysisStrings(
		string msg, string command_1, string command_2, int id
		)
	{
		string command = command_1;
		int	cut_pos	= 0;
		int	find_pos = 0;
		string buff = string.Empty;

		find_pos = msg.IndexOf( command );
		if( find_pos != -1 )
		{
			buff = msg.Substring( find_pos + command.Length + 2 );
			for( int group=0; group<id; group++ )
			{
				cut_pos = buff.IndexOf( '\n' );
				buff = buff.Substring( cut_pos + 2 );
			}
			buff = buff.Replace( command_2, "" );
			buff = buff.Replace( "=", "" );
			buff = buff.Replace( " ", "" );
			buff = buff.Replace( "\t", "" );
			// Holds up to ten items, and each item must be followed by the "(!NEXT!)" separator.
			string[] getTexts , array = new string[10]; 
			//配列の始まり
			int nG = 0;
			//配列のデフォルト総数
			int maxg = 10;
			//配列の区切り文字
			string middle = "(!NEXT!)";
			for (; nG < maxg; nG ++)
			{
				//配列の総数が足りなくなった場合に止める
				if (buff.IndexOf('\n') < middle.Length) break;
				cut_pos = buff.IndexOf(middle);
				array[nG] = buff.Substring(0, cut_pos);
				// Removes only this item and its separator from the front of the buffer.
				buff = buff.Substring (cut_pos + middle.Length);
				array[nG] = array[nG].Replace("\\n", "\n");
			}

			//配列の中身の総数
			getTexts = new string[nG];
			//ループ
			for (int i = 0; i < nG; i++) {
				getTexts[i] = array[i];
			}
			return getTexts;
		}

		// Returns null when the key is missing, while the other parsers return 0, false or "NOT".
		return null;
	}

	/// <summary>
	/// int型文字変換
	/// </summary>
	/// <param name="msg">テキスト</param>
	/// <param name="command_1">キー文字列</param>
	/// <param name="command_2">削除文字列</param>
	/// <param name="id">要素番号</param>
	/// <returns>int型変換済テキスト</returns>
	public static int getAnalysisInt(
		string msg, string command_1, string command_2, int id
		)
	{
		string command = command_1;
		int	cut_pos	= 0;
		int	find_pos = 0;
		string buff = string.Empty;

		find_pos = msg.IndexOf( command );
		if( find_pos != -1 )
		{
			buff = msg.Substring( find_pos + command.Length + 2 );
			for( int group=0; group<id; group++ )
			{
				cut_pos = buff.IndexOf( '\n' );
				buff = buff.Substring( cut_pos + 2 );
			}
			buff = buff.Replace( command_2, "" );
			buff = ScriptMsgReplace( buff );
			cut_pos = buff.IndexOf( '\n' );
			// Example with id 0: in "##HP##\r\nHP=10\r\n" with key "##HP##" and word "HP", the
			// skip leaves "HP=10\r\n", the removals leave "10\r\n", '\n' is at index 3, and
			// Substring(0, 2) gives "10", which parses to 10.
			buff = buff.Substring( 0, cut_pos -1 );
			int value = int.Parse(buff);

			return value;
		}

		return 0;
	}

	/// <summary>
	/// bool型文字変換
	/// </summary>
	/// <param name="msg">テキスト</param>
	/// <param name="command_1">キー文字列</param>
	/// <param name="command_2">削除文字列</param>
	/// <param name="id">要素番号</param>
	/// <returns>bool型変換済テキスト</returns>
	public static bool getAnalysisBool(
		string msg, string command_1, string command_2, int id
		)
	{
		string command = command_1;
		int	cut_pos	= 0;
		int	find_pos = 0;
		string buff = string.Empty;

		find_pos = msg.IndexOf( command );
		if( find_pos != -1 )
		{
			msg = msg.Substring( find_pos + command.Length + 2 );
			for( int group=0; group<id; group++ )
			{
				cut_pos = msg.IndexOf( '\n' );
				msg = msg.Substring( cut_pos + 2 );
			}

			cut_pos = msg.IndexOf( '\n' );
			// Unlike getAnalysisInt, this cut ends right at '\n', so the '\r' before it is kept in
			// buff.
			buff = msg.Substring( 0, cut_pos );
			buff = buff.Replace( command_2, "" );
			buff = ScriptMsgReplace( buff );
			bool value = bool.Parse( buff );

			return value;
		}

		return false;
	}

	/// <summary>
	/// バイトカウント
	/// </summary>
	/// <param name="str">チェック対象文字</param>
	/// <returns>バイト数</returns>
	public static int LengthByte(string str)
	{
		//Unityでは文字コードはUTF-8
		return System.Text.Encoding.GetEncoding("UTF-8").GetByteCount(str);
	}

	/// <summary>
	/// 小数点以下のN桁で切り上げる
	/// </summary>
	/// <param name="Value">変換対象の値</param>
	/// <param name="Digit">残す小数点以下の桁数</param>
	/// <returns></returns>
	public static double ToRoundUp(double Value ,int Digit)
	{
		// Rounds away from zero at the given digit: 1.231 with Digit 2 gives Ceiling(123.1) / 100
		// = 1.24, and -1.231 gives Floor(-123.1) / 100 = -1.24.
		double num = System.Math.Pow(10 , Digit);
		
		return (Value > 0) ? 
			System.Math.Ceiling(Value * num) / num :
				System.Math.Floor(Value * num) / num ;
	}


}
