// Replaces the esLibs code that src/ imports: what a hack detector calls when it finds an attack.
namespace esLibs.Detector.Util {

	public interface IHackEvent {
		void onAttackHacking( esHashtable data );
	}
}
