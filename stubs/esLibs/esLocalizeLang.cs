// Replaces the esLibs code that src/ imports: the game's current language.
using System;
using UnityEngine;

namespace esLibs {

	/// <summary>
	/// The current language, starting as the default one (English).
	/// </summary>
	public class esLocalizeLang : esSingleton<esLocalizeLang> {
		private SystemLanguage _localizeLang = SystemLanguage.English;

		public SystemLanguage defaultLang { get{ return SystemLanguage.English; } }
		public SystemLanguage localizeLang { get{ return _localizeLang; } }

		/// <summary>
		/// The default language's name in lower case, e.g. "english".
		/// </summary>
		public string getDefaultLanguage() {
			return defaultLang.ToString().ToLower();
		}

		public string getLocalizeLanguage() {
			return _localizeLang.ToString().ToLower();
		}

		/// <summary>
		/// Sets the language from its name, case-insensitive; a name that is no SystemLanguage
		/// leaves it unchanged.
		/// </summary>
		public void setLocalizeLanguage( string lang ) {
			foreach( SystemLanguage language in Enum.GetValues( typeof(SystemLanguage) ) ) {
				if( string.Equals( language.ToString(), lang, StringComparison.OrdinalIgnoreCase ) )
					_localizeLang = language;
			}
		}
	}
}
