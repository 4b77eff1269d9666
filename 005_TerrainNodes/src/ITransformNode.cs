/*
 * Transform node contract: it reads translation, scale and rotation from an ITransformSource,
 * reports each quantity's allowed range as a Min and Max pair, and exposes the grid of each
 * connector, the output grid and HasOutput.
 */
using GraphAssembly;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public interface ITransformNode
	{
		float GetTranslationX(ITransformSource source);
		float GetTranslationY(ITransformSource source);
		float GetScaleX(ITransformSource source);
		float GetScaleY(ITransformSource source);
		float GetRotationAngle(ITransformSource source);

		float MinTranslation
		{
			get;
		}

		float MaxTranslation
		{
			get;
		}

		float MinScale
		{
			get;
		}

		float MaxScale
		{
			get;
		}

		float MinRotation
		{
			get;
		}

		float MaxRotation
		{
			get;
		}

		GridNative.GridHandle GetConnectorGrid(ConnectorId connectorId);

		GridNative.GridHandle OutputGrid
		{
			get;
		}

		bool HasOutput
		{
			get;
		}
	}
}
