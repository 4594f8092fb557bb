// Replaces the esLibs code that src/ imports: the hashtables that hold a document's tables, where
// each entry is a row (an esHashtable of column id -> value).
using System;
using System.Collections;
using System.Globalization;

namespace esLibs {

	/// <summary>
	/// A hashtable with typed reads and row queries.
	/// </summary>
	public class esHashtable : Hashtable {

		/// <summary>
		/// Sets the entry, replacing an old one.
		/// </summary>
		public void add( object key, object value ) {
			this[key] = value;
		}

		/// <summary>
		/// The value when it is a T, else the value converted to T; default(T) when missing or not
		/// convertible.
		/// </summary>
		public T get<T>( object key ) {
			object value = convert( key == null ? null : this[key], typeof(T) );
			return value is T found ? found : default(T);
		}

		#region Rows
		public int getRowCount() {
			return Count;
		}

		/// <summary>
		/// The number of rows whose cell in colId equals value.
		/// </summary>
		public int getRowCount( string colId, object value ) {
			return getRowKeyList( colId, value ).Count;
		}

		public ArrayList getRowKeyList() {
			return new ArrayList( Keys );
		}

		/// <summary>
		/// The keys of the rows whose cell in colId, converted to value's type, equals value.
		/// </summary>
		public ArrayList getRowKeyList( string colId, object value ) {
			ArrayList ret = new ArrayList();
			foreach( DictionaryEntry entry in this ) {
				esHashtable row = entry.Value as esHashtable;
				if( row == null )
					continue;
				object cell = value == null ? row[colId] : convert( row[colId], value.GetType() );
				if( Equals( cell, value ) )
					ret.Add( entry.Key );
			}
			return ret;
		}

		public ArrayList getRowKeyListOrder( string orderColId, bool asc ) {
			return order( getRowKeyList(), orderColId, asc );
		}

		public ArrayList getRowKeyListOrder( string catColId, object catValue, string orderColId, bool asc ) {
			return order( getRowKeyList( catColId, catValue ), orderColId, asc );
		}
		#endregion

		/// <summary>
		/// Sorts row keys by their cell in orderColId: numbers by value, anything else as ordinal
		/// text; equal cells keep the order of their keys' text.
		/// </summary>
		private ArrayList order( ArrayList keys, string orderColId, bool asc ) {
			object[] sorted = keys.ToArray();
			Array.Sort( sorted, ( a, b ) => {
				object x = cell( a, orderColId ), y = cell( b, orderColId );
				int ret = isNumber( x ) && isNumber( y )
					? Convert.ToDouble( x ).CompareTo( Convert.ToDouble( y ) )
					: string.CompareOrdinal( Convert.ToString( x, CultureInfo.InvariantCulture ), Convert.ToString( y, CultureInfo.InvariantCulture ) );
				if( ret == 0 )
					ret = string.CompareOrdinal( a.ToString(), b.ToString() );
				return asc ? ret : -ret;
			} );
			return new ArrayList( sorted );
		}

		private object cell( object rowKey, string colId ) {
			esHashtable row = this[rowKey] as esHashtable;
			return row == null ? null : row[colId];
		}

		private static bool isNumber( object value ) {
			return value is long || value is int || value is double || value is float || value is decimal;
		}

		/// <summary>
		/// The value as the type; numbers, strings and bools convert, anything else gives null.
		/// </summary>
		private static object convert( object value, Type type ) {
			if( value == null || type.IsInstanceOfType( value ) )
				return value;
			if( !( value is IConvertible ) )
				return null;
			try {
				return Convert.ChangeType( value, type, CultureInfo.InvariantCulture );
			} catch( Exception e ) when ( e is InvalidCastException || e is FormatException || e is OverflowException ) {
				return null;
			}
		}
	}

	/// <summary>
	/// One worksheet: row id -> row.
	/// </summary>
	public class esSheetHashtable : esHashtable {

		/// <summary>
		/// That row's cell as in get; default(T) when the row or the cell is missing.
		/// </summary>
		public T get<T>( string rowId, string colId ) {
			esHashtable row = get<esHashtable>( rowId );
			if( row == null )
				return default(T);
			return row.get<T>( colId );
		}
	}
}
