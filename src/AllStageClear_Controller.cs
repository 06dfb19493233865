using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Waits ten seconds of scaled game time after the ending scene starts and then returns to the
/// title; the count restarts only when the scene is loaded again.
/// </summary>
public class AllStageClear_Controller : MonoBehaviour
{
    // ここから

    // 変数

    // プライベート変数
    private float     AllStageClearCount;                   // ステージクリアしてからのカウント値 (１０秒後にタイトルへ移動)


	// 関数
	void Start()
	{
		// ステージクリアカウントをゼロにする
		AllStageClearCount = 0.0f;
	}

	// Update is called once per frame
	void Update()
    {
		// ステージクリアカウントを進む
		AllStageClearCount += Time.deltaTime;

		// ステージクリアから一定時間が経過した場合
		if( AllStageClearCount >= 10.0f )
		{
			SceneManager.LoadScene("TitleScreen");      // タイトル画面に移動
		}
    }
}
