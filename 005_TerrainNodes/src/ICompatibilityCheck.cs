/*
 * Declares a copyable contract whose instances test compatibility against another instance of the
 * same contract.
 */
using Core;

namespace TerrainNodes {
	public interface ICompatibilityCheck : IBatchInfo, ICopyable {
		bool IsCompatibleWith(ICompatibilityCheck other);
	}
}
