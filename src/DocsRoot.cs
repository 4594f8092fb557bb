using UnityEngine;
using System.Collections;
using esLibs;

namespace DocsPin {
	/// <summary>
	/// Loads every DocsData under this object on Awake and registers successful ones with
	/// DocsRootInstance by documentId.
	/// </summary>
	public class DocsRoot : MonoBehaviour  {

		/// <summary>
		/// The email.
		/// </summary>
		[SerializeField] [HideInInspector]
		protected string _email;

		/// <summary>
		/// The password.
		/// </summary>
		[SerializeField] [HideInInspector]
		protected string _password;


		/// <summary>
		/// The dont destroy on load.
		/// </summary>
		[HideInInspector] [SerializeField]
		protected bool   _dontDestroyOnLoad = true;

		/// <summary>
		/// The save path.
		/// </summary>
		[HideInInspector] [SerializeField]
		protected string _savePath;

		/// <summary>
		/// The crypto key.
		/// </summary>
		[SerializeField] [HideInInspector]
		protected string _cryptoKey;

		/// <summary>
		/// The use crypto.
		/// </summary>
		[HideInInspector] [SerializeField]
		protected bool _useCrypto = true;

		/// <summary>
		/// The use local file.
		/// </summary>
		[HideInInspector] [SerializeField]
		protected bool _useLocalFile = true;

		/// <summary>
		/// The use force lang.
		/// </summary>
		[HideInInspector] [SerializeField]
		protected bool _useForceLang = false;
		/// <summary>
		/// The force lang.
		/// </summary>
		[SerializeField]
		protected SystemLanguage _forceLang = SystemLanguage.English;

		/// <summary>
		/// The load start delegate.
		/// 리로딩 시작시 호출
		/// </summary>
		[SerializeField]
		private esDelegate _loadStartDelegate = new esDelegate();

		/// <summary>
		/// The load complete delegate.
		/// 리로딩 종료시 호출
		/// </summary>
		[SerializeField]
		private esDelegate _loadEndDelegate = new esDelegate();

		/// <summary>
		/// The loading delegate.
		/// 리로딩 로딩 중일 때 호출
		/// </summary>
		[SerializeField]
		private esDelegate _loadingDelegate = new esDelegate();

		/// <summary>
		/// On load start.
		/// </summary>
		public delegate void onLoadStart ( int totalCount, ArrayList files);

		/// <summary>
		/// On load end.
		/// </summary>
		public delegate void onLoadEnd ( int totalCount, ArrayList successFiles, ArrayList failFiles );

		/// <summary>
		/// On loading.
		/// </summary>
		public delegate void onLoading ( int totalCount, int index, DocsData loadedFile, DocsData willLoadFile);

		#region GET_SET
		public string email { get{ return _email;} set{ _email = value;}}
		public string password { get{ return _password;} set{ _password = value;}}
		public string savePath { get{ return _savePath;} set{ _savePath = value;}}
		public string cryptoKey { get{ return _cryptoKey;} set{ _cryptoKey = value;}}
		public bool dontDestroyOnLoad { get{ return _dontDestroyOnLoad;} set{ _dontDestroyOnLoad = value;}}
		public bool useCrypto { get{ return _useCrypto;} set{ _useCrypto = value;}}
		public bool useLocalFile { get{ return _useLocalFile;} set{ _useLocalFile = value;}}
		public bool useForceLang { get{ return _useForceLang; } set{ _useForceLang = value; } }
		public SystemLanguage forceLang { get{ return _forceLang; } set{ _forceLang = value; } }
		public esDelegate loadStartDelegate {get{ return _loadStartDelegate;}}
		public esDelegate loadEndDelegate {get{ return _loadEndDelegate;}}
		public esDelegate loadingDelegate {get{ return _loadingDelegate;}}
		#endregion

		private void Awake() {
			if( _dontDestroyOnLoad )
				GameObject.DontDestroyOnLoad( this.gameObject );

			// Unknown lets each document pick the language from the global setting unless a forced
			// language is set.
			SystemLanguage lang = SystemLanguage.Unknown;
			if( _useForceLang )
				lang = _forceLang;
			this.awakeLoadAll( lang );
		}

		#region DATA

		/// <summary>
		/// Finds the data.
		/// </summary>
		/// <param name="docName">Document name.</param>
		public static DocsData findData( string docName ) {
			if( string.IsNullOrEmpty(docName) )
				return null;
			
			// Searches every root in the scene; the first document with a matching name wins.
			UnityEngine.Object[] objList = GameObject.FindObjectsOfType(typeof(DocsRoot));
			foreach( UnityEngine.Object obj in objList ){
				DocsRoot docsRoot = (DocsRoot)obj;
				DocsData[] dataComponents = docsRoot.gameObject.GetComponentsInChildren<DocsData>();
				if( dataComponents != null && dataComponents.Length > 0 ){
					foreach( DocsData data in dataComponents ){
						if( docName.Equals(data.documentName) )
							return data;
					}
				}
			}
			
			return null;
		}

