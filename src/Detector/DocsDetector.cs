/*
 * Forwards hack-event data received through IHackEvent to whatever handler the serialized
 * esDelegate builds as an onHackEvent; null data is dropped before any handler is built.
 */
using UnityEngine;
using esLibs;
using esLibs.Detector.Util;

namespace DocsPin.Detector
{
	/// <summary>
	/// Docs detector.
	/// </summary>
	public class DocsDetector : MonoBehaviour, IHackEvent {

		[SerializeField]
		private esDelegate _delegator = new esDelegate();

		/// <summary>
		/// On Hack Event Delegate.
		/// </summary>
		public delegate void onHackEvent (esHashtable data);

		public esDelegate delegator {get { return _delegator;}}
		#region IHackEvent implementation

		public void onAttackHacking (esHashtable data) {
			if( data == null )
				return;

			// The handler is rebuilt from _delegator on every call, and a null result just skips
			// the forward.
			onHackEvent hackedDelegate = _delegator.createDelegate<onHackEvent>();
			if( hackedDelegate != null )
				hackedDelegate(data);

			return;
		}

		public void updateDelegateParamters () {
			this._delegator.updateDelegateParameter<onHackEvent>();
		}
		
		#endregion
	}
}
