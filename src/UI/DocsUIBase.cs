/*
 * Reads a value from a DocsData table by row and column id and passes it to an overridable
 * setValue(object) for display. The table can be assigned directly, or it is found on first use
 * through DocsRoot.findDataById from its stored id. Each lookup reads a plain or a localized cell.
 * When string formatting is on, a second table supplies a format string whose placeholders are
 * filled by the value, or by each item of an ArrayList value; otherwise an ArrayList is reduced to
 * one item by arrayIndex. Start triggers the first display, and updateValue repeats it on demand.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Linq;

namespace DocsPin.UI
{
	public class DocsUIBase : MonoBehaviour
	{
		/// <summary>
		/// Returned in place of a missing value, so subclasses get an empty string rather than null
		/// from getValue.
		/// </summary>
		private const string DEFAULT_STRING = "";
		
		[SerializeField][HideInInspector]DocsData _docsData;
		[SerializeField][HideInInspector]string _docsDataId = null;
		[SerializeField][HideInInspector]string _rowId;
		[SerializeField][HideInInspector]string _colId;
		[SerializeField][HideInInspector]bool _localized;
		/// <summary>
		/// The default of -1 is clamped to the first item by getNormalValue.
		/// </summary>
		[HideInInspector][SerializeField]int _arrayIndex = -1;
		[SerializeField][HideInInspector]SystemLanguage _testLang = SystemLanguage.Unknown;
		[HideInInspector][SerializeField]bool _useStringFormat = false;
		[SerializeField][HideInInspector]DocsData _fmtDocsData;
		[HideInInspector][SerializeField]string _fmtDocsDataId = null;
		[HideInInspector][SerializeField]string _fmtRowId;
		[HideInInspector][SerializeField]string _fmtColId;
		[SerializeField][HideInInspector]bool _fmtLocalized;
		[HideInInspector][SerializeField]SystemLanguage _fmtTestLang = SystemLanguage.Unknown;
	
#region Public Getter / Setter
		public DocsData docsData
		{
			get
			{
				return _docsData;
			}
			// Keeps _docsDataId in step with the reference, so setDocsDataById can resolve the
			// same table from the id whenever _docsData is null.
			set
			{
				_docsData = value;
				if(_docsData != null) {
					_docsDataId = _docsData.documentId;
				}
				else {
					_docsDataId = null;
				}
			}
		}

		public string docsDataId {
			get { return _docsDataId; }
			set {
				_docsDataId = value;
			}
		}

		public string rowId {
			get {
				return _rowId;
			}
			set {
				_rowId = value;
			}
		}
		public string colId {
			get {
				return _colId;
			}
			set {
				_colId = value;
			}
		}
		public bool localized {
			get {
				return _localized;
			}
			set {
				_localized = value;
			}
		}
		public int arrayIndex {
			get {
				return _arrayIndex;
			}
			set {
				_arrayIndex = value;
			}
		}
		public SystemLanguage testLang {
			get {
				return _testLang;
			}
			// Also sets the format test language, so both lookups share one test language; the
			// fmtTestLang setter changes only the format one.
			set {
				_testLang = value;
				_fmtTestLang = value;
			}
		}
		public bool useStringFormat {
			get {
				return _useStringFormat;
			}
			set {
				_useStringFormat = value;
			}
		}
		public DocsData fmtDocsData
		{
			get
			{
				return _fmtDocsData;
			}
			set
			{
				_fmtDocsData = value;
				if(_fmtDocsData != null) {
					_fmtDocsDataId = _fmtDocsData.documentId;
				}
				else {
					_fmtDocsDataId = null;
				}
			}
		}
		public string fmtDocsDataId {
			get { return _fmtDocsDataId; }
			set {
				_fmtDocsDataId = value;
			}
		}
		public string fmtRowId {
			get {
				return _fmtRowId;
			}
			set {
				_fmtRowId = value;
			}
		}
		public string fmtColId {
			get {
				return _fmtColId;
			}
			set {
				_fmtColId = value;
			}
		}
		public bool fmtLocalized {
			get {
				return _fmtLocalized;
			}
			set {
				_fmtLocalized = value;
			}
		}
		public SystemLanguage fmtTestLang {
			get {
				return _fmtTestLang;
			}
			set {
				_fmtTestLang = value;
			}
		}
		
		#endregion
		
		void Start() {
			onStart();
		}
		
		
		protected virtual void onStart() {
			setValue();
		}
		
		
		/// <summary>
		/// Fetches through getValue and hands the result on; subclasses override setValue(object)
		/// to show it.
		/// </summary>
		protected virtual void setValue() {
			setValue( getValue() );
		}
		
		protected virtual void setValue(System.Object value) {
			
		}

		public void updateValue() {
			//For inherited which has no abstract method
			setValue ();
		}

		public void updateValue(System.Object value) {
			//null means no update request at all! Usually, one of our temp logic will set this variable to null to skip update for a specify time.
			//When got a null value, we should stop updating but get the value by ourself.
			if (value == null) {
				setValue ();
				return;
			}
			
			// This path skips getValue, which is where the tables are otherwise resolved, so both
			// are resolved here before the pushed value is shown.
			setDocsDataById ();
			setFmtDocsDataById ();
			setValue (value);
		}


		/// <summary>
		/// For example, an ArrayList value {3, "a"} with format "{0} of {1}" gives "3 of a", and a
		/// single value 5 with "{0}%" gives "5%". If String.Format throws, as "{2}" would with two
		/// items, the error is logged and the unformatted value is returned instead.
		/// </summary>
		public virtual System.Object getValue() {
			System.Object ret = getValue<System.Object>(_rowId, _colId);
			if(ret == null) return DEFAULT_STRING;
			System.Object fmt = getFormatValue<System.Object>(_fmtRowId, _fmtColId);
			if(fmt == null) {
				return getNormalValue(ret);
			}
			System.Object[] param = null;
			if(ret.GetType() == typeof(ArrayList)) {
				ArrayList arr = (ArrayList)ret;
				param = arr.ToArray ();
			} else {
				param = new System.Object[1] {ret};
			}
			
			try {
				return String.Format(fmt.ToString(),param);
			}
			catch(Exception ex){
				Debug.LogError(ex.Message);
				string str = String.Format("Check your data [{0}]: {1} , {2}", _fmtDocsData.documentName, _fmtRowId,_fmtColId);
				Debug.LogWarning(str);
			}
			return getNormalValue(ret);
		}

		/// <summary>
		/// For example, arrayIndex 5 on a three-item list selects index 2.
		/// </summary>
		private System.Object getNormalValue(System.Object value) {
			if(value.GetType() == typeof(ArrayList)) {
				// A negative index selects the first item and an index past the end selects the
				// last, so any index value lands inside the list. An empty list shows as a missing value.
				int ind = _arrayIndex;
				if(_arrayIndex < 0) ind = 0;

				ArrayList arr = (ArrayList)value;
				if(_arrayIndex >= arr.Count) ind = arr.Count - 1;

				value = arr.Count > 0 ? arr[ind] : null;
			}
			if(value == null) return DEFAULT_STRING;
			return value;
		}
		
		/// <summary>
		/// Returns default(T) when the table cannot be resolved or either id is empty; the
		/// localized flag chooses getLocalize over get.
		/// </summary>
		protected virtual T getValue<T>(string row, string col) {
			setDocsDataById ();
			if (_docsData == null || string.IsNullOrEmpty (row) || string.IsNullOrEmpty (col)) return default(T);
			if (!_localized) {
				return _docsData.get<T> (row, col);
			} else {
				return _docsData.getLocalize<T>(row, col);
			}
		}
		
		protected virtual T getFormatValue<T>(string row, string col) {
			setFmtDocsDataById ();
			// Needing useStringFormat here means that turning it off makes getValue skip
			// formatting entirely.
			if (!_useStringFormat || _fmtDocsData == null || string.IsNullOrEmpty (row) || string.IsNullOrEmpty (col))
				return default(T);
			
			if (!_fmtLocalized) {
				return _fmtDocsData.get<T> (row, col);
			} else {
				return _fmtDocsData.getLocalize<T>(row, col);
			}
		}

		/// <summary>
		/// A held reference wins over the id; if the lookup finds nothing the field stays null and
		/// the lookup runs again on the next call.
		/// </summary>
		protected void setDocsDataById() {
			if (_docsData != null)
				return;

			if (string.IsNullOrEmpty (_docsDataId))
				return;

			_docsData = DocsRoot.findDataById (_docsDataId);
		}

		/// <summary>
		/// Same resolution rule as setDocsDataById, applied to the format table.
		/// </summary>
		protected void setFmtDocsDataById() {
			if (_fmtDocsData != null)
				return;
			
			if (string.IsNullOrEmpty (_fmtDocsDataId))
				return;
			
			_fmtDocsData = DocsRoot.findDataById (_fmtDocsDataId);
		}
	}
}