		/// <summary>
		/// Finds the document identifier.
		/// </summary>
		/// <returns>The document identifier.</returns>
		/// <param name="docId">Document identifier.</param>
		public static DocsData findDataById( string docId ) {
			if( string.IsNullOrEmpty(docId) )
				return null;
			
			UnityEngine.Object[] objList = GameObject.FindObjectsOfType(typeof(DocsRoot));
			foreach( UnityEngine.Object obj in objList ){
				DocsRoot docsRoot = (DocsRoot)obj;
				DocsData[] dataComponents = docsRoot.gameObject.GetComponentsInChildren<DocsData>();
				if( dataComponents != null && dataComponents.Length > 0 ){
					foreach( DocsData data in dataComponents ){
						if( docId.Equals(data.documentId) )
							return data;
					}
				}
			}
			
			return null;
		}

		/// <summary>
		/// Reloads all data.
		/// </summary>
		public static bool reloadAll ( SystemLanguage lang ) {

			// Always returns true, regardless of how many documents failed.
			UnityEngine.Object[] objList = GameObject.FindObjectsOfType(typeof(DocsRoot));
			foreach( UnityEngine.Object obj in objList ){
				DocsRoot docsRoot = (DocsRoot)obj;
				docsRoot.loadAll( lang );
			}	

			return true;
		}

		/// <summary>
		/// Reloads the data.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="lang">Lang.</param>
		/// <param name="docName">Document name.</param>
		public static DocsData reloadData( SystemLanguage lang, string docName ) {
			if( string.IsNullOrEmpty(docName) )
				return null;

			DocsData ret = null;
			UnityEngine.Object[] objList = GameObject.FindObjectsOfType(typeof(DocsRoot));
			foreach( UnityEngine.Object obj in objList ){
				DocsRoot docsRoot = (DocsRoot)obj;
				DocsData reloaded = docsRoot.reloadDocsData( lang, docName );
				if( ret == null )
					ret = reloaded;
			}
			return ret;
		}

		/// <summary>
		/// Reloads the data by identifier.
		/// </summary>
		/// <returns>The data by identifier.</returns>
		/// <param name="lang">Lang.</param>
		/// <param name="docId">Document identifier.</param>
		public static DocsData reloadDataById( SystemLanguage lang, string docId ) {
			if( string.IsNullOrEmpty(docId) )
				return null;
			
			DocsData ret = null;
			UnityEngine.Object[] objList = GameObject.FindObjectsOfType(typeof(DocsRoot));
			foreach( UnityEngine.Object obj in objList ){
				DocsRoot docsRoot = (DocsRoot)obj;
				DocsData reloaded = docsRoot.reloadDocsDataById( lang, docId );
				if( ret == null )
					ret = reloaded;
			}
			return ret;
		}
		#endregion

		#region LOAD
		/// <summary>
		/// Awakes the load all.
		/// </summary>
		/// <returns><c>true</c>, if load all was awaked, <c>false</c> otherwise.</returns>
		/// <param name="lang">Lang.</param>
		private bool awakeLoadAll( SystemLanguage lang ) {
			DocsData[] dataComponents = this.GetComponentsInChildren< DocsData >();
			if( dataComponents == null || dataComponents.Length <= 0 )
				return false;

			ArrayList childs = new ArrayList();

			// The list is passed to callbacks in the same order the documents are loaded.
			foreach( DocsData childData in dataComponents ) {
				childs.Add( childData );
			}

			//로드 시작을 알림
			onLoadStart loadStartDelegate = _loadStartDelegate.createDelegate<onLoadStart>();

			if( loadStartDelegate != null )
				loadStartDelegate( childs.Count, childs );

			ArrayList loadSuccessFiles = new ArrayList();
			ArrayList loadFailFiles = new ArrayList();
			//export data
			int i = 0;
			DocsData loaded = null;
			onLoading loadingDelegate = _loadingDelegate.createDelegate<onLoading>();

			//자식 데이터들을 로드하고 등록함.
			DocsRootInstance docsRootInstance = this.GetComponent<DocsRootInstance>();
			foreach( DocsData childData in dataComponents ) {
				
				//로딩 진행을 알림
				if( loadingDelegate != null )
					loadingDelegate( childs.Count, i, loaded, childData );

				loaded = childData;
				i++;
				bool ret = childData.loadData( _savePath, _cryptoKey, lang );

				if( !ret ) { //parsing fail

					Debug.Log("Fail........");
					loadFailFiles.Add( childData );

				} else { //add data to instance
					loadSuccessFiles.Add( childData );
					// Without a DocsRootInstance on this object, successful documents are loaded
					// but not registered.
					if( docsRootInstance == null )
						continue;
					// Registration is by documentId; a duplicate or empty id is handled by
					// addData.
					docsRootInstance.addData( childData.documentId, childData );
				}

			}	

			//로딩 종료를 알림
			onLoadEnd loadEndDelegate = _loadEndDelegate.createDelegate<onLoadEnd>();
			if( loadEndDelegate != null )
				loadEndDelegate( childs.Count, loadSuccessFiles, loadFailFiles );
			
			return true;
		}

