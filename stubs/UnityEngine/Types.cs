// Stand-in for the Unity engine, which is not rebuilt: the values, maths, input, screen and clock
// that src/ calls, written from those callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2( float x, float y )
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2( 0.0f, 0.0f ); }
        }

        public static Vector2 operator +( Vector2 a, Vector2 b )
        {
            return new Vector2( a.x + b.x, a.y + b.y );
        }

        public static implicit operator Vector3( Vector2 v )
        {
            return new Vector3 { x = v.x, y = v.y };
        }

        public static implicit operator Vector2( Vector3 v )
        {
            return new Vector2( v.x, v.y );
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public void Set( float x, float y, float width, float height )
        {
            this.x      = x;
            this.y      = y;
            this.width  = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Sin( float f )
        {
            return (float)Math.Sin( f );
        }

        public static float Cos( float f )
        {
            return (float)Math.Cos( f );
        }
    }

    public static class Screen
    {
        // The setters are the stand-in's own: the host sets the window's size
        public static int width  { get; set; }
        public static int height { get; set; }
    }

    public static class Time
    {
        // Every frame of the stand-in's player loop lasts 0.02 s
        public static float deltaTime
        {
            get { return 0.02f; }
        }
    }

    public enum KeyCode
    {
        LeftArrow,
        RightArrow,
        UpArrow,
        DownArrow,
        T
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey( KeyCode key )
        {
            return held.Contains( key );
        }

        // True only in the frame the key went down
        public static bool GetKeyDown( KeyCode key )
        {
            return down.Contains( key );
        }

        // Stand-in's own: the host holds a key down
        public static void Hold( KeyCode key )
        {
            if( held.Add( key ) )
            {
                down.Add( key );
            }
        }

        // Stand-in's own: the host lets every key go
        public static void ReleaseAll()
        {
            held.Clear();
            down.Clear();
        }

        // A key that went down is no longer new once the frame ends
        internal static void EndFrame()
        {
            down.Clear();
        }
    }

    public static class Application
    {
        // Stand-in's own: set once the game asks to quit, for the host to end it
        public static bool quitting;

        public static void Quit()
        {
            quitting = true;
        }
    }

    public static class Debug
    {
        // The engine logs a script's exception to its console and goes on with the frame
        public static void LogException( Exception exception )
        {
            Console.Error.WriteLine( exception.GetType().Name + ": " + exception.Message );
        }
    }
}
