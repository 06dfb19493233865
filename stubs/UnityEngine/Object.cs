// Stand-in for the Unity engine, which is not rebuilt: the objects and components that src/ calls,
// written from those callers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Marks a game object to go when the frame ends
        public static void Destroy( Object obj )
        {
            PlayerLoop.destroyed.Add( obj as GameObject );
        }
    }

    public class GameObject : Object
    {
        public string    tag       = "Untagged";
        public Transform transform = new Transform();

        private readonly List<Component> components = new List<Component>();

        // Stand-in's own: a new object goes into the active scene
        public GameObject( string name )
        {
            this.name = name;
            PlayerLoop.objects.Add( this );
        }

        // Stand-in's own: adds a component; a behaviour joins the player loop
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add( component );
            if( component is MonoBehaviour behaviour )
            {
                PlayerLoop.behaviours.Add( behaviour );
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool CompareTag( string tag )
        {
            return this.tag == tag;
        }

        // The first object of the scene with that name
        public static GameObject Find( string name )
        {
            return PlayerLoop.objects.FirstOrDefault( o => o.name == name );
        }

        public static GameObject[] FindGameObjectsWithTag( string tag )
        {
            return PlayerLoop.objects.Where( o => o.tag == tag ).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Whether the player loop has called Start
        internal bool started;
    }

    public class Transform
    {
        public Vector3 position;
    }
}
