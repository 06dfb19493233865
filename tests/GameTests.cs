/*
 * Plays the game through Program's commands and through PlayerLoop.RunFrame called directly, then
 * checks the scene name, label texts, sprite names, positions, velocities, played sounds and the
 * bytes of save.dat. The constructor and Dispose give each test its own temporary working folder,
 * so no save.dat carries over from one test to the next. Save builds the file's bytes, Start
 * optionally writes them and then restarts from the title, and Playing and FramesUntil move the
 * game on to a known point. Program.Begin resets the quit flag, the held keys, the played sounds
 * and the window size.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The jobs of the game, played through example/'s scenes and commands on the stand-in's player
// loop. One class, so the tests run one at a time: the scripts keep static state.
public class GameTests : IDisposable
{
    /// <summary>
    /// Read before the constructor changes directory, so Dispose can return to it.
    /// </summary>
    private readonly string home   = Directory.GetCurrentDirectory();
    /// <summary>
    /// A new Guid keeps each test's folder apart from every other.
    /// </summary>
    private readonly string folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );

    // Each test plays in a fresh working folder, where save.dat lives
    public GameTests()
    {
        Directory.CreateDirectory( folder );
        Directory.SetCurrentDirectory( folder );
    }

    public void Dispose()
    {
        // Leaves the folder first, so it is no longer the working directory when it is deleted.
        Directory.SetCurrentDirectory( home );
        Directory.Delete( folder, true );
    }

    /// <summary>
    /// These helpers look the object up again on every use, so they follow scene reloads; Pacco is
    /// null in a scene with no player.
    /// </summary>
    private static string     Scene  => SceneManager.GetActiveScene().name;
    private static GameObject Pacco  => GameObject.Find( "Pacco" );
    private static string     Sprite => Pacco.GetComponent<SpriteRenderer>().sprite.name;

    private static Text Label( string name )
    {
        return GameObject.Find( name ).GetComponent<Text>();
    }

    /// <summary>
    /// Eight ASCII signature bytes, then the version as two bytes in BitConverter's byte order,
    /// then the stage as one byte: 11 bytes in all, so Save(1) ends in the byte 1.
    /// </summary>
    private static byte[] Save( int stage, short version = 277, string signature = "CP2DSAVE" )
    {
        return Encoding.ASCII.GetBytes( signature ).Concat( BitConverter.GetBytes( version ) ).Append( (byte)stage ).ToArray();
    }

    // Starts from the title on a save, or on none
    private static void Start( byte[] save = null )
    {
        if( save != null )
        {
            // Written before Begin, so the title's first frame finds it.
            File.WriteAllBytes( "save.dat", save );
        }
        Program.Begin();
    }

    // New Game, then past the three-second stage title
    private static void Playing()
    {
        Start();
        Program.Do( "new" );
        // 152 frames of 0.02 s take 3.04 s, just past the title; 148 frames (2.96 s) are not
        // enough, as StageStart shows.
        Program.Do( "wait 152" );
    }

    // Runs frames until the scene is the one named, and tells how many it took
    private static int FramesUntil( string scene )
    {
        int frames = 0;
        // The cap of 1000 stops the loop if the scene never comes; the count is 0 when the scene
        // is already active.
        for( ; Scene != scene && frames < 1000; frames++ )
        {
            PlayerLoop.RunFrame();
        }
        return frames;
    }

    [Fact]
    public void TitleStart_WritesASaveWhereThereIsNone()
    {
        Start();

        // With no file, the title writes stage 1 under version 277 and the expected signature.
        Assert.Equal( Save( 1 ), File.ReadAllBytes( "save.dat" ) );
        Assert.False( Application.quitting );
    }

    [Theory]
    [InlineData( "CP2DSAVX", 277 )]
    [InlineData( "CP2DSAVE", 255 )]
    [InlineData( "CP2DSAVE", 278 )]
    public void TitleStart_QuitsOnAWrongSignatureOrVersion( string signature, short version )
    {
        // Versions 255 and 278 fall on either side of the accepted 277.
        Start( Save( 1, version, signature ) );

        Assert.True( Application.quitting );
    }

    // A save cut short, which the title fails to read, is written over too
    [Theory]
    [InlineData( 11 )]
    [InlineData( 9 )]
    public void NewGame_ResetsTheSaveAndLoadsStage01( int saveLength )
    {
        // A length of 11 keeps the whole stage-4 save and 9 cuts it inside the version, yet New
        // Game leaves both as a stage-1 save.
        Start( Save( 4 ).Take( saveLength ).ToArray() );
        Program.Do( "new" );

        Assert.Equal( "Stage01", Scene );
        Assert.Equal( 1, Player_Controller.Stage_ID );
        Assert.Equal( Save( 1 ), File.ReadAllBytes( "save.dat" ) );
    }

    [Theory]
    [InlineData( 0, "Stage01" )]
    [InlineData( 3, "Stage03" )]
    [InlineData( 7, "Stage06" )]
    public void Continue_RereadsTheSaveAndLoadsItsStage( int stage, string scene )
    {
        Start();
        // Written after the title has read its save, so continue must read the file again.
        File.WriteAllBytes( "save.dat", Save( stage ) );
        Program.Do( "continue" );

        Assert.Equal( scene, Scene );
        Assert.Equal( stage, Player_Controller.Stage_ID );
    }

    [Fact]
    public void StageStart_ShowsTheStatusAndHoldsStillForThreeSeconds()
    {
        Start();
        Program.Do( "new" );
        // 148 frames with right held is 2.96 s, still inside the title, so the player has not
        // moved.
        Program.Do( "right 148" );

        Assert.Equal( "ステージ 01", Label( "StageID_Text" ).text );
        // Stage 1 is filled with n + 1 = 2 cakes.
        Assert.Equal( "のこり 02", Label( "CakeNum_Text" ).text );
        Assert.True( Label( "StageTitle_Text" ).enabled );
        Assert.Equal( 0.0f, Pacco.transform.position.x );

        // Four more frames make 152 (3.04 s), after which the title is gone and the stage has
        // started.
        Program.Do( "right 4" );
        Assert.False( Label( "StageTitle_Text" ).enabled );
        Assert.Equal( 1, Player_Controller.StageStartFlag );
    }

    [Fact]
    public void Steering_MovesOneWayAndShowsItsSprite()
    {
        Playing();
        Program.Do( "left 30" );

        Assert.True( Pacco.transform.position.x < 0.0f );
        Assert.Equal( 0.0f, Pacco.transform.position.y );
        Assert.Equal( "Pacco_Left", Sprite );
    }

    [Fact]
    public void Steering_CapsTheSpeedAppliesFrictionAndKeepsToOneAxis()
    {
        Playing();
        // Held straight through Input, so no release comes between the two frames.
        Input.Hold( KeyCode.UpArrow );
        PlayerLoop.RunFrame();
        Rigidbody2D body = Pacco.GetComponent<Rigidbody2D>();
        body.velocity = new Vector2( 20.0f, -30.0f );
        // The second frame starts from a velocity of (20, -30) that is too fast and on both axes.
        PlayerLoop.RunFrame();

        // -30 capped to -12, times the friction, plus the force of 4 for 0.02 s
        Assert.Equal( 0.0f, body.velocity.x );
        Assert.Equal( -12.0f * 0.9875f + 0.08f, body.velocity.y, 4 );
    }

    [Fact]
    public void Steering_TheLaterKeyInTheCodeWins()
    {
        Playing();
        // Keys are never released, so at step i keys 0 to i are all held and the latest one
        // decides the sprite.
        KeyCode[] keys = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow };
        string[]  wins = { "Pacco_Left", "Pacco_Right", "Pacco_Up", "Pacco_Down" };
        for( int i = 0; i < keys.Length; i++ )
        {
            Input.Hold( keys[i] );
            PlayerLoop.RunFrame();
            Assert.Equal( wins[i], Sprite );
        }
    }

    [Fact]
    public void EatingCakes_CountsDownThenClearsSavesAndLoadsTheNextStage()
    {
        Playing();
        // Sixty frames reach the cake at x 2 but not the one at x 4.
        Program.Do( "right 60" );

        Assert.Equal( "のこり 01", Label( "CakeNum_Text" ).text );
        Assert.Single( GameObject.FindGameObjectsWithTag( "Cake" ) );
        Assert.Equal( "Se_Cake", AudioSource.played.Last().name );

        Program.Do( "right 100" );
        Assert.True( Label( "StageClear_Text" ).enabled );
        Assert.Equal( "Se_StageClear", AudioSource.played.Last().name );
        Assert.Equal( 0.0f, Pacco.GetComponent<Rigidbody2D>().velocity.x );
        Assert.Equal( 2, Player_Controller.Stage_ID );
        Assert.Equal( Save( 2 ), File.ReadAllBytes( "save.dat" ) );

        // The next stage loads after 1 to 152 frames.
        Assert.InRange( FramesUntil( "Stage02" ), 1, 152 );
    }

    [Fact]
    public void Ending_SavesTheLastStageAndReturnsToTheTitleAfterTenSeconds()
    {
        // Stage 6 has seven cakes, from x 2 to x 14; 250 frames of right are enough to eat them
        // all.
        Start( Save( 6 ) );
        Program.Do( "continue" );
        Program.Do( "wait 152" );
        Program.Do( "right 250" );
        FramesUntil( "AllStageClear" );

        Assert.Equal( Save( 6 ), File.ReadAllBytes( "save.dat" ) );
        // 500 frames of 0.02 s are ten seconds.
        Assert.InRange( FramesUntil( "TitleScreen" ), 500, 502 );
    }

    [Fact]
    public void Miss_StopsThePlayerThenRestartsTheStage()
    {
        Playing();
        // Stage 1's lower enemy, on pattern 1, swings up and down about y -6 in the player's
        // column.
        Program.Do( "down 150" );

        Assert.True( Label( "Miss_Text" ).enabled );
        Assert.Equal( "Se_Miss", AudioSource.played.Last().name );
        Assert.Equal( "Pacco_Miss_Down", Sprite );
        Assert.Equal( 0.0f, Pacco.GetComponent<Rigidbody2D>().velocity.y );

        // 151 frames bring the restart, which rebuilds the stage with both cakes and the title
        // shown again.
        Program.Do( "wait 151" );
        Assert.Equal( "Stage01", Scene );
        Assert.Equal( 0.0f, Pacco.transform.position.y );
        Assert.Equal( 2, GameObject.FindGameObjectsWithTag( "Cake" ).Length );
        Assert.False( Label( "Miss_Text" ).enabled );
        Assert.True( Label( "StageTitle_Text" ).enabled );
        Assert.Equal( 0, Player_Controller.StageMissFlag );

        // Sliding into the enemy with no key held still shows the miss sprite of the last facing
        GameObject.FindGameObjectsWithTag( "Enemy" )[1].GetComponent<Enemy_Controller>().MoveType = 12;
        Program.Do( "wait 152" );
        // Down is let go after 70 frames, and the player slides on for the 60 frames that follow.
        Program.Do( "down 70" );
        Program.Do( "wait 60" );
        Assert.True( Label( "Miss_Text" ).enabled );
        Assert.Equal( "Pacco_Miss_Down", Sprite );
    }

    [Theory]
    [InlineData( 1 )]
    [InlineData( 2 )]
    [InlineData( 3 )]
    [InlineData( 4 )]
    [InlineData( 5 )]
    [InlineData( 6 )]
    public void Enemies_MoveByTheirPatternAroundTheirStart( int stage )
    {
        Start( Save( stage ) );
        Program.Do( "continue" );
        Program.Do( "wait 200" );

        foreach( GameObject enemy in GameObject.FindGameObjectsWithTag( "Enemy" ) )
        {
            // Swings of 2 or 4 along x or y, then circles of radius 2 or 1 either way round
            int   type  = enemy.GetComponent<Enemy_Controller>().MoveType;
            // The enemy's position was set from the count before the count was stepped, so the
            // expected position uses count - step.
            float count = enemy.GetComponent<Enemy_Controller>().MoveCount;
            // Types 0 to 3 step by 0.02 and types 4 to 7 by 0.04; types 8 and up step by 0.025
            // when even and by -0.025 when odd. For example, type 1 gives y = -6 + 2 sin(last)
            // with x 0.
            float step  = type < 4 ? 0.02f : type < 8 ? 0.04f : type % 2 == 0 ? 0.025f : -0.025f;
            float size  = type < 8 ? ( type / 2 % 2 == 0 ? 2.0f : 4.0f ) : ( type < 10 ? 2.0f : 1.0f );
            float last  = count - step;
            float x     = type >= 8 ? size * MathF.Cos( last ) : type % 2 == 0 ? size * MathF.Sin( last ) : 0.0f;
            float y     = type >= 8 || type % 2 == 1 ? size * MathF.Sin( last ) : 0.0f;

            // The counts of the odd circle types run negative.
            Assert.Equal( Math.Sign( step ), Math.Sign( count ) );
            Assert.Equal( x, enemy.transform.position.x, 3 );
            Assert.Equal( y + ( type % 2 == 0 ? 6.0f : -6.0f ), enemy.transform.position.y, 3 );
        }
    }

    [Fact]
    public void Enemies_StayStillDuringTheTitleAfterAMissAndWithAnUnknownPattern()
    {
        Start();
        Program.Do( "new" );
        Program.Do( "wait 100" );
        GameObject[] enemies = GameObject.FindGameObjectsWithTag( "Enemy" );
        // After 100 frames the stage title is still showing, and the upper enemy is still at its
        // start.
        Assert.Equal( 6.0f, enemies[0].transform.position.y );
        Assert.Equal( 0.0f, enemies[0].transform.position.x );

        // The lower enemy, on pattern 12, waits where it started for the player to run into it
        enemies[1].GetComponent<Enemy_Controller>().MoveType = 12;
        Program.Do( "down 200" );
        Assert.True( Label( "Miss_Text" ).enabled );
        Assert.Equal( -6.0f, enemies[1].transform.position.y );

        // Taken after the miss; the upper enemy moved away from x 0 during play but moves no
        // further.
        float x = enemies[0].transform.position.x;
        Program.Do( "wait 20" );
        Assert.NotEqual( 0.0f, x );
        Assert.Equal( x, enemies[0].transform.position.x );
    }

    [Fact]
    public void BackToTitle_TOnlyWhilePlaying()
    {
        Start();
        Program.Do( "new" );
        // T is new only in the first of its 100 frames, and that frame falls inside the stage
        // title, so it is ignored.
        Program.Do( "t 100" );
        Program.Do( "wait 52" );
        Assert.Equal( "Stage01", Scene );

        Program.Do( "t 1" );
        Assert.Equal( "TitleScreen", Scene );
    }

    [Fact]
    public void Camera_KeepsACentredFourToThreePicture()
    {
        Start();
        (int, int, float, float, float, float)[] windows =
        {
            ( 1920, 1080, 0.125f, 0.0f, 0.75f, 1.0f ),
            ( 600, 800, 0.0f, 0.21875f, 1.0f, 0.5625f ),
            ( 800, 600, 0.0f, 0.0f, 1.0f, 1.0f )
        };
        // At 1920 by 1080, a 4:3 picture is 1440 wide, a fraction of 0.75, centred at x 0.125. At
        // 600 by 800 it is 450 high, 0.5625, at y 0.21875.
        foreach( (int w, int h, float x, float y, float width, float height) in windows )
        {
            Program.Do( $"size {w} {h}" );
            Rect rect = GameObject.Find( "Main Camera" ).GetComponent<Camera>().rect;
            Assert.Equal( ( x, y, width, height ), ( rect.x, rect.y, rect.width, rect.height ) );
        }
    }
}
