// A plain stand-in for the Unity engine, which these machines lack: only the attributes, enums,
// Application and Debug members that src/ uses.
using System;

namespace UnityEngine {

	/// <summary>
	/// Marks a field the inspector serializes; no behaviour here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}

	/// <summary>
	/// Hides a field from the inspector; no behaviour here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}

	/// <summary>
	/// The languages a device can report.
	/// </summary>
	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
		English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic,
		Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
		Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Hindi, Unknown
	}

	/// <summary>
	/// The platforms a game can run on.
	/// </summary>
	public enum RuntimePlatform {
		OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, LinuxPlayer, LinuxEditor
	}

	/// <summary>
	/// The running application.
	/// </summary>
	public static class Application {
		/// <summary>
		/// The stand-in is always a player, never the editor.
		/// </summary>
		public static RuntimePlatform platform { get{ return RuntimePlatform.LinuxPlayer; } }
	}

	/// <summary>
	/// Writes log messages to the console.
	/// </summary>
	public static class Debug {
		public static void Log( object message ) {
			Console.WriteLine( message );
		}

		public static void LogWarning( object message ) {
			Console.WriteLine( "Warning: " + message );
		}

		public static void LogError( object message ) {
			Console.WriteLine( "Error: " + message );
		}
	}
}
