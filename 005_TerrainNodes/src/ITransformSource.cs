/*
 * Settable transform parameters, namely offsets, per-axis scale and rotation angle, with batch,
 * copy and graph-node support.
 */
using GraphAssembly;
using Graph;

namespace TerrainNodes
{
	public interface ITransformSource : Core.IBatchInfo, Core.ICopyable, IGraphNode
	{
		float OffsetX
		{
			get;
			set;
		}

		float OffsetY
		{
			get;
			set;
		}

		float ScaleX
		{
			get;
			set;
		}

		float ScaleY
		{
			get;
			set;
		}

		float RotationAngle
		{
			get;
			set;
		}
	}
}
