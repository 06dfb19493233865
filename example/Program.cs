// The host's part of the Unity engine, which is not rebuilt: fills each scene with the real scripts
// of src/ and blank placeholders, and runs the game on the stand-in's player loop from typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    // The keys that the commands hold; wait holds none
    private static readonly Dictionary<string, KeyCode?> Keys = new Dictionary<string, KeyCode?>
    {
        { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow }, { "up", KeyCode.UpArrow },
        { "down", KeyCode.DownArrow }, { "t", KeyCode.T }, { "wait", null }
    };

    static void Main()
    {
        // Start on the title screen and show its first frame
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Begin();
        Console.Write( Show() );

        // One command a line until the input ends or the game quits
        string line;
        while( !Application.quitting && ( line = Console.ReadLine() ) != null )
        {
            Console.Write( Do( line ) ?? Show() );
        }
        if( Application.quitting )
        {
            Console.WriteLine( "the game quits (Application.Quit)" );
        }
    }

    // Starts the game on "TitleScreen" and runs its first frame
    public static void Begin()
    {
        PlayerLoop.Start( Fill, "TitleScreen" );
        Run( 1 );
    }

    // Runs one typed command; an unknown or misplaced one is answered and changes nothing
    public static string Do( string line )
    {
        string[] word = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
        int      n = 0, h = 0;

        // A button of the title screen, pressed in a frame
        if( word.Length == 1 && ( word[0] == "new" || word[0] == "continue" ) )
        {
            if( SceneManager.GetActiveScene().name != "TitleScreen" )
            {
                return "no title screen to press " + word[0] + " on\n";
            }
            TitleScene_Controller title = GameObject.Find( "TitleScene" ).GetComponent<TitleScene_Controller>();

            // A button's exception is logged, as the engine's event system does
            try
            {
                if( word[0] == "new" )
                {
                    title.Beginning();
                }
                else
                {
                    title.Continuation();
                }
            }
            catch( Exception exception )
            {
                Debug.LogException( exception );
            }
            Run( 1 );
        }
        // A key held for N frames, or none
        else if( word.Length == 2 && Keys.ContainsKey( word[0] ) && int.TryParse( word[1], out n ) )
        {
            if( Keys[word[0]] is KeyCode key )
            {
                Input.Hold( key );
            }
            Run( n );
            Input.ReleaseAll();
        }
        // The window's size, shown in the next frame
        else if( word.Length == 3 && word[0] == "size" && int.TryParse( word[1], out n ) && int.TryParse( word[2], out h ) && n > 0 && h > 0 )
        {
            Screen.width  = n;
            Screen.height = h;
            Run( 1 );
        }
        else
        {
            return "unknown command: " + line + "\n";
        }
        return null;
    }

    // Runs frames, stopping once the game quits
    private static void Run( int frames )
    {
        for( int i = 0; i < frames && !Application.quitting; i++ )
        {
            PlayerLoop.RunFrame();
        }
    }

    // What the screen would show, and the sounds played since it was last shown
    public static string Show()
    {
        StringBuilder screen = new StringBuilder( "scene " + SceneManager.GetActiveScene().name + "\n" );
        foreach( GameObject o in PlayerLoop.Objects )
        {
            // Each enabled UI text
            Text text = o.GetComponent<Text>();
            if( text != null && text.enabled )
            {
                screen.AppendLine( "  " + o.name + ": " + text.text );
            }

            // The player, the cakes and the enemies
            SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
            if( sprite != null )
            {
                screen.AppendLine( $"  {o.name} at ({o.transform.position.x:0.00}, {o.transform.position.y:0.00}) {sprite.sprite?.name}" );
            }

            // The camera's viewport
            Camera camera = o.GetComponent<Camera>();
            if( camera != null )
            {
                Rect r = camera.rect;
                screen.AppendLine( $"  viewport x {r.x:0.####} y {r.y:0.####} width {r.width:0.####} height {r.height:0.####}" );
            }
        }
        screen.AppendLine( "  sounds: " + string.Join( ", ", AudioSource.played.Select( c => c.name ) ) );
        AudioSource.played.Clear();
        return screen.ToString();
    }

    // Fills a scene by name; every scene has a letterboxing camera
    public static void Fill( string scene )
    {
        GameObject camera = new GameObject( "Main Camera" );
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraPortRect_Controller>();

        if( scene == "TitleScreen" )
        {
            new GameObject( "TitleScene" ).AddComponent<TitleScene_Controller>();
        }
        else if( scene == "AllStageClear" )
        {
            new GameObject( "AllStageClear" ).AddComponent<AllStageClear_Controller>();
        }
        else
        {
            Stage( int.Parse( scene.Substring( "Stage".Length ) ) );
        }
    }

    // Stage n: the player at the origin, n + 1 cakes in a row to its right, one enemy above and one
    // below in its column, none of them in reach of a player who stands still
    private static void Stage( int n )
    {
        // The player, with blank sprites and clips
        GameObject pacco = new GameObject( "Pacco" );
        Sprite[] sprites = Sprites( "Pacco_" );
        pacco.AddComponent<SpriteRenderer>().sprite = sprites[1];
        pacco.AddComponent<Rigidbody2D>();
        pacco.AddComponent<AudioSource>();
        Player_Controller player = pacco.AddComponent<Player_Controller>();
        player.Pacco         = sprites;
        player.Pacco_Miss    = Sprites( "Pacco_Miss_" );
        player.Se_Cake       = new AudioClip { name = "Se_Cake" };
        player.Se_Miss       = new AudioClip { name = "Se_Miss" };
        player.Se_StageClear = new AudioClip { name = "Se_StageClear" };

        // The cakes
        for( int i = 1; i <= n + 1; i++ )
        {
            Placed( "Cake", 2.0f * i, 0.0f );
        }

        // Stage n's two move patterns between them, the second in the player's column
        Placed( "Enemy", 0.0f, 6.0f ).AddComponent<Enemy_Controller>().MoveType  = 2 * n - 2;
        Placed( "Enemy", 0.0f, -6.0f ).AddComponent<Enemy_Controller>().MoveType = 2 * n - 1;

        // The UI texts, then the status after the player
        Label( "StageID_Text", "", true );
        Label( "CakeNum_Text", "", true );
        Label( "StageTitle_Text", "ステージ " + n.ToString( "D2" ), true );
        Label( "StageClear_Text", "ステージクリア", false );
        Label( "Miss_Text", "ミス", false );
        new GameObject( "Status" ).AddComponent<Status_Controller>();
    }

    // Blank sprites in the order left, right, up, down
    private static Sprite[] Sprites( string prefix )
    {
        return new[] { "Left", "Right", "Up", "Down" }.Select( d => new Sprite { name = prefix + d } ).ToArray();
    }

    // A tagged object with a blank sprite at a point
    private static GameObject Placed( string tag, float x, float y )
    {
        GameObject placed = new GameObject( tag ) { tag = tag };
        placed.transform.position = new Vector2( x, y );
        placed.AddComponent<SpriteRenderer>();
        return placed;
    }

    private static void Label( string name, string text, bool enabled )
    {
        Text label = new GameObject( name ).AddComponent<Text>();
        label.text    = text;
        label.enabled = enabled;
    }
}