		/// <summary>
		/// Loads all.
		/// </summary>
		/// <returns><c>true</c>, if all was loaded, <c>false</c> otherwise.</returns>
		/// <param name="lang">Lang.</param>
		private bool loadAll ( SystemLanguage lang ) {
			DocsData[] dataComponents = this.GetComponentsInChildren< DocsData >();
			if( dataComponents == null || dataComponents.Length <= 0 )
				return false;

			//자식 데이터들을 로드하고 등록함.
			DocsRootInstance docsRootInstance = this.GetComponent<DocsRootInstance>();
			foreach( DocsData childData in dataComponents ) {

				// Same load as awakeLoadAll but without any progress callbacks.
				bool ret = childData.loadData( _savePath, _cryptoKey, lang );

				if( ret && docsRootInstance != null )
					docsRootInstance.addData( childData.documentId, childData );

			}	
			
			return true;
		}

		/// <summary>
		/// Reloads the documents data.
		/// </summary>
		/// <returns>The documents data.</returns>
		/// <param name="lang">Lang.</param>
		/// <param name="docName">Document name.</param>
		private DocsData reloadDocsData( SystemLanguage lang, string docName ) {
			DocsData[] dataComponents = this.GetComponentsInChildren< DocsData >();
			if( dataComponents == null || dataComponents.Length <= 0 )
				return null;
			
			//자식 데이터들을 로드하고 등록함.
			DocsRootInstance docsRootInstance = this.GetComponent<DocsRootInstance>();
			foreach( DocsData childData in dataComponents ) {

				// Every document with a matching name is reloaded until one is registered; without
				// a DocsRootInstance all matches reload and null is returned.
				if( docName.Equals(childData.documentName) ) {
					bool ret = childData.loadData( _savePath, _cryptoKey, lang );

					if( !ret ) //도큐먼트를 로드하는데 실패
						return null;

					if( docsRootInstance != null ){
						docsRootInstance.addData( childData.documentId, childData );
						return childData;
					}
				}
			}	
			
			return null;
		}

		/// <summary>
		/// Reloads the documents data by identifier.
		/// </summary>
		/// <returns>The documents data by identifier.</returns>
		/// <param name="lang">Lang.</param>
		/// <param name="docId">Document identifier.</param>
		private DocsData reloadDocsDataById( SystemLanguage lang, string docId ) {
			// Same as reloadDocsData but matches by documentId.
			DocsData[] dataComponents = this.GetComponentsInChildren< DocsData >();
			if( dataComponents == null || dataComponents.Length <= 0 )
				return null;
			
			//자식 데이터들을 로드하고 등록함.
			DocsRootInstance docsRootInstance = this.GetComponent<DocsRootInstance>();
			foreach( DocsData childData in dataComponents ) {

				if( docId.Equals(childData.documentId) ) {
					bool ret = childData.loadData( _savePath, _cryptoKey, lang );
					
					if( !ret ) //도큐먼트를 로드하는데 실패
						return null;
					
					if( docsRootInstance != null ){
						docsRootInstance.addData( childData.documentId, childData );
						return childData;
					}
				}
			}	
			
			return null;
		}

		/// <summary>
		/// Uses all local file.
		/// </summary>
		/// <returns><c>true</c>, if all local file was used, <c>false</c> otherwise.</returns>
		/// <param name="dataComponents">Data components.</param>
		private bool useAllLocalFile ( DocsData[] dataComponents ) {
			// Only the editor checks the flags; players always report true.
			if( Application.platform == RuntimePlatform.WindowsEditor || 
			   Application.platform == RuntimePlatform.OSXEditor ) {

				if( dataComponents == null || dataComponents.Length <= 0 )
					return true;
				
				foreach( DocsData childData in dataComponents ) {
					if( !childData.useLocalFile ) {
						//하나라도 플레이 모드가 아닌게 있다면 1번만 로컬 파일을 못 사용하는 현상이 생기게 됨.
						return false;
					}
				}	
				
				return true;
			}

			return true;
		}
		#endregion

		public void updateDelegateParamters () {
			_loadStartDelegate.updateDelegateParameter<onLoadStart>();
			_loadEndDelegate.updateDelegateParameter<onLoadEnd>();
			_loadingDelegate.updateDelegateParameter<onLoading>();
		}	
	}	
}
