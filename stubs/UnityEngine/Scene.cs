// A plain stand-in for the Unity engine, which these machines lack: one scene of GameObjects that
// is never unloaded, their components, and the Awake / Start life cycle that Unity runs on them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// The base of everything in the scene.
	/// </summary>
	public class Object {
		/// <summary>
		/// Every component of the scene, in the order it was added.
		/// </summary>
		internal static readonly List<Component> _allComponents = new List<Component>();

		public string name { get; set; }

		/// <summary>
		/// Every component of the type (subclasses included) on an object active in the hierarchy.
		/// </summary>
		public static Object[] FindObjectsOfType( Type type ) {
			return _allComponents.FindAll( c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy ).ToArray();
		}

		/// <summary>
		/// The first of FindObjectsOfType, or null.
		/// </summary>
		public static Object FindObjectOfType( Type type ) {
			Object[] found = FindObjectsOfType( type );
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// The stand-in has one scene that is never unloaded, so this changes nothing.
		/// </summary>
		public static void DontDestroyOnLoad( Object target ) {
		}
	}

	/// <summary>
	/// An object of the scene holding components.
	/// </summary>
	public class GameObject : Object {
		private readonly List<Component> _components = new List<Component>();
		private readonly Transform _transform = new Transform();
		private bool _activeSelf = true;

		public GameObject( string name ) {
			this.name = name;
			attach( _transform );
		}

		public Transform transform { get{ return _transform; } }
		public bool activeSelf { get{ return _activeSelf; } }
		public bool activeInHierarchy {
			get{ return _activeSelf && ( _transform.parent == null || _transform.parent.gameObject.activeInHierarchy ); }
		}

		/// <summary>
		/// Adds a component; on an object active in the hierarchy it gets Awake, then Start, at once.
		/// </summary>
		public T AddComponent<T>() where T : Component {
			T component = (T)Activator.CreateInstance( typeof(T) );
			attach( component );
			if( activeInHierarchy )
				wake( new Component[] { component } );
			return component;
		}

		public T GetComponent<T>() {
			foreach( Component component in _components ) {
				if( component is T found )
					return found;
			}
			return default(T);
		}

		/// <summary>
		/// This object's components, then its descendants' depth-first, on active objects only.
		/// </summary>
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			collect( found );
			return found.ToArray();
		}

		/// <summary>
		/// Sets the object active; when that makes it active in the hierarchy, every component
		/// below it that has not awoken gets Awake, then every one that has not started gets Start.
		/// </summary>
		public void SetActive( bool value ) {
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if( !wasActive && activeInHierarchy )
				wake( GetComponentsInChildren<Component>() );
		}

		private void attach( Component component ) {
			component.gameObject = this;
			component.name = name;
			_components.Add( component );
			_allComponents.Add( component );
		}

		private void collect<T>( List<T> found ) {
			if( !activeInHierarchy )
				return;
			foreach( Component component in _components ) {
				if( component is T item )
					found.Add( item );
			}
			foreach( Transform child in _transform._children )
				child.gameObject.collect( found );
		}

		private static void wake( Component[] components ) {
			foreach( Component component in components ) {
				if( component._awoken )
					continue;
				component._awoken = true;
				invoke( component, "Awake" );
			}
			foreach( Component component in components ) {
				if( component._started )
					continue;
				component._started = true;
				invoke( component, "Start" );
			}
		}

		/// <summary>
		/// Calls the most derived declaration of the message, of any visibility, with no parameters.
		/// </summary>
		private static void invoke( Component component, string message ) {
			for( Type type = component.GetType(); type != null; type = type.BaseType ) {
				MethodInfo method = type.GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null );
				if( method != null ) {
					method.Invoke( component, BindingFlags.DoNotWrapExceptions, null, null, null );
					return;
				}
			}
		}
	}

	/// <summary>
	/// A part of a GameObject.
	/// </summary>
	public class Component : Object {
		internal bool _awoken;
		internal bool _started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get{ return gameObject.transform; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	/// <summary>
	/// The place of a GameObject in the hierarchy.
	/// </summary>
	public class Transform : Component {
		internal readonly List<Transform> _children = new List<Transform>();

		public Transform parent { get; private set; }

		public void SetParent( Transform newParent ) {
			if( parent != null )
				parent._children.Remove( this );
			parent = newParent;
			if( parent != null )
				parent._children.Add( this );
		}
	}

	/// <summary>
	/// The base of the scripts that a scene holds.
	/// </summary>
	public class MonoBehaviour : Component {
	}
}
