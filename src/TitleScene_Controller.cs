using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Creates or checks the save on the title screen and loads the starting stage for New Game or
/// Continue.
/// </summary>
public class TitleScene_Controller : MonoBehaviour
{
    // ここから

    // 変数

    //読み取り専用変数
    private readonly string save_path = "save.dat";     // セーブファイルのパス

    //公開変数
    public static char      stage;                      // ステージ番号



    // 関数

    // セーブファイル作成
    private void SaveDataCreate()
    {
        // The stage is written as a char, so the file holds its code unit and not text digits.
        stage = (char)1;      // ステージ番号 = 1

        BinaryWriter write = new BinaryWriter( File.OpenWrite( save_path ) );

        // シグネチャ書き込み
        write.Write( new char[] { 'C', 'P', '2', 'D', 'S', 'A', 'V', 'E' } );
        // バージョン情報書き込み
        write.Write( (short)277 );
        // ステージ番号書き込み
        write.Write( stage );

        write.Close();      // ファイルクローズ
        write.Dispose();    // ファイルを破棄
    }

    // セーブファイル読み込み
    private void SaveDataRead()
    {
        // A file shorter than 11 bytes makes the reads throw rather than reach the checks below; the
        // using declaration still closes the file then.
        using BinaryReader read = new BinaryReader( File.OpenRead( save_path ) );

        // シグネチャ読み込み
        char[] type = read.ReadChars( 8 );

        // シグネチャ確認
        if( type[0] == 'C' & type[1] == 'P' & type[2] == '2' & type[3] == 'D' & type[4] == 'S' & type[5] == 'A'
                 & type[6] == 'V' & type[7] == 'E' )
        {
            // バージョン情報を確認
            short ver = read.ReadInt16();       // バージョン情報の読み込み

            // バージョン情報を比較し、場合に応じた処理
            if( ver < 256 )                          //範囲外だったらゲームを終了する
            {
                read.Close();   // ファイルクローズ
                read.Dispose(); // ファイルを破棄
                Application.Quit();
            }
            else if( ver <= 277 )                    // 正常
            {
                stage = read.ReadChar();
                read.Close();   // ファイルクローズ
                read.Dispose(); // ファイルを破棄
            }
            else                                     // 未来から来たセーブファイルは危険なのでゲームを終了する
            {
                read.Close();   // ファイルクローズ
                read.Dispose(); // ファイルを破棄
                Application.Quit();
            }
        }
        else
        {
            read.Close();   // ファイルクローズ
            read.Dispose(); // ファイルを破棄
            Application.Quit();       // シグネチャが一致しなかったので安全のためゲームを終了する
        }
    }

    // セーブファイル書き込み (はじめから、というボタンを押したときに呼び出される処理)
    private void SaveDataWriteDefault()
    {
        stage = (char)1;        // ステージ番号は１

        BinaryWriter write = new BinaryWriter( File.OpenWrite( save_path ) );

        // シグネチャ書き込み
        write.Write( new char[] { 'C', 'P', '2', 'D', 'S', 'A', 'V', 'E' } );
        // バージョン情報書き込み
        write.Write( (short)277 );
        // ステージ番号書き込み
        write.Write( stage );

        write.Close();      // ファイルクローズ
        write.Dispose();    // ファイルを破棄
    }


    // Start is called before the first frame update
    void Start()
    {
        if( !File.Exists( save_path ) )
        {
            SaveDataCreate();
        }
        else
        {
            SaveDataRead();
        }
    }

    // 「はじめから」ボタンが押された時
    public void Beginning()
    {
        SaveDataWriteDefault();

        Player_Controller.Stage_ID = 1;              // ステージは１にして
        SceneManager.LoadScene( "Stage01" );         // ステージ１に進む
    }

    // 「つづきから」ボタンが押された時
    public void Continuation()
    {
        // Reads the file again, so changes made since the title screen opened are picked up.
        SaveDataRead();

        Player_Controller.Stage_ID = stage;
        // Stage 0 is treated as stage 1, and anything from 6 up opens the last stage, including
        // the 6 written after the ending.
        if( stage == 0 )
        {
            SceneManager.LoadScene( "Stage01" );        // ステージ01小 
        }
        else if( stage == 1 )
        {
            SceneManager.LoadScene( "Stage01" );        // ステージ01小 
        }
        else if( stage == 2 )
        {
            SceneManager.LoadScene( "Stage02" );        // ステージ02小 
        }
        else if( stage == 3 )
        {
            SceneManager.LoadScene( "Stage03" );        // ステージ03小 
        }
        else if( stage == 4 )
        {
            SceneManager.LoadScene( "Stage04" );        // ステージ04小 
        }
        else if( stage == 5 )
        {
            SceneManager.LoadScene( "Stage05" );        // ステージ05小 
        }
        else if( stage >= 6 )
        {
            SceneManager.LoadScene( "Stage06" );        // ステージ06小 
        }
    }
}
