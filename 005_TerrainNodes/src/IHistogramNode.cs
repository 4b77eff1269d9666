/*
 * Node settings exposing histogram curve data and a call that clears the histogram.
 */
using GraphAssembly;
using Graph;

namespace TerrainNodes
{
	public interface IHistogramNode : Core.IBatchInfo, Core.ICopyable, IGraphNode
	{
		void ClearHistogram();

		CurveHolder CurveData
		{
			get;
		}
	}
}
