using UnityEngine;
using System.Collections;
using esLibs;
using esLibs.Detector;

namespace DocsPin {

	/// <summary>
	/// Holds one document: the main table under DATA_KEY and one table per loaded language, keyed
	/// by the lowercased language name (e.g. "english").
	/// </summary>
	public class DocsData : MonoBehaviour {
		/// <summary>
		/// The data key.
		/// </summary>
		public const string DATA_KEY = "data";

		/// <summary>
		/// The document name.
		/// </summary>
		[UnityEngine.SerializeField] [UnityEngine.HideInInspector]
		protected string _documentName;

		/// <summary>
		/// The document identifier.
		/// </summary>
		[UnityEngine.SerializeField] [UnityEngine.HideInInspector]
		protected string _documentId;

		/// <summary>
		/// The use crypto.
		/// </summary>
		[SerializeField] [HideInInspector]
		protected bool _useCrypto = true;

		/// <summary>
		/// The use local file.
		/// </summary>
		[SerializeField] [HideInInspector]
		protected bool _useLocalFile = true;

		/// <summary>
		/// The auto local save.
		/// </summary>
		[SerializeField] [HideInInspector]
		protected bool _autoLocalSave = true;

		/// <summary>
		/// The dont destroy on load.
		/// </summary>
		[SerializeField] [HideInInspector]
		protected bool _dontDestroyOnLoad = true;

		/// <summary>
		/// The name of the type.
		/// </summary>
		[SerializeField] [HideInInspector]
		protected string _typeName = "type";

		/// <summary>
		/// The name of the key.
		/// 테이블의 각 row의 key값으로 사용될 컬럼의 id
		/// </summary>
		[HideInInspector] [SerializeField]
		protected string _keyName = "id";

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
		/// The localized lang.
		/// </summary>
		protected SystemLanguage _localizedLang = SystemLanguage.Unknown;


		/// <summary>
		/// The Data.
		/// </summary>
		private esHashtable _data = new esHashtable();

		/// <summary>
		/// The load start delegate.
		/// 로드 시작시 호출됨.
		/// </summary>
		[SerializeField]
		private esDelegate _loadStartDelegate = new esDelegate();

		/// <summary>
		/// The load success delegate.
		/// 로드 성공시 실행됨.
		/// </summary>
		[SerializeField]
		private esDelegate _loadSuccessDelegate = new esDelegate();

		/// <summary>
		/// The load fail delegate.
		/// 로드 실패시 실행됨.
		/// </summary>
		[SerializeField]
		private esDelegate _loadFailDelegate = new esDelegate();

		/// <summary>
		/// On load start.
		/// </summary>
		public delegate void onLoadStart (DocsData docsData);

		/// <summary>
		/// On load success.
		/// </summary>
		public delegate void onLoadSuccess (DocsData docsData);

		/// <summary>
		/// On load fail.
		/// </summary>
		public delegate void onLoadFail (DocsData docsData);

		#region GET_SET
		public string documentName { get{ return _documentName;} set{ _documentName = value;}}
		public string documentId { get{ return _documentId;} set{ _documentId = value;}}
		public bool useCrypto { get{ return _useCrypto;} set{ _useCrypto = value;}}
		public bool useLocalFile { get{ return _useLocalFile;} set{ _useLocalFile = value;}}
		public bool autoLocalSave { get{ return _autoLocalSave;} set{ _autoLocalSave = value;}}
		public bool dontDestroyOnLoad { get{ return _dontDestroyOnLoad;} set{ _dontDestroyOnLoad = value;}}
		public string typeName { get{ return _typeName;} set{ _typeName = value;}}
		public string keyName { get{ return _keyName;} set{ _keyName = value;}}
		public bool useForceLang { get{ return _useForceLang; } set{ _useForceLang = value; } }
		public SystemLanguage forceLang { get{ return _forceLang; } set{ _forceLang = value; } }
		public SystemLanguage localizedLang { get{ return _localizedLang; } }
		public esHashtable data { get{ return _data;} }
		public esDelegate loadStartDelegate { get{ return _loadStartDelegate;} }
		public esDelegate loadSuccessDelegate { get{ return _loadSuccessDelegate;} }
		public esDelegate loadFailDelegate { get{ return _loadFailDelegate;} }
		#endregion

