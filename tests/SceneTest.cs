using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using esLibs;
using Xunit;

// The stand-in's scene is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DocsPin.Tests {

	/// <summary>
	/// Records the callbacks that the scene's esDelegates call.
	/// </summary>
	public class Recorder : MonoBehaviour {
		public List<string> calls = new List<string>();

		public void onRootStart( int totalCount, ArrayList files ) {
			calls.Add( "start " + totalCount );
		}

		public void onRootLoading( int totalCount, int index, DocsData loadedFile, DocsData willLoadFile ) {
			calls.Add( "loading " + index + " " + willLoadFile.documentName );
		}

		public void onRootEnd( int totalCount, ArrayList successFiles, ArrayList failFiles ) {
			calls.Add( "end " + successFiles.Count + " " + ( failFiles.Count > 0 ? ((DocsData)failFiles[0]).documentName : "" ) );
		}

		public void onDocStart( DocsData docsData ) {
			calls.Add( "docStart " + docsData.documentName );
		}

		public void onDocSuccess( DocsData docsData ) {
			calls.Add( "docSuccess " + docsData.documentName );
		}

		public void onDocFail( DocsData docsData ) {
			calls.Add( "docFail " + docsData.documentName );
		}

		public void onHack( esHashtable data ) {
			calls.Add( "hack " + data["what"] );
		}
	}

	/// <summary>
	/// Builds scenes as the example does, on JSON files in a temp folder of the test's own; the
	/// roots are deactivated and the global language restored afterwards.
	/// </summary>
	public abstract class SceneTest : IDisposable {
		protected readonly string _folder = Path.Combine( Path.GetTempPath(), "docs-" + Guid.NewGuid().ToString( "N" ) );
		protected readonly Recorder _recorder = new GameObject( "recorder" ).AddComponent<Recorder>();
		private readonly string _savedLang = esLocalizeLang.instance.getLocalizeLanguage();
		private readonly List<GameObject> _roots = new List<GameObject>();

		protected static string uniqueName() {
			return "doc" + Guid.NewGuid().ToString( "N" );
		}

		protected void write( string name, string json ) {
			Directory.CreateDirectory( _folder );
			File.WriteAllText( Path.Combine( _folder, name + ".json" ), json );
		}

		/// <summary>
		/// Writes a document of three rows with English and Korean names; returns its name.
		/// </summary>
		protected string writeItems() {
			string name = uniqueName();
			write( name, """{ "a": { "type": "weapon", "price": 30, "stats": [3, 10] }, "b": { "type": "weapon", "price": 100, "stats": [] }, "c": { "type": "item", "price": 5 } }""" );
			write( name + "_english", """{ "a": { "name": "Axe", "price": 1 }, "b": { "name": "Bow" }, "c": { "name": "Cake" } }""" );
			write( name + "_korean", """{ "a": { "name": "도끼" }, "b": { "name": "활" } }""" );
			return name;
		}

		/// <summary>
		/// An inactive root holding DocsRoot and DocsRootInstance, with a DocsData child per name
		/// (documentId: the name + "-id").
		/// </summary>
		protected DocsRoot buildRoot( params string[] names ) {
			GameObject root = new GameObject( "root" );
			root.SetActive( false );
			_roots.Add( root );
			DocsRoot docsRoot = root.AddComponent<DocsRoot>();
			docsRoot.savePath = _folder;
			root.AddComponent<DocsRootInstance>();
			foreach( string name in names )
				addChild<DocsData>( root, name );
			return docsRoot;
		}

		protected T addChild<T>( GameObject root, string name ) where T : DocsData {
			GameObject child = new GameObject( name );
			child.transform.SetParent( root.transform );
			T docsData = child.AddComponent<T>();
			docsData.documentName = name;
			docsData.documentId = name + "-id";
			return docsData;
		}

		/// <summary>
		/// Wakes a root of the one document and returns that document, loaded or not.
		/// </summary>
		protected DocsData load( string name, string cryptoKey = null ) {
			DocsRoot root = buildRoot( name );
			root.cryptoKey = cryptoKey;
			root.gameObject.SetActive( true );
			return root.GetComponentsInChildren<DocsData>()[0];
		}

		protected static DocsData registered( DocsData docsData ) {
			return docsData.transform.parent.GetComponent<DocsRootInstance>().getData( docsData.documentId );
		}

		protected void listen( esDelegate callbacks, string methodName ) {
			callbacks.entries.Add( new esDelegate.esDelegateEntry { target = _recorder, methodName = methodName } );
		}

		public void Dispose() {
			foreach( GameObject root in _roots )
				root.SetActive( false );
			esLocalizeLang.instance.setLocalizeLanguage( _savedLang );
			if( Directory.Exists( _folder ) )
				Directory.Delete( _folder, true );
		}
	}
}
