// Replaces the esLibs code that src/ imports: a plain stand-in for the Google Analytics service,
// which is not reached. Events go to the log; nothing is sent over the network.
using UnityEngine;

namespace esLibs {

	public class esGAHelper : esSingleton<esGAHelper> {
		private string _accountId;
		private string _domainId;

		public void settings( string accountId, string domainId ) {
			_accountId = accountId;
			_domainId = domainId;
		}

		/// <summary>
		/// Writes the event with the account and domain to the log.
		/// </summary>
		public void logEvent( string page, string category, string action, string label, int value ) {
			Debug.Log( string.Format( "GA event [{0} {1}] page={2} category={3} action={4} label={5} value={6}",
				_accountId, _domainId, page, category, action, label, value ) );
		}
	}
}
