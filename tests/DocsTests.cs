using System;
using System.Collections;
using System.IO;
using UnityEngine;
using esLibs;
using esLibs.Detector.Util;
using DocsPin.Detector;
using DocsPin.UI;
using Xunit;

namespace DocsPin.Tests {

	/// <summary>
	/// Counts Init calls so a test can check that Init runs only once.
	/// </summary>
	public class ItemsSingleton : DocsDataSingleton<ItemsSingleton> {
		public int inits;

		public override void Init() {
			inits++;
		}
	}

	/// <summary>
	/// Keeps the value that the UI would show.
	/// </summary>
	public class ShownUI : DocsUIBase {
		public object shown;

		protected override void setValue( object value ) {
			shown = value;
		}
	}

	public class DocsTests : SceneTest {
		private const string KEY = "0123456789abcdef0123456789abcdef";

		#region Jobs
		[Fact]
		public void loadsEveryDocumentAtSceneStart() {
			string name = writeItems();
			DocsRoot root = buildRoot( name );
			root.useForceLang = true;
			// Forcing Korean overrides the default language, so the localized name comes out in
			// Korean.
			root.forceLang = SystemLanguage.Korean;
			listen( root.loadStartDelegate, "onRootStart" );
			listen( root.loadingDelegate, "onRootLoading" );
			listen( root.loadEndDelegate, "onRootEnd" );

			root.gameObject.SetActive( true );

			// Here the end entry ends with an empty field, where the failing test puts the missing
			// document's name.
			Assert.Equal( new[] { "start 1", "loading 0 " + name, "end 1 " }, _recorder.calls );
			DocsData docsData = root.GetComponent<DocsRootInstance>().getData( name + "-id" );
			Assert.Equal( "도끼", docsData.getLocalize<string>( "a", "name" ) );
		}

		[Fact]
		public void findsLoadedDocuments() {
			DocsData docsData = load( writeItems() );

			Assert.Same( docsData, DocsRoot.findData( docsData.documentName ) );
			Assert.Same( docsData, DocsRoot.findDataById( docsData.documentId ) );
			Assert.Same( docsData, registered( docsData ) );
			// An unknown name gives null rather than throwing.
			Assert.Null( DocsRoot.findData( uniqueName() ) );
		}

		[Fact]
		public void reloadAllLoadsAnotherLanguage() {
			DocsData docsData = load( writeItems() );
			Assert.Equal( "Axe", docsData.get<string>( "a", "name" ) );

			Assert.True( DocsRoot.reloadAll( SystemLanguage.Korean ) );

			Assert.Equal( "도끼", docsData.get<string>( "a", "name" ) );
		}

		[Fact]
		public void getReadsTheMainTableThenTheLocalizedOne() {
			DocsData docsData = load( writeItems() );

			Assert.Equal( 30, docsData.get<int>( "a", "price" ) );
			Assert.Equal( new ArrayList { 3L, 10L }, docsData.get<ArrayList>( "a", "stats" ) );
			Assert.Equal( "Axe", docsData.get<string>( "a", "name" ) );
			Assert.Null( docsData.get<string>( "z", "name" ) );
			// The localized table has its own price, 1, separate from the main table's 30.
			Assert.Equal( 1, docsData.getLocalize<int>( "a", "price" ) );
			// A column missing from the localized table gives null rather than the main table's
			// value.
			Assert.Null( docsData.getLocalize<string>( "a", "type" ) );
		}

		[Fact]
		public void countsAndListsRows() {
			DocsData docsData = load( writeItems() );

			Assert.Equal( 3, docsData.getRowCount() );
			Assert.Equal( 2, docsData.getRowCount( "type", "weapon" ) );
			Assert.Equal( 1, docsData.getRowCount( "price", 30 ) );
			Assert.Equal( 3, docsData.getLocalizeRowCount() );
			// The document loaded in English has no Korean rows counted.
			Assert.Equal( 0, docsData.getLocalizeRowCount( SystemLanguage.Korean ) );
			Assert.Equal( 3, docsData.getRowKeyList().Count );
			Assert.Equal( new ArrayList { "c" }, docsData.getRowKeyList( "type", "item" ) );
			// Ascending by price gives c, a, b; descending by the localized name gives c, b, a.
			Assert.Equal( new ArrayList { "c", "a", "b" }, docsData.getRowKeyListOrder( "price", true ) );
			Assert.Equal( new ArrayList { "b", "a" }, docsData.getRowKeyListOrder( "type", "weapon", "price", false ) );
			Assert.Equal( new ArrayList { "c", "b", "a" }, docsData.getLocalizeRowKeyListOrder( "name", false ) );
		}

