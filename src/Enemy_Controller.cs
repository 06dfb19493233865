using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves the enemy around the point it started at, and only while the player's stage is running, so
/// enemies stay frozen during the title delay, after a miss and after a clear.
/// </summary>
public class Enemy_Controller : MonoBehaviour
{
    // ここから

    // 変数

	// プライベート変数
	private Vector2  StartPosition;          // 最初の位置
	/// <summary>
	/// Holds an offset from StartPosition rather than a world position; any axis the pattern does
	/// not write stays zero.
	/// </summary>
	private Vector2  NowPosition;            // 現在の位置

	// パブリック変数
	public  float    MoveCount;              // サイン関数で移動するカウント値
    /// <summary>
    /// Patterns 0-7 swing along one axis with amplitude 2 or 4 and step 0.02 or 0.04 per frame;
    /// 8-11 trace circles of radius 2 or 1, where minus steps turn clockwise. Any other value
    /// leaves the enemy where it starts.
    /// </summary>
    public  int      MoveType;               // 移動のパターン



	// 関数
    void Start()
    {
		// 最初の位置を覚えておく
		StartPosition = gameObject.transform.position;
	}

	// Update is called once per frame
	void Update()
    {
		// プレイヤーがゲームを始めているかどうか
		if( Player_Controller.StageStartFlag == 1 && Player_Controller.StageMissFlag == 0 && Player_Controller.StageClearFlag == 0 )
		{
			// The step is added once per frame, not scaled by deltaTime, so the speed follows the
			// frame rate. At 0.02 a full swing takes about 314 frames (2π / 0.02).
			if( MoveType == 0 )
			{
				// Because MoveCount is public, a start value set per enemy shifts its phase, and
				// the sine offset means it does not begin at StartPosition unless MoveCount starts
				// at zero.
				NowPosition.x = Mathf.Sin( MoveCount ) * 2.0f;      // X軸をサイン関数で移動（振幅 小）
				MoveCount += 0.02f;                                 // サイン関数で移動（周期 小）
			}
			else if( MoveType == 1 )
			{
				NowPosition.y = Mathf.Sin( MoveCount ) * 2.0f;      // Y軸をサイン関数で移動（振幅 小）
				MoveCount += 0.02f;                                 // サイン関数で移動（周期 小）
			}
			else if( MoveType == 2 )
			{
				NowPosition.x = Mathf.Sin( MoveCount ) * 4.0f;      // X軸をサイン関数で移動（振幅 大）
				MoveCount += 0.02f;                                 // サイン関数で移動（周期 小）
			}
			else if( MoveType == 3 )
			{
				NowPosition.y = Mathf.Sin( MoveCount ) * 4.0f;      // Y軸をサイン関数で移動（振幅 大）
				MoveCount += 0.02f;                                 // サイン関数で移動（周期 小）
			}
			else if( MoveType == 4 )
			{
				NowPosition.x = Mathf.Sin( MoveCount ) * 2.0f;      // X軸をサイン関数で移動（振幅 小）
				MoveCount += 0.04f;                                 // サイン関数で移動（周期 大）
			}
			else if( MoveType == 5 )
			{
				NowPosition.y = Mathf.Sin( MoveCount ) * 2.0f;      // Y軸をサイン関数で移動（振幅 小）
				MoveCount += 0.04f;                                 // サイン関数で移動（周期 大）
			}
			else if( MoveType == 6 )
			{
				NowPosition.x = Mathf.Sin( MoveCount ) * 4.0f;      // X軸をサイン関数で移動（振幅 大）
				MoveCount += 0.04f;                                 // サイン関数で移動（周期 大）
			}
			else if( MoveType == 7 )
			{
				NowPosition.y = Mathf.Sin( MoveCount ) * 4.0f;      // Y軸をサイン関数で移動（振幅 大）
				MoveCount += 0.04f;                                 // サイン関数で移動（周期 大）
			}
			else if( MoveType == 8 )
			{
				NowPosition.x = Mathf.Cos( MoveCount ) * 2.0f;      // X軸をコサイン関数で移動（振幅 小）
				NowPosition.y = Mathf.Sin( MoveCount ) * 2.0f;      // Y軸をサイン関数で移動（振幅 小）
				MoveCount += 0.025f;                                // サイン関数とコサイン関数で移動（周期 小）
			}
			else if( MoveType == 9 )
			{
				NowPosition.x = Mathf.Cos( MoveCount ) * 2.0f;      // X軸をコサイン関数で移動（振幅 小）
				NowPosition.y = Mathf.Sin( MoveCount ) * 2.0f;      // Y軸をサイン関数で移動（振幅 小）
				MoveCount -= 0.025f;                                // サイン関数とコサイン関数で移動（周期 小）
			}
			else if( MoveType == 10 )
			{
				NowPosition.x = Mathf.Cos( MoveCount );      // X軸をコサイン関数で移動（振幅 小）
				NowPosition.y = Mathf.Sin( MoveCount );      // Y軸をサイン関数で移動（振幅 小）
				MoveCount += 0.025f;                                // サイン関数とコサイン関数で移動（周期 小）
			}
			else if( MoveType == 11 )
			{
				NowPosition.x = Mathf.Cos( MoveCount );      // X軸をコサイン関数で移動（振幅 小）
				NowPosition.y = Mathf.Sin( MoveCount );      // Y軸をサイン関数で移動（振幅 小）
				MoveCount -= 0.025f;                                // サイン関数とコサイン関数で移動（周期 小）
			}

			// 移動先の位置を設定する
			gameObject.transform.position = NowPosition + StartPosition;
		}
    }
}
