// Replaces the esLibs code that src/ imports: a serialized list of callbacks, as the inspector
// fills it, turned into one delegate.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace esLibs {

	[Serializable]
	public class esDelegate {

		/// <summary>
		/// One callback: the method of that name on the target.
		/// </summary>
		[Serializable]
		public class esDelegateEntry {
			public UnityEngine.Object target;
			public string methodName;
		}

		public List<esDelegateEntry> entries = new List<esDelegateEntry>();

		/// <summary>
		/// The parameter types (names) of the signature the inspector offers methods for.
		/// </summary>
		public List<string> parameterTypes = new List<string>();

		/// <summary>
		/// One T that calls every entry's method on its target in list order, or null when there
		/// is none; an entry whose method doesn't fit T is skipped with a warning.
		/// </summary>
		public T createDelegate<T>() where T : Delegate {
			Delegate ret = null;
			foreach( esDelegateEntry entry in entries ) {
				Delegate callback = null;
				if( entry.target != null && !string.IsNullOrEmpty( entry.methodName ) )
					callback = Delegate.CreateDelegate( typeof(T), entry.target, entry.methodName, false, false );
				if( callback == null ) {
					Debug.LogWarning( string.Format( "{0}.{1} does not fit {2}", entry.target, entry.methodName, typeof(T).Name ) );
					continue;
				}
				ret = Delegate.Combine( ret, callback );
			}
			return ret as T;
		}

		public void updateDelegateParameter<T>() where T : Delegate {
			parameterTypes = typeof(T).GetMethod( "Invoke" ).GetParameters().Select( p => p.ParameterType.Name ).ToList();
		}
	}
}
