/*
 * Runs one stage from the player's side: a 3-second title delay, arrow-key steering, cake pickup,
 * enemy hits, and the move to a retry, the next stage or the ending. Update turns held keys into
 * Pacco_Dir and advances the timers, FixedUpdate turns that direction into force and a clamped,
 * damped velocity, and OnCollisionEnter2D sets the miss or clear flag. The static flags are shared
 * with Enemy_Controller, which moves enemies only while the start flag is 1 and both end flags are
 * 0. A clear passes through flag value 1, for one frame that raises Stage_ID and saves, then value
 * 2, which waits 3 seconds before loading the next scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player_Controller : MonoBehaviour
{
    // ここから

    // 変数

	// 読み取り専用変数
	private readonly float     Pacco_MaxSpeed   = 12.0f;     // パッコ最高速度
	private readonly float     Pacco_Addspeed   = 4.0f;      // パッコ加速度
	/// <summary>
	/// Applied every physics step after clamping, so a velocity of 12 becomes 12 * 0.9875 = 11.85.
	/// </summary>
	private readonly float     Pacco_Friction   = 0.9875f;    // パッコ摩擦度

	// プライベート変数
    private int            Pacco_Dir;            // パッコの向き (-1: 無し, 0: 左, 1: 右, 2: 上, 3: 下)
    private float          StageTitleCount;      // ステージタイトルカウント (3秒後に表示を削除)
    private float          StageMissCount;       // ステージミスカウント
    private float          StageClearCount;      // ステージクリアカウント

    // パブリック変数
    public  Sprite[]       Pacco;                // パッコ
    public  Sprite[]       Pacco_Miss;           // パッコミス

	public  static int     Stage_CakeNum;        // ステージ上のケーキの個数
	/// <summary>
	/// Set by the title screen before a stage loads and raised on each clear; Start never resets
	/// it, so it carries across scene loads.
	/// </summary>
	public  static int     Stage_ID;             // ステージのID

	/// <summary>
	/// Static, so these keep their values across scene loads until Start resets them.
	/// </summary>
	public  static int     StageStartFlag = 0;   // ステージ用フラグ (0: ゲームスタートしていない, 1: ゲームスタートしている)
    public  static int     StageClearFlag = 0;   // ステージ用フラグ	(0: ゲームをプレイ中, 1: ゲームをエンド)
    public  static int     StageMissFlag  = 0;   // ステージ用フラグ	(0: ゲームをプレイ中, 1: ゲームをエンド)

	public  AudioClip      Se_Cake;              // ケーキを取った時の音
	public  AudioClip      Se_Miss;              // ミスした時の音
	public  AudioClip      Se_StageClear;        // ステージをクリアした時の音



	// 関数
	void Start()
    {
		// ゲームスタート時のパッコ置き場
		Pacco_Dir       = -1;

		// ステージカウント
		Stage_CakeNum   = GameObject.FindGameObjectsWithTag("Cake").Length;

		// タイトルカウントをゼロにする
		StageTitleCount = 0.0f;
		StageMissCount  = 0.0f;
		StageClearCount = 0.0f;

		// ステージ用の一連のフラグ
		StageStartFlag = 0;
		StageClearFlag = 0;
		StageMissFlag  = 0;
	}

	// Update is called once per frame
	void Update()
    {
		// ステージタイトルカウントが３秒まで行くとステージフラグを１にする
		if( StageTitleCount < 3.0f )
		{
			StageTitleCount += Time.deltaTime;
		}
		else if( StageStartFlag == 0 )
		{
			StageStartFlag = 1;
			Status_Controller.Hide_StageTitle();
		}


		// 通常処理
		if( StageStartFlag == 1 && StageMissFlag == 0 && StageClearFlag == 0 )
		{
			// Reset every frame so that releasing all keys gives -1; the checks below overwrite
			// each other, so with several keys held the last one checked wins (down over up over
			// right over left).
			Pacco_Dir = -1;

			// 左キーを押している間は左に進む
			if( Input.GetKey( KeyCode.LeftArrow ) )
			{
				Pacco_Dir = 0;
			}

			// 右キーを押している間は右に進む
			if( Input.GetKey( KeyCode.RightArrow ) )
			{
				Pacco_Dir = 1;
			}

			// 上キーを押している間は上に進む
			if( Input.GetKey( KeyCode.UpArrow ) )
			{
				Pacco_Dir = 2;
			}

			// 下キーを押している間は下に進む
			if( Input.GetKey( KeyCode.DownArrow ) )
			{
				Pacco_Dir = 3;
			}

			// Ｔキーを押すとタイトルバックする
			if( Input.GetKeyDown( KeyCode.T ) )
			{
				SceneManager.LoadScene( "TitleScreen" );     // タイトルに戻る
			}
		}


		// ステージミスしてない際はそのままの画像を表示（パッコの向きに合わせて表示する）
		if( StageMissFlag == 0 )
		{
			// パッコの向きに応じて見た目を変更
			if( Pacco_Dir >= 0 && Pacco_Dir <= 3 )
			{
				// Sprite index equals the direction 0 to 3; at -1 the last sprite stays shown.
				GetComponent<SpriteRenderer>().sprite = Pacco[Pacco_Dir];
			}
		}
		else
		{
			StageMissCount += Time.deltaTime;
			if( StageMissCount > 3.0f )
			{
				// Reloading the scene reruns Start, which resets the flags, the counters and the
				// cake count.
				SceneManager.LoadScene(SceneManager.GetActiveScene().name);       // ステージをやり直す
			}

			// パッコの向きに応じて見た目を変更
			if( Pacco_Dir >= 0 && Pacco_Dir <= 3 )
			{
				GetComponent<SpriteRenderer>().sprite = Pacco_Miss[Pacco_Dir];
			}
		}

		// ステージをクリアしたらステージ数を一つ増やす
		if( StageClearFlag == 1 )
		{
			// Moving to 2 at once makes the increment and save run only once per clear; the return
			// skips the timer for this frame.
			StageClearFlag = 2;
			Stage_ID++;
			SaveDataWrite();
			return;
		}

		// ステージクリアから３秒たったら次のステージに移行する（最後のステージならエンディング処理を実行する）
		if( StageClearFlag == 2 )
		{
			StageClearCount += Time.deltaTime;
			if( StageClearCount > 3.0f )
			{
				// Example: clearing stage 1 makes Stage_ID 2, so Stage02 loads 3 seconds later; 7
				// means the sixth stage was cleared.
				if( Stage_ID == 2 )
				{
					SceneManager.LoadScene( "Stage02" );
				}
				else if( Stage_ID == 3 )
				{
					SceneManager.LoadScene( "Stage03" );
				}
				else if( Stage_ID == 4 )
				{
					SceneManager.LoadScene( "Stage04" );
				}
				else if( Stage_ID == 5 )
				{
					SceneManager.LoadScene( "Stage05" );
				}
				else if( Stage_ID == 6 )
				{
					SceneManager.LoadScene( "Stage06" );
				}
				else if( Stage_ID == 7 )
				{
					SaveDataWrite_FS();        // 全てのステージをクリアしたセーブファイルを作る
					SceneManager.LoadScene( "AllStageClear" );
				}
			}
		}
	}

	void FixedUpdate()
	{
		// 通常処理
		if( StageStartFlag == 1 && StageMissFlag == 0 && StageClearFlag == 0 )
		{
			// 物理演算で移動する
			Vector2 vec = GetComponent<Rigidbody2D>().velocity;

			// 左進行
			if( Pacco_Dir == 0 )
			{
				// Zeroing the other axis keeps motion on one axis while a key is held; with no key
				// both components only decay by friction.
				vec.y = 0.0f;
				GetComponent<Rigidbody2D>().AddForce( new Vector2( -Pacco_Addspeed, 0.0f ) );
			}
			// 右進行
			else if( Pacco_Dir == 1 )
			{
				vec.y = 0.0f;
				GetComponent<Rigidbody2D>().AddForce( new Vector2( Pacco_Addspeed, 0.0f ) );
			}
			// 上進行
			else if( Pacco_Dir == 2 )
			{
				vec.x = 0.0f;
				GetComponent<Rigidbody2D>().AddForce( new Vector2( 0.0f, Pacco_Addspeed ) );
			}
			// 下進行
			else if( Pacco_Dir == 3 )
			{
				vec.x = 0.0f;
				GetComponent<Rigidbody2D>().AddForce( new Vector2( 0.0f, -Pacco_Addspeed ) );
			}

			// Each axis is clamped to the range -12 to 12 on its own, before friction.
			if( vec.x > Pacco_MaxSpeed )
			{
				vec.x = Pacco_MaxSpeed;
			}
			if( vec.x < -Pacco_MaxSpeed )
			{
				vec.x = -Pacco_MaxSpeed;
			}
			if( vec.y > Pacco_MaxSpeed )
			{
				vec.y = Pacco_MaxSpeed;
			}
			if( vec.y < -Pacco_MaxSpeed )
			{
				vec.y = -Pacco_MaxSpeed;
			}

			// 摩擦を設定
			vec.x *= Pacco_Friction;
			vec.y *= Pacco_Friction;

			// 速度を設定
			GetComponent<Rigidbody2D>().velocity = vec;
		}
	}

	private void OnCollisionEnter2D( Collision2D collision )
	{
		// 接触したのがケーキだったら
		if( collision.gameObject.CompareTag( "Cake" ) )
		{
			// フラグがゲーム処理中なら
			if( StageStartFlag == 1 && StageMissFlag == 0 && StageClearFlag == 0 )
			{
				// ケーキを取った時の音を鳴らす
				GetComponent<AudioSource>().PlayOneShot( Se_Cake, 1.0f );

				// ケーキを減らしケーキ数を表示する
				Stage_CakeNum--;
				// Draw_CakeNum reads Stage_CakeNum, so the decrement has to come first.
				Status_Controller.Draw_CakeNum();

				// 当たったケーキを消す
				Destroy( collision.gameObject );

				// ケーキが無くなったら
				if( Stage_CakeNum <= 0 )
				{
					// ステージクリアを表示
					Status_Controller.Show_StageClear();

					// ステージクリアを鳴らす
					GetComponent<AudioSource>().PlayOneShot( Se_StageClear, 1.0f );

					// パッコを止める
					GetComponent<Rigidbody2D>().velocity = Vector2.zero;

					// ステージクリアフラグを設定
					StageClearFlag = 1;
				}
			}
		}
		// 接触したのが敵だったら
		else if( collision.gameObject.CompareTag( "Enemy" ) )
		{
			// フラグがゲーム処理中だったら
			if( StageStartFlag == 1 && StageMissFlag == 0 && StageClearFlag == 0 )
			{
				// ミスした時の音を鳴らす
				GetComponent<AudioSource>().PlayOneShot( Se_Miss, 1.0f );

				// パッコを止める
				GetComponent<Rigidbody2D>().velocity = Vector2.zero;

				// ミスしたから止めた表示にする
				Status_Controller.Show_Miss();

				// キーを離していたら、今の画像の向きでミスを表示する
				if( Pacco_Dir < 0 )
				{
					// With no key held, the facing is recovered from the current sprite's index in
					// Pacco; if it is not found, IndexOf gives -1 and the miss sprite is not set.
					Pacco_Dir = System.Array.IndexOf( Pacco, GetComponent<SpriteRenderer>().sprite );
				}

				// ミスしたフラグを設定
				StageMissFlag = 1;
			}
		}
	}

    private void SaveDataWrite()
    {
        // Layout read back by the title screen: 8 signature chars, a short 277, then the stage
        // number as a char.
        BinaryWriter write = new BinaryWriter( File.OpenWrite( "save.dat" ) );

        // シグネチャ書き込み
        write.Write( new char[] { 'C', 'P', '2', 'D', 'S', 'A', 'V', 'E' } );
        // バージョン情報書き込み
        write.Write( (short)277 );
        // ステージ番号書き込み
        write.Write( (char)Stage_ID );

        write.Close();      // ファイルクローズ
        write.Dispose();    // ファイルを破棄
    }

    /// <summary>
    /// Stores 6 rather than 7, so continuing after the ending reopens Stage06.
    /// </summary>
    private void SaveDataWrite_FS()
    {
        BinaryWriter write = new BinaryWriter( File.OpenWrite( "save.dat" ) );

        // シグネチャ書き込み
        write.Write( new char[] { 'C', 'P', '2', 'D', 'S', 'A', 'V', 'E' } );
        // バージョン情報書き込み
        write.Write( (short)277 );
        // ラストステージ番号書き込み
        write.Write( (char)6 );

        write.Close();      // ファイルクローズ
        write.Dispose();    // ファイルを破棄
    }
}
