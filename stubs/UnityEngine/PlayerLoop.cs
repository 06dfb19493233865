// Stand-in for the Unity engine's player loop, which is not rebuilt: the stand-in's own class, which
// the host calls to start the game and to run it one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject>    objects    = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject>    destroyed  = new List<GameObject>();
        internal static string                       active;
        internal static string                       pending;

        private static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();
        private static Action<string>                    fill;

        // The objects of the active scene, for the host to show
        public static IReadOnlyList<GameObject> Objects
        {
            get { return objects; }
        }

        // Starts the game afresh on a scene, which the host fills by name
        public static void Start( Action<string> fillScene, string sceneName )
        {
            // A new game: no key held, no sound played, a 4:3 window
            fill = fillScene;
            Application.quitting = false;
            Input.ReleaseAll();
            AudioSource.played.Clear();
            Screen.width  = 800;
            Screen.height = 600;

            Load( sceneName );
        }

        // Runs one frame of Time.deltaTime
        public static void RunFrame()
        {
            // Start each behaviour not yet started, in the order they were added
            foreach( MonoBehaviour behaviour in behaviours.ToArray() )
            {
                if( !behaviour.started )
                {
                    behaviour.started = true;
                    Call( behaviour, "Start" );
                }
            }

            // FixedUpdate, then the physics step
            CallAll( "FixedUpdate" );
            Physics();

            // Update, then LateUpdate
            CallAll( "Update" );
            CallAll( "LateUpdate" );

            // The frame's Destroy calls take effect
            foreach( GameObject gone in destroyed )
            {
                objects.Remove( gone );
                behaviours.RemoveAll( b => b.gameObject == gone );
            }
            destroyed.Clear();
            Input.EndFrame();

            // Then the frame's LoadScene
            if( pending != null )
            {
                Load( pending );
            }
        }

        // The old scene's objects go, and the host fills the new one
        private static void Load( string sceneName )
        {
            objects.Clear();
            behaviours.Clear();
            destroyed.Clear();
            touching.Clear();
            pending = null;
            active  = sceneName;

            fill( sceneName );
        }

        // Forces move bodies of mass 1; a body and a sprite that begin to overlap, each a unit
        // square, both get OnCollisionEnter2D
        private static void Physics()
        {
            HashSet<(GameObject, GameObject)> now = new HashSet<(GameObject, GameObject)>();
            foreach( GameObject a in objects.ToArray() )
            {
                Rigidbody2D body = a.GetComponent<Rigidbody2D>();
                if( body == null )
                {
                    continue;
                }

                // The force changes the velocity, and the velocity the position
                body.velocity.x += body.force.x * Time.deltaTime;
                body.velocity.y += body.force.y * Time.deltaTime;
                body.force = Vector2.zero;
                a.transform.position.x += body.velocity.x * Time.deltaTime;
                a.transform.position.y += body.velocity.y * Time.deltaTime;

                // Overlaps that were not there in the last step are new contacts
                foreach( GameObject b in objects.ToArray() )
                {
                    if( b == a || b.GetComponent<SpriteRenderer>() == null
                        || Math.Abs( a.transform.position.x - b.transform.position.x ) >= 1.0f
                        || Math.Abs( a.transform.position.y - b.transform.position.y ) >= 1.0f )
                    {
                        continue;
                    }
                    now.Add( ( a, b ) );
                    if( !touching.Contains( ( a, b ) ) )
                    {
                        Collide( a, b );
                        Collide( b, a );
                    }
                }
            }
            touching = now;
        }

        // Sends OnCollisionEnter2D to the behaviours of one object
        private static void Collide( GameObject target, GameObject other )
        {
            foreach( MonoBehaviour behaviour in behaviours.Where( b => b.gameObject == target ).ToArray() )
            {
                Call( behaviour, "OnCollisionEnter2D", new Collision2D { gameObject = other } );
            }
        }

        private static void CallAll( string method )
        {
            foreach( MonoBehaviour behaviour in behaviours.ToArray() )
            {
                Call( behaviour, method );
            }
        }

        // The engine calls the scripts' private methods by name
        private static void Call( MonoBehaviour behaviour, string method, params object[] args )
        {
            MethodInfo info = behaviour.GetType().GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
            if( info != null )
            {
                // A script's exception is logged, and the other scripts still run
                try
                {
                    info.Invoke( behaviour, BindingFlags.DoNotWrapExceptions, null, args, null );
                }
                catch( Exception exception )
                {
                    Debug.LogException( exception );
                }
            }
        }
    }
}