		[Fact]
		public void documentCallbacksTellSuccessAndFailure() {
			string name = writeItems();
			string missing = uniqueName();
			DocsRoot root = buildRoot();
			foreach( DocsData child in new[] { addChild<DocsData>( root.gameObject, name ), addChild<DocsData>( root.gameObject, missing ) } ) {
				listen( child.loadStartDelegate, "onDocStart" );
				listen( child.loadSuccessDelegate, "onDocSuccess" );
				listen( child.loadFailDelegate, "onDocFail" );
			}
			listen( root.loadEndDelegate, "onRootEnd" );

			root.gameObject.SetActive( true );

			// Each document finishes, with success or failure, before the next one starts, and the
			// root's end entry names the document that failed.
			Assert.Equal( new[] { "docStart " + name, "docSuccess " + name, "docStart " + missing, "docFail " + missing, "end 1 " + missing }, _recorder.calls );
			// A document that failed to load is not registered under its id.
			Assert.Null( root.GetComponent<DocsRootInstance>().getData( missing + "-id" ) );
		}

		[Fact]
		public void updateDelegateParamtersRecordsTheSignatures() {
			GameObject holder = new GameObject( "holder" );
			// The holder is inactive before any component is added, so no component starts loading
			// before the signatures are read.
			holder.SetActive( false );
			DocsData docsData = holder.AddComponent<DocsData>();
			DocsRoot root = holder.AddComponent<DocsRoot>();
			DocsDetector detector = holder.AddComponent<DocsDetector>();

			docsData.updateDelegateParamters();
			root.updateDelegateParamters();
			detector.updateDelegateParamters();

			Assert.Equal( new[] { "DocsData" }, docsData.loadFailDelegate.parameterTypes );
			Assert.Equal( new[] { "Int32", "Int32", "DocsData", "DocsData" }, root.loadingDelegate.parameterTypes );
			Assert.Equal( new[] { "esHashtable" }, detector.delegator.parameterTypes );
		}

		[Fact]
		public void savedDocumentsLoadBack() {
			string name = uniqueName();
			esHashtable row = new esHashtable();
			row.add( "price", 7L );
			row.add( "name", "Axe" );
			esHashtable rows = new esHashtable();
			rows.add( "a", row );
			esHashtable table = new esHashtable();
			table.add( DocsData.DATA_KEY, rows );
			table.add( "english", rows );
			// Setting Korean first makes the later "english" check prove that the save changed the
			// global setting.
			esLocalizeLang.instance.setLocalizeLanguage( "korean" );
			DocsData saver = new GameObject( "saver" ).AddComponent<DocsData>();

			Assert.True( saver.saveByDocs( table, _folder, KEY, name, true, SystemLanguage.Korean ) );

			// Only an "english" table exists, so saving for Korean falls back to English and also
			// switches the shared localize language.
			Assert.Equal( SystemLanguage.English, saver.localizedLang );
			Assert.Equal( "english", esLocalizeLang.instance.getLocalizeLanguage() );
			Assert.True( File.Exists( Path.Combine( _folder, name + "_english.json" ) ) );
			DocsData docsData = load( name, KEY );
			Assert.Equal( 7, docsData.get<int>( "a", "price" ) );
			Assert.Equal( "Axe", docsData.getLocalize<string>( "a", "name" ) );
		}

		[Fact]
		public void singletonGivesTheScenesDocumentInitializedOnce() {
			string name = writeItems();
			DocsRoot root = buildRoot();
			ItemsSingleton docsData = addChild<ItemsSingleton>( root.gameObject, name );

			root.gameObject.SetActive( true );

			Assert.Same( docsData, ItemsSingleton.instance );
			// Reading instance a second time must not run Init again.
			Assert.Same( docsData, ItemsSingleton.instance );
			Assert.Equal( 1, docsData.inits );
			Assert.Equal( 3, ItemsSingleton.instance.getRowCount() );
		}

		[Fact]
		public void uiShowsTheChosenCell() {
			string name = writeItems();
			DocsRoot root = buildRoot( name );
			ShownUI ui = addLabel( root, name, "name" );

			root.gameObject.SetActive( true );
			Assert.Equal( "Axe", ui.shown );

			ui.rowId = "b";
			ui.updateValue();
			Assert.Equal( "Bow", ui.shown );
		}

		[Fact]
		public void gaHelperLogsEventsWithItsAccount() {
			// An empty account produces no log output at all.
			Assert.Equal( "", captureLog( () => DocsGAHelper.logLogInEvent( "" ) ) );

			string logIn = captureLog( () => DocsGAHelper.logLogInEvent( "player@example.com" ) );
			string fail = captureLog( () => DocsGAHelper.logFailEvent( "load", "items" ) );

			Assert.Contains( "YOUR_GA_ACCOUNT_ID", logIn );
			Assert.Contains( "action=player@example.com", logIn );
			Assert.Contains( "category=fail action=load label=items", fail );
		}

