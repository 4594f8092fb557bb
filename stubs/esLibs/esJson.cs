// Replaces the esLibs code that src/ imports: a table read from and written to <path>/<name>.json,
// plain JSON text, or with a key that JSON encrypted with AES-256-CBC (the key's 32 characters as
// UTF-8, a random 16-byte IV in front of the cipher text).
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace esLibs {

	/// <summary>
	/// Reads a JSON file into an esSheetHashtable.
	/// </summary>
	public class esJsonReader {
		private string _path;
		private string _key;

		public string name { get; set; }

		public esJsonReader( string path, string name, string key ) {
			_path = path;
			this.name = name;
			_key = key;
		}

		/// <summary>
		/// The top-level object as an esSheetHashtable (objects esHashtable, arrays ArrayList, whole
		/// numbers long); null when the file is missing, empty, no object, or not decrypted by the key.
		/// </summary>
		public esHashtable readHashtable() {
			try {
				byte[] bytes = File.ReadAllBytes( esJsonFile.filePath( _path, name ) );
				if( _key != null ) {
					using( Aes aes = esJsonFile.createAes( _key ) )
						bytes = aes.DecryptCbc( bytes.AsSpan( 16 ), bytes.AsSpan( 0, 16 ) );
				}
				JsonTextReader reader = new JsonTextReader( new StreamReader( new MemoryStream( bytes ) ) );
				reader.DateParseHandling = DateParseHandling.None;
				JObject top = JToken.ReadFrom( reader ) as JObject;
				return top == null ? null : toTable( top, new esSheetHashtable() );
			} catch( Exception e ) when ( e is IOException || e is UnauthorizedAccessException || e is CryptographicException || e is JsonException || e is ArgumentException ) {
				return null;
			}
		}

		private static esHashtable toTable( JObject obj, esHashtable table ) {
			foreach( JProperty property in obj.Properties() )
				table.add( property.Name, toValue( property.Value ) );
			return table;
		}

		private static object toValue( JToken token ) {
			if( token is JObject )
				return toTable( (JObject)token, new esHashtable() );
			if( token is JArray ) {
				ArrayList list = new ArrayList();
				foreach( JToken item in token )
					list.Add( toValue( item ) );
				return list;
			}
			return ((JValue)token).Value;
		}
	}

	/// <summary>
	/// Writes a table to a JSON file that esJsonReader with the same key reads back.
	/// </summary>
	public class esJsonWriter {
		private string _path;
		private string _name;
		private string _key;

		public esJsonWriter( string path, string name, string key ) {
			_path = path;
			_name = name;
			_key = key;
		}

		public void writeHashtable( esHashtable table ) {
			byte[] bytes = Encoding.UTF8.GetBytes( JsonConvert.SerializeObject( table ) );
			if( _key != null ) {
				byte[] iv = RandomNumberGenerator.GetBytes( 16 );
				using( Aes aes = esJsonFile.createAes( _key ) )
					bytes = iv.Concat( aes.EncryptCbc( bytes, iv ) ).ToArray();
			}
			if( !string.IsNullOrEmpty( _path ) )
				Directory.CreateDirectory( _path );
			File.WriteAllBytes( esJsonFile.filePath( _path, _name ), bytes );
		}
	}

	internal static class esJsonFile {
		internal static string filePath( string path, string name ) {
			return Path.Combine( path ?? "", name + ".json" );
		}

		internal static Aes createAes( string key ) {
			Aes aes = Aes.Create();
			aes.Key = Encoding.UTF8.GetBytes( key );
			return aes;
		}
	}
}
