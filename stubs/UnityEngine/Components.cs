// Stand-in for the Unity engine, which is not rebuilt: the components, assets, scenes and UI text
// that src/ calls, written from those callers. Sprites and clips are blank: they have only a name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The whole window until a script sets the viewport
        public Rect rect = new Rect { width = 1.0f, height = 1.0f };
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        // Force gathered for the next physics step
        internal Vector2 force;

        public void AddForce( Vector2 force )
        {
            this.force = this.force + force;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        // Stand-in's own: every clip played, for the host to show
        public static readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot( AudioClip clip, float volumeScale )
        {
            played.Add( clip );
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // The load takes effect when the frame ends
        public static void LoadScene( string sceneName )
        {
            PlayerLoop.pending = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = PlayerLoop.active };
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