		[Fact]
		public void detectorPassesHackDataToItsCallbacks() {
			DocsDetector detector = new GameObject( "detector" ).AddComponent<DocsDetector>();
			listen( detector.delegator, "onHack" );
			esHashtable data = new esHashtable();
			data.add( "what", "speed" );

			IHackEvent hackEvent = detector;
			// Null hack data raises no callback, so only the second call is recorded.
			hackEvent.onAttackHacking( null );
			hackEvent.onAttackHacking( data );

			Assert.Equal( new[] { "hack speed" }, _recorder.calls );
		}
		#endregion

		#region Rules
		[Fact]
		public void aMissingLanguageFallsBackToEnglish() {
			string name = writeItems();
			esLocalizeLang.instance.setLocalizeLanguage( "french" );

			DocsData docsData = load( name );

			Assert.Equal( "Axe", docsData.getLocalize<string>( "a", "name" ) );
			Assert.Equal( SystemLanguage.English, docsData.localizedLang );
			// The fallback also rewrites the shared language setting to English.
			Assert.Equal( "english", esLocalizeLang.instance.getLocalizeLanguage() );
		}

		[Fact]
		public void onlyA32CharacterKeyEncrypts() {
			string secret = uniqueName();
			string plain = uniqueName();
			esHashtable rows = new esHashtable();
			rows.add( "a", new esHashtable { { "name", "Axe" } } );
			esHashtable table = new esHashtable { { DocsData.DATA_KEY, rows } };
			DocsData saver = new GameObject( "saver" ).AddComponent<DocsData>();

			saver.saveByDocs( table, _folder, KEY, secret, true, SystemLanguage.English );
			// "short" is not 32 characters, so this file is written as plain text and loads with
			// any key.
			saver.saveByDocs( table, _folder, "short", plain, true, SystemLanguage.English );

			Assert.DoesNotContain( "Axe", File.ReadAllText( Path.Combine( _folder, secret + ".json" ) ) );
			Assert.Null( registered( load( secret ) ) );
			// Swapping every '0' for 'x' keeps the length at 32 but changes the key, so decryption
			// fails and no document is registered.
			Assert.Null( registered( load( secret, KEY.Replace( '0', 'x' ) ) ) );
			Assert.Equal( "Axe", load( secret, KEY ).get<string>( "a", "name" ) );
			Assert.Contains( "Axe", File.ReadAllText( Path.Combine( _folder, plain + ".json" ) ) );
			Assert.Equal( "Axe", load( plain, "short" ).get<string>( "a", "name" ) );
		}

		[Fact]
		public void reloadDataReturnsTheReloadedDocument() {
			DocsData docsData = load( writeItems() );

			Assert.Same( docsData, DocsRoot.reloadData( SystemLanguage.Korean, docsData.documentName ) );
			Assert.Equal( "도끼", docsData.get<string>( "a", "name" ) );
			Assert.Same( docsData, DocsRoot.reloadDataById( SystemLanguage.English, docsData.documentId ) );
			Assert.Equal( "Axe", docsData.get<string>( "a", "name" ) );
			Assert.Null( DocsRoot.reloadData( SystemLanguage.Korean, uniqueName() ) );
		}

		[Fact]
		public void uiPicksListItemsFormatsAndShowsMissingCellsEmpty() {
			string name = writeItems();
			string format = uniqueName();
			write( format, """{ "ratio": { "text": "{0}/{1}" } }""" );
			DocsRoot root = buildRoot( name, format );
			ShownUI ui = addLabel( root, name, "stats" );
			root.gameObject.SetActive( true );

			// arrayIndex is clamped into the list: -5 reads the first element, 3, and 9 reads the
			// last of the two, 10.
			ui.arrayIndex = -5;
			Assert.Equal( 3L, ui.getValue() );
			ui.arrayIndex = 9;
			Assert.Equal( 10L, ui.getValue() );
			ui.rowId = "b";
			// A missing cell reads as an empty string, not null.
			Assert.Equal( "", ui.getValue() );
			ui.rowId = "a";
			ui.useStringFormat = true;
			ui.fmtDocsDataId = format + "-id";
			ui.fmtRowId = "ratio";
			ui.fmtColId = "text";
			// With formatting on, the list elements 3 and 10 fill "{0}/{1}".
			Assert.Equal( "3/10", ui.getValue() );
			ui.rowId = "z";
			// An unknown row stays empty even when formatting is on.
			Assert.Equal( "", ui.getValue() );
		}
		#endregion

		/// <summary>
		/// A label under the root showing row "a" of the document's column.
		/// </summary>
		private static ShownUI addLabel( DocsRoot root, string name, string colId ) {
			GameObject label = new GameObject( "label" );
			label.transform.SetParent( root.transform );
			ShownUI ui = label.AddComponent<ShownUI>();
			ui.docsDataId = name + "-id";
			ui.rowId = "a";
			ui.colId = colId;
			return ui;
		}

		private static string captureLog( Action action ) {
			// Console.Out is restored in finally, so a throwing action cannot leave later output
			// going into this StringWriter.
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut( log );
			try {
				action();
			} finally {
				Console.SetOut( console );
			}
			return log.ToString();
		}
	}
}