		private void Awake() {
			onAwake ();
		}

		public virtual void onAwake(){
			if( _dontDestroyOnLoad ) {
				GameObject.DontDestroyOnLoad( this.gameObject );
			}
		}

		/// <summary>
		/// Get the specified rowId and colId.
		/// </summary>
		/// <param name="rowId">Row identifier.</param>
		/// <param name="colId">Col identifier.</param>
		public T	get<T> ( string rowId, string colId ){

			// Lookup falls back to the localized table whenever the main table has no value for
			// the cell; for value types a default such as 0 is not null, so the fallback only
			// applies to reference types.
			T ret = default(T);
			esHashtable tableData = this.getData();
			if( tableData == null )
				return ret;

			if( tableData is esSheetHashtable )
			{
				// Sheet tables take row and column together; plain tables are a row hashtable
				// holding column values.
				ret = ((esSheetHashtable)tableData).get<T>(rowId, colId);
				if( ret != null)
					return ret;

				return getLocalize<T>(rowId, colId);
			}

			// A missing row in the main table returns default without trying the localized table.
			esHashtable tableRowData = tableData.get<esHashtable>(rowId);
			if( tableRowData == null )
				return ret;

			ret = tableRowData.get<T>(colId);
			if( ret != null)
				return ret;

			return getLocalize<T>(rowId, colId);
		}

