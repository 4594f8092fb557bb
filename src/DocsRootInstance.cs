/*
 * Keeps a registry of DocsData keyed by document id, which DocsRoot fills after each successful
 * load; once Init runs, the singleton's object survives scene loads.
 */
using UnityEngine;
using esLibs;

namespace DocsPin {
	public class DocsRootInstance : esMonoSingleton<DocsRootInstance> {

		private esHashtable _allData;

		#region IEsMonoSingleton implementation
		public override void Init (){
			base.Init ();

			GameObject.DontDestroyOnLoad( this.gameObject );
		}
		#endregion

		public void addData( string docsId, DocsData data ) {
			if( data == null || string.IsNullOrEmpty(docsId) )
				return;

			// The table is created lazily, so getData returns null until the first valid addData.
			if( _allData == null )
				_allData = new esHashtable();

			_allData.add( docsId, data );

			Debug.LogWarning( docsId );

			return;
		}

		public DocsData getData ( string docsId ) {
			if( _allData == null || string.IsNullOrEmpty(docsId) )
				return null;
			return _allData.get<DocsData>(docsId);
		}
	}
}
