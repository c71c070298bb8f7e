public class StoryDef
{
	/// <summary>
	/// JSON ファイル破損時に表示するテキスト
	/// </summary>
	public static string STORY_FILE_ERROR="ストーリーファイルが壊れています。";
}