		/// <summary>
		/// Gets the localize.
		/// </summary>
		/// <returns>The localize.</returns>
		/// <param name="rowId">Row identifier.</param>
		/// <param name="colId">Col identifier.</param>
		public T	getLocalize<T> ( string rowId, string colId ){
			T ret = default(T);
			esHashtable tableLocalizeData = getLocalizeData();

			if( tableLocalizeData == null )
				return ret;

			// No further fallback here: a missing localized cell returns default.
			if( tableLocalizeData is esSheetHashtable )
				return ((esSheetHashtable)tableLocalizeData).get<T>(rowId, colId);

			esHashtable tableLocalizeRowData = tableLocalizeData.get<esHashtable>(rowId);
			if( tableLocalizeRowData == null )
				return ret;

			return tableLocalizeRowData.get<T>(colId);
		}
		#region Data

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns>The row count.</returns>
		public int getRowCount(){
			return getRowCount(getData());
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns>The row count.</returns>
		/// <param name="key">Key.</param>
		public int getRowCount( string key ){
			// The key here is a top-level entry such as DATA_KEY or a lowercased language name,
			// not a row id.
			if( _data == null )
				return 0;
			return getRowCount( _data.get<esHashtable>(key) );
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns>The row count.</returns>
		public int getLocalizeRowCount(){
			return getRowCount(getLocalizeData());
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns>The row count.</returns>
		/// <param name="lang">Lang.</param>
		public int getLocalizeRowCount( SystemLanguage lang ){
			// Reads whichever language table is stored, not only the current one; an unloaded
			// language gives 0.
			return getRowCount(lang.ToString().ToLower());
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns>The row count.</returns>
		/// <param name="table">Table.</param>
		public int getRowCount ( esHashtable table ){
			if( table == null)
				return 0;
			return table.getRowCount();
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns>The row count.</returns>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		public int getRowCount ( string categoryColId, object categoryValue ) {
			return getRowCount( getData(), categoryColId, categoryValue );
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns>The row count.</returns>
		/// <param name="key">Key.</param>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		public int getRowCount ( string key, string categoryColId, object categoryValue ) {
			if( _data == null )
				return 0;
			return getRowCount( _data.get<esHashtable>(key), categoryColId, categoryValue );
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns>The row count.</returns>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		public int getLocalizeRowCount ( string categoryColId, object categoryValue ) {
			return getRowCount( getLocalizeData(), categoryColId, categoryValue );
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns>The row count.</returns>
		/// <param name="lang">Lang.</param>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		public int getLocalizeRowCount ( SystemLanguage lang, string categoryColId, object categoryValue ) {
			return getRowCount( lang.ToString().ToLower(), categoryColId, categoryValue );
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <returns>The row count.</returns>
		/// <param name="table">Table.</param>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		public int getRowCount ( esHashtable table, string categoryColId, object categoryValue ) {
			if( table == null)
				return 0;
			return table.getRowCount( categoryColId, categoryValue );
		}

		/// <summary>
		/// Gets the row key list.
		/// </summary>
		/// <returns>The row key list.</returns>
		public ArrayList getRowKeyList () {
			ArrayList ret = new ArrayList();
			getRowKeyList( getData(), ref ret );
			return ret;
		}

		/// <summary>
		/// Gets the localize row key list.
		/// </summary>
		/// <returns>The localize row key list.</returns>
		public ArrayList getLocalizeRowKeyList() {
			ArrayList ret = new ArrayList();
			getRowKeyList( getLocalizeData(), ref ret );
			return ret;
		}

		/// <summary>
		/// Gets the localize row key list.
		/// </summary>
		/// <returns>The localize row key list.</returns>
		/// <param name="lang">Lang.</param>
		public ArrayList getLocalizeRowKeyList ( SystemLanguage lang ) {
			if( _data == null )
				return null;
			string key = lang.ToString().ToLower();
			ArrayList ret = new ArrayList();
			getRowKeyList( _data.get<esHashtable>(key), ref ret );
			return ret;
		}

		/// <summary>
		/// Gets the row key list.
		/// </summary>
		/// <returns>The row key list.</returns>
		/// <param name="table">Table.</param>
		/// <param name="list">List.</param>
		public void getRowKeyList ( esHashtable table, ref ArrayList list ) {
			// The caller's list is cleared first, so on a null table it comes back empty rather
			// than stale.
			list.Clear();

			if( table == null )
				return;
			
			// Replaces the caller's reference with the table's own list; the cleared list passed
			// in is then discarded.
			list = table.getRowKeyList();
		}

		/// <summary>
		/// Gets the row key list.
		/// </summary>
		/// <returns>The row key list.</returns>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		public ArrayList getRowKeyList ( string categoryColId, object categoryValue ) {
			return getRowKeyList( getData(), categoryColId, categoryValue );
		}

		/// <summary>
		/// Gets the localize row key list.
		/// </summary>
		/// <returns>The localize row key list.</returns>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		public ArrayList getLocalizeRowKeyList ( string categoryColId, object categoryValue ) {
			return getRowKeyList( getLocalizeData(), categoryColId, categoryValue );
		}

		/// <summary>
		/// Gets the localize row key list.
		/// </summary>
		/// <returns>The localize row key list.</returns>
		/// <param name="lang">Lang.</param>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		public ArrayList getLocalizeRowKeyList ( SystemLanguage lang, string categoryColId, object categoryValue ) {
			if( _data == null )
				return null;
			string key = lang.ToString().ToLower();
			return getRowKeyList( _data.get<esHashtable>(key), categoryColId, categoryValue );
		}

		/// <summary>
		/// Gets the row key list.
		/// </summary>
		/// <returns>The row key list.</returns>
		/// <param name="table">Table.</param>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		public ArrayList getRowKeyList ( esHashtable table, string categoryColId, object categoryValue ) {
			// Unlike the no-filter overload, a null table yields null here, not an empty list.
			if( table == null )
				return null;
			return table.getRowKeyList( categoryColId, categoryValue );
		}

		/// <summary>
		/// Gets the row key list order.
		/// </summary>
		/// <returns>The row key list order.</returns>
		/// <param name="orderColId">Order col identifier.</param>
		/// <param name="asc">If set to <c>true</c> asc.</param>
		public ArrayList getRowKeyListOrder( string orderColId, bool asc ) {
			return getRowKeyListOrder( getData(), orderColId, asc );
		}

		/// <summary>
		/// Gets the localize row key list order.
		/// </summary>
		/// <returns>The localize row key list order.</returns>
		/// <param name="orderColId">Order col identifier.</param>
		/// <param name="asc">If set to <c>true</c> asc.</param>
		public ArrayList getLocalizeRowKeyListOrder( string orderColId, bool asc ) {
			return getRowKeyListOrder( getLocalizeData(), orderColId, asc );
		}

		/// <summary>
		/// Gets the localize row key list order.
		/// </summary>
		/// <returns>The localize row key list order.</returns>
		/// <param name="lang">Lang.</param>
		/// <param name="orderColId">Order col identifier.</param>
		/// <param name="asc">If set to <c>true</c> asc.</param>
		public ArrayList getLocalizeRowKeyListOrder ( SystemLanguage lang, string orderColId, bool asc ) {
			if( _data == null )
				return null;
			string key = lang.ToString().ToLower();
			return getRowKeyListOrder( _data.get<esHashtable>(key), orderColId, asc );
		}

		/// <summary>
		/// Gets the row key list order.
		/// </summary>
		/// <returns>The row key list order.</returns>
		/// <param name="table">Table.</param>
		/// <param name="orderColId">Order col identifier.</param>
		/// <param name="asc">If set to <c>true</c> asc.</param>
		public ArrayList getRowKeyListOrder( esHashtable table, string orderColId, bool asc ) {
			if( table == null )
				return null;
			return table.getRowKeyListOrder( orderColId, asc );
		}

		/// <summary>
		/// Gets the row key list order.
		/// </summary>
		/// <returns>The row key list order.</returns>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		/// <param name="orderColId">Order col identifier.</param>
		/// <param name="asc">If set to <c>true</c> asc.</param>
		public ArrayList getRowKeyListOrder( string categoryColId, object categoryValue, string orderColId, bool asc ) {
			return getRowKeyListOrder( getData(), categoryColId, categoryValue, orderColId, asc );
		}

		/// <summary>
		/// Gets the localize row key list order.
		/// </summary>
		/// <returns>The localize row key list order.</returns>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		/// <param name="orderColId">Order col identifier.</param>
		/// <param name="asc">If set to <c>true</c> asc.</param>
		public ArrayList getLocalizeRowKeyListOrder( string categoryColId, object categoryValue, string orderColId, bool asc ) {
			return getRowKeyListOrder( getLocalizeData(), categoryColId, categoryValue, orderColId, asc );
		}

		/// <summary>
		/// Gets the localize row key list order.
		/// </summary>
		/// <returns>The localize row key list order.</returns>
		/// <param name="lang">Lang.</param>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		/// <param name="orderColId">Order col identifier.</param>
		/// <param name="asc">If set to <c>true</c> asc.</param>
		public ArrayList getLocalizeRowKeyListOrder ( SystemLanguage lang, string categoryColId, object categoryValue, string orderColId, bool asc ) {
			if( _data == null )
				return null;
			string key = lang.ToString().ToLower();
			return getRowKeyListOrder( _data.get<esHashtable>(key), categoryColId, categoryValue, orderColId, asc );
		}

		/// <summary>
		/// Gets the row key list order.
		/// </summary>
		/// <returns>The row key list order.</returns>
		/// <param name="table">Table.</param>
		/// <param name="categoryColId">Category col identifier.</param>
		/// <param name="categoryValue">Category value.</param>
		/// <param name="orderColId">Order col identifier.</param>
		/// <param name="asc">If set to <c>true</c> asc.</param>
		public ArrayList getRowKeyListOrder( esHashtable table, string categoryColId, object categoryValue, string orderColId, bool asc ) {
			if( table == null )
				return null;
			return table.getRowKeyListOrder( categoryColId, categoryValue, orderColId, asc );
		}
		#endregion

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns>The data.</returns>
		public esHashtable getData() {
			if( _data == null )
				return null;
			// The main table lives under DATA_KEY; returns null before any load.
			return _data.get<esHashtable>( DATA_KEY );
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="key">Key.</param>
		protected esHashtable getData( string key ) {
			if( string.IsNullOrEmpty(key) )
				return null;
			esHashtable tableList = getData();
			if( tableList == null )
				return null;
			return tableList.get<esHashtable>( key );
		}

		/// <summary>
		/// Gets the localize data.
		/// </summary>
		/// <returns>The localize data.</returns>
		public esHashtable getLocalizeData() {
			if( _data == null )
				return null;
			// With useForceLang the forced language is used even if a different language was
			// loaded.
			return _data.get<esHashtable>( getLocalizedLangString() );
		}

		/// <summary>
		/// Gets the localize data.
		/// </summary>
		/// <returns>The localize data.</returns>
		/// <param name="key">Key.</param>
		protected esHashtable getLocalizeData( string key ) {
			if( string.IsNullOrEmpty(key) )
				return null;
			esHashtable tableList = getLocalizeData();
			if( tableList == null )
				return null;
			return tableList.get<esHashtable>( key );
		}

		/// <summary>
		/// Loads the data.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="path">Path.</param>
		/// <param name="cryptoKey">Crypto key.</param>
		/// <param name="language">Language.</param>
		public bool loadData( string path, string cryptoKey, SystemLanguage language ) {

			// Any load marks the document as file-backed.
			_useLocalFile = true;

			//load start 호출
			onLoadStart startDelegate = _loadStartDelegate.createDelegate<onLoadStart>();
			if( startDelegate != null )
				startDelegate( this );

			// Exactly one of the success or fail callbacks runs after the start callback.
			bool ret = loadDataByFile( path, cryptoKey, _documentName, language );

			if( ret ){ //load complete
				// A read that returns nothing counts as failure even though loadDataByFile
				// reported true.
				if( _data == null || _data.Count <= 0 ) {
					ret = false;
				}
			}

			if( ret ){
				//success 호출
				onLoadSuccess successDelegate = _loadSuccessDelegate.createDelegate<onLoadSuccess>();
				if( successDelegate != null )
					successDelegate( this );


			}else{
				//fail 호출
				onLoadFail failDelegate = _loadFailDelegate.createDelegate<onLoadFail>();
				if( failDelegate != null )
					failDelegate( this );

			}

			return ret;
		}

		/// <summary>
		/// Loads the data by file.
		/// </summary>
		/// <returns><c>true</c>, if data by file was loaded, <c>false</c> otherwise.</returns>
		/// <param name="path">Path.</param>
		/// <param name="cryptoKey">Crypto key.</param>
		/// <param name="wsName">Ws name.</param>
		/// <param name="language">Language.</param>
		private bool loadDataByFile( string path, string cryptoKey, string wsName, SystemLanguage language ) {
			// An invalid key becomes null, which the reader receives in place of a key.
			string key = getCryptoKey( cryptoKey );
			esJsonReader reader = new esJsonReader(path, wsName, key);
			//default language data
			esHashtable datas = reader.readHashtable();
			// A missing main file leaves the previous main table in place instead of clearing it.
			if( datas != null ){
				if( _data == null )
					_data = new esHashtable();
				_data.add( DATA_KEY, datas );
			}

			// The localized file name is the document name plus "_" and the language, e.g.
			// "items_korean".
			string localizedLang = getDefaultLocalizedLangString(language);

			//localizedData
			reader.name = getLocalizeDataKey( wsName, localizedLang );
			esHashtable localizedDatas = reader.readHashtable();
			if( localizedDatas == null ){ //기본 언어 파일을 못 찾았다면 문서에 설정된 기본 언어로 로드한다.
				// Falls back to the document's default language and also switches the global
				// localize language to it.
				localizedLang = esLocalizeLang.instance.getDefaultLanguage();
				reader.name = getLocalizeDataKey( wsName, localizedLang );
				localizedDatas = reader.readHashtable();
				if( localizedDatas == null ){ //이건 정말 읽을 수 없는 파일.
					// Returns true even with no localized data; loadData then fails only if
					// nothing at all was stored.
					return true;
				}

				esLocalizeLang.instance.setLocalizeLanguage( localizedLang );
				_localizedLang = esLocalizeLang.instance.defaultLang;
			} else {
				_localizedLang = getDefaultLocalizedLang(language);
			}
			// Not guarded like the main table: if the main file was missing and _data were null
			// this would throw, but _data starts non-null.
			_data.add( localizedLang, localizedDatas );

			return true;
		}

		/// <summary>
		/// Saves the by docs.
		/// </summary>
		/// <returns><c>true</c>, if by docs was saved, <c>false</c> otherwise.</returns>
		/// <param name="docs">Docs.</param>
		/// <param name="path">Path.</param>
		/// <param name="cryptoKey">Crypto key.</param>
		/// <param name="wsName">Ws name.</param>
		/// <param name="save">If set to <c>true</c> save.</param>
		/// <param name="language">Language.</param>
		public bool	saveByDocs( esHashtable docs, string path, string cryptoKey, string wsName, bool save, SystemLanguage language ) {
			// Replaces all loaded data with the given table, including all language entries.
			_data = docs;

			if( _data == null )
				return false;
			
			// If the requested language is absent, the global default language becomes current, as
			// in loading.
			if( !_data.ContainsKey( getDefaultLocalizedLangString(language) ) ) {
				string localizedLang = esLocalizeLang.instance.getDefaultLanguage();
				esLocalizeLang.instance.setLocalizeLanguage( localizedLang );
				_localizedLang = esLocalizeLang.instance.defaultLang;
			} else {
				_localizedLang = getDefaultLocalizedLang(language);
			}
			
			if( !save )
				return true;
			return saveData( path, cryptoKey, wsName );
		}

		/// <summary>
		/// Saves the data.
		/// </summary>
		/// <returns><c>true</c>, if data was saved, <c>false</c> otherwise.</returns>
		/// <param name="path">Path.</param>
		/// <param name="cryptoKey">Crypto key.</param>
		/// <param name="wsName">Ws name.</param>
		private bool saveData( string path, string cryptoKey, string wsName ) {
			if( _data == null )
				return false;
			string key = getCryptoKey( cryptoKey );
			// Writes one file per top-level entry: DATA_KEY to wsName, each language to
			// wsName_lang.
			foreach(System.Collections.DictionaryEntry data in _data)	{
				string keyName = (string)data.Key;
				if( string.IsNullOrEmpty(keyName) )
					continue;
				string fileName = wsName;
				if( !keyName.Equals(DATA_KEY) )
					fileName = getLocalizeDataKey( fileName, keyName );
				esJsonWriter writer = new esJsonWriter( path, fileName, key);
				writer.writeHashtable( _data.get<esHashtable>(keyName) );
			}
			
			return true;
		}

		/// <summary>
		/// Gets the localize data key.
		/// </summary>
		/// <returns>The localize data key.</returns>
		/// <param name="name">Name.</param>
		/// <param name="lang">Lang.</param>
		private string getLocalizeDataKey (string name, string lang) {
			return name + "_" + lang;
		}

		/// <summary>
		/// Gets the crypto key.
		/// </summary>
		/// <returns>The crypto key.</returns>
		/// <param name="cryptoKey">Crypto key.</param>
		private string getCryptoKey( string cryptoKey ) {
			if( !_useCrypto )
				return null;
			if( string.IsNullOrEmpty(cryptoKey) )
				return null;
			// Only 32-character keys are used; any other length silently disables encryption.
			if( cryptoKey.Length != 32 )
				return null;
			return cryptoKey;
		}


		/// <summary>
		/// Gets the default localized lang string.
		/// </summary>
		/// <returns>The default localized lang string.</returns>
		/// <param name="language">Language.</param>
		protected string getDefaultLocalizedLangString(SystemLanguage language) {
			// A forced language overrides both the argument and the global setting.
			if( _useForceLang )
				return _forceLang.ToString().ToLower();

			// Unknown means use the language currently set in esLocalizeLang.
			if( language == SystemLanguage.Unknown )
				return esLocalizeLang.instance.getLocalizeLanguage();
			else
				return language.ToString().ToLower();
		}

		/// <summary>
		/// Gets the default localized lang.
		/// </summary>
		/// <returns>The default localized lang.</returns>
		/// <param name="language">Language.</param>
		protected SystemLanguage getDefaultLocalizedLang(SystemLanguage language) {
			if( _useForceLang )
				return _forceLang;

			if( language == SystemLanguage.Unknown )
				return esLocalizeLang.instance.localizeLang;
			else
				return language;
		}

		/// <summary>
		/// Gets the localized lang string.
		/// </summary>
		/// <returns>The localized lang string.</returns>
		protected string getLocalizedLangString() {
			if( !_useForceLang )
				return  _localizedLang.ToString().ToLower();
			return _forceLang.ToString().ToLower();
		}

		/// <summary>
		/// Gets the localized lang.
		/// </summary>
		/// <returns>The localized lang.</returns>
		public SystemLanguage getLocalizedLang() {
			if( !_useForceLang )
				return _localizedLang;
			return _forceLang;
		}

		/// <summary>
		/// Call after editing the serialized callback lists so their stored signatures match the
		/// delegate types.
		/// </summary>
		public void updateDelegateParamters () {
			_loadStartDelegate.updateDelegateParameter<onLoadStart>();
			_loadSuccessDelegate.updateDelegateParameter<onLoadSuccess>();
			_loadFailDelegate.updateDelegateParameter<onLoadFail>();
		}
	}
}
