using UnityEngine;
using esLibs;

namespace DocsPin {
	/// <summary>
	/// Docs GA helper.
	/// </summary>
	public class DocsGAHelper : esSingleton<DocsGAHelper>
	{
		private string _accountId = "YOUR_GA_ACCOUNT_ID";
		private string _domainId = "www.analytics-site.example";

		#region E-MAIL LogIn

		/// <summary>
		/// Logs the log in event.
		/// </summary>
		/// <param name="email">Email.</param>
		public static void logLogInEvent ( string email ) {
			// Empty addresses are not sent.
			if( string.IsNullOrEmpty(email) )
				return;
			esSingleton<DocsGAHelper>.instance.
				logEvent("E-mail", "logIn", email, null, 1);
		}
		#endregion

		/// <summary>
		/// Logs the fail event.
		/// </summary>
		/// <param name="action">Action.</param>
		/// <param name="label">Label.</param>
		public static void logFailEvent ( string action, string label ) {
			esSingleton<DocsGAHelper>.instance.
				logEvent("DocsPin", "fail", action,label, 1);
		}

		

		/// <summary>
		/// Logs the event.
		/// </summary>
		/// <param name="page">Page.</param>
		/// <param name="category">Category.</param>
		/// <param name="action">Action.</param>
		/// <param name="opt_label">Opt label.</param>
		/// <param name="opt_value">Opt value.</param>
		public void logEvent ( string page, string category, string action, string opt_label, int opt_value ) {
			// Settings are reapplied before every event, so this helper's account always overrides
			// any other caller's.
			esSingleton<esGAHelper>.
				instance.settings (_accountId, _domainId);

			esSingleton<esGAHelper>.
				instance.logEvent (page, category, action, opt_label, opt_value);
		}
		

	}
}
