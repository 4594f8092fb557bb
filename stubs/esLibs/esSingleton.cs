// Replaces the esLibs code that src/ imports: the singleton bases.
using UnityEngine;

namespace esLibs {

	/// <summary>
	/// A plain singleton, created on first use.
	/// </summary>
	public class esSingleton<T> where T : class, new() {
		private static T _instance;

		public static T instance {
			get {
				if( _instance == null )
					_instance = new T();
				return _instance;
			}
		}
	}

	/// <summary>
	/// A component singleton: the first component to awake becomes the instance and is initialized.
	/// </summary>
	public class esMonoSingleton<T> : MonoBehaviour where T : esMonoSingleton<T> {
		private static T _instance;

		public static T instance { get{ return _instance; } }

		private void Awake() {
			if( _instance != null )
				return;
			_instance = (T)this;
			Init();
		}

		public virtual void Init() {
		}
	}
}
