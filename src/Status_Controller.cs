using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps static handles to the stage's UI texts so that Player_Controller can update them without
/// holding a reference. Every handle is replaced when a scene's Start runs.
/// </summary>
public class Status_Controller : MonoBehaviour
{
	// ここから

	// 変数

	// プライベート変数
	private static GameObject     Text_StageID;         // ステージＩＤのテキスト
	private static GameObject     Text_CakeNum;         // ケーキの数のテキスト
	private static GameObject     Text_StageTitle;      // ステージタイトルのテキスト
	private static GameObject     Text_StageClear;      // クリアの表示のテキスト
	private static GameObject     Text_Miss;            // ミスの表示のテキスト



	// 関数
	void Start()
	{
		// ゲーム開始前にテキスト情報を取得
		Text_StageID    = GameObject.Find( "StageID_Text" );
		// The objects must exist and be active under these exact names; otherwise Find returns
		// null and the text updates below throw.
		Text_CakeNum    = GameObject.Find( "CakeNum_Text" );
		Text_StageTitle = GameObject.Find( "StageTitle_Text" );
		Text_StageClear = GameObject.Find( "StageClear_Text" );
		Text_Miss       = GameObject.Find( "Miss_Text" );

		// Reads values set by Player_Controller.Start; this depends on that Start running first,
		// or the cake count could still hold the previous stage's value.
		// ゲーム開始前に描画
		Text_StageID.GetComponent<Text>().text = "ステージ " + Player_Controller.Stage_ID.ToString( "D2" );
		Text_CakeNum.GetComponent<Text>().text = "のこり " + Player_Controller.Stage_CakeNum.ToString( "D2" );
	}

	// スタティック関数 - ケーキの数の表示を更新する
	public static void Draw_CakeNum()
	{
		Text_CakeNum.GetComponent<Text>().text = "のこり " + Player_Controller.Stage_CakeNum.ToString( "D2" );
	}

	// スタティック関数 - ステージタイトルの表示を削除する
	public static void Hide_StageTitle()
	{
		Text_StageTitle.GetComponent<Text>().enabled = false;
	}

	// スタティック関数 - ステージクリアの表示を出す
	public static void Show_StageClear()
	{
		Text_StageClear.GetComponent<Text>().enabled = true;
	}

	// スタティック関数 - ミスの表示を出す
	public static void Show_Miss()
	{
		Text_Miss.GetComponent<Text>().enabled = true;
	}
}
