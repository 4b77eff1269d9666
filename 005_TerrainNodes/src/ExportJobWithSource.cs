/*
 * Abstract export job that reads its grid from the node's value under the job's connector
 * identifier, reports itself as a filter when the primary terrain input is linked and otherwise as
 * a generator, and weighs itself by that grid's completion rate.
 */
using System.Windows.Forms;
using NodeAssembly.Data.Nodes;
using GridNative;

namespace TerrainNodes
{
	public abstract class ExportJobWithSource : ExportJobBase
	{
		public ExportJobWithSource(NodeBase node, NodeCallback callback) : base(node, callback)
		{
		}

		public bool HasPrimaryInputTerrain
		{
			get
			{
				return base.Node.ContainsLinks(ConnectorId.PrimaryInputTerrain);
			}
		}

		public override ConnectorKind SourceKind
		{
			get
			{
				if (!this.HasPrimaryInputTerrain)
				{
					return ConnectorKind.Generator;
				}
				return ConnectorKind.Filter;
			}
		}

		public override float Weight
		{
			get
			{
				return GridOperations.GetGridCompletionRate(this.InputGrid);
			}
		}

		/// <summary>
		/// Grid only forwards to InputGrid, so each access fetches and casts the node value again.
		/// </summary>
		protected GridHandle Grid => InputGrid;

		protected GridHandle InputGrid
		{
			get
			{
				return (GridHandle)base.Node.GetValue<ConnectorId>(this.ConnectorIdentifier);
			}
		}
	}
}
