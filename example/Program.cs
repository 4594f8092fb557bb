// The start: plays the Unity host's part. It builds the scene as a loaded scene has it, wakes it,
// and prints one document's rows and one cell.
using System;
using System.Collections;
using UnityEngine;
using esLibs;
using DocsPin.UI;

namespace DocsPin.Example {

	/// <summary>
	/// Reports the end of DocsRoot's load.
	/// </summary>
	public class LoadReport : MonoBehaviour {
		public void onLoadEnd( int totalCount, ArrayList successFiles, ArrayList failFiles ) {
			Console.WriteLine( "Loaded {0} of {1} documents", successFiles.Count, totalCount );
			foreach( DocsData failed in failFiles )
				Console.WriteLine( "Failed: " + failed.documentName );
		}
	}

	public static class Program {
		private const string USAGE = "usage: dotnet run --project example -- <folder> <document> <row> <column> [<language>]";

		public static int Main( string[] args ) {
			string langName = null;
			if( args.Length == 5 )
				langName = Array.Find( Enum.GetNames( typeof(SystemLanguage) ), n => n.Equals( args[4], StringComparison.OrdinalIgnoreCase ) );
			if( args.Length < 4 || args.Length > 5 || ( args.Length == 5 && langName == null ) ) {
				Console.Error.WriteLine( USAGE );
				return 2;
			}

			// The scene is inactive while its fields are set, as a loaded scene has them before Awake.
			GameObject root = new GameObject( "DocsRoot" );
			root.SetActive( false );
			DocsRoot docsRoot = root.AddComponent<DocsRoot>();
			docsRoot.savePath = args[0];
			if( langName != null ) {
				docsRoot.useForceLang = true;
				docsRoot.forceLang = (SystemLanguage)Enum.Parse( typeof(SystemLanguage), langName );
			}
			root.AddComponent<DocsRootInstance>();
			LoadReport report = root.AddComponent<LoadReport>();
			docsRoot.loadEndDelegate.entries.Add( new esDelegate.esDelegateEntry { target = report, methodName = "onLoadEnd" } );

			GameObject document = new GameObject( args[1] );
			document.transform.SetParent( root.transform );
			DocsData docsData = document.AddComponent<DocsData>();
			docsData.documentName = args[1];
			docsData.documentId = args[1];

			GameObject label = new GameObject( "Label" );
			label.transform.SetParent( root.transform );
			DocsUIBase ui = label.AddComponent<DocsUIBase>();
			ui.docsDataId = args[1];
			ui.rowId = args[2];
			ui.colId = args[3];

			// Awake loads every document, then Start runs.
			root.SetActive( true );

			DocsData loaded = DocsRootInstance.instance.getData( args[1] );
			if( loaded == null ) {
				Console.Error.WriteLine( "The document " + args[1] + " did not load." );
				return 1;
			}
			Console.WriteLine( "Rows: " + loaded.getRowCount() );
			Console.WriteLine( "Row keys: " + string.Join( ", ", loaded.getRowKeyList().ToArray() ) );
			Console.WriteLine( "Cell: " + ui.getValue() );
			return 0;
		}
	}
}
