/*
 * Adds a three-connector arrangement to the grid adapter, in which a source mask decides whether
 * the first or second input is needed. The full constructor turns gating on and registers the
 * source for rescaling. The short constructor leaves gating off, so every override falls back to
 * ConnectorGridNode. With gating on, the source is listed ahead of the other two inputs. For
 * global-coordinate tasks, a first or second connector then gets an empty subpart when the
 * matching source mask region is already up to date and uniform.
 */
using System.Collections.Generic;
using System.Linq;
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using Graph;

using ConnectorId = NodeAssembly.Data.Nodes.ConnectorId;

namespace TerrainNodes
{
	public abstract class OrderedGridInputNode : ConnectorGridNode
	{
		private bool gridEnabled;
		private ConnectorId sourceConnector;
		private ConnectorId firstConnector;
		private ConnectorId secondConnector;

		public OrderedGridInputNode(NodeBase node, NodeCallback callback, ConnectorId source, ConnectorId first, ConnectorId second)
			: base(node, callback)
		{
			GridEnabled = true;
			this.SourceConnector = source;
			FirstConnector = first;
			SecondConnector = second;
			// Registering the source makes ConnectorGridNode rescale its subparts, and
			// IsSubpartReady relies on that.
			RegisterConnector(this.SourceConnector);
		}

		public OrderedGridInputNode(NodeBase node, NodeCallback callback)
			: base(node, callback)
		{
			// The connector fields keep their default values here, so nothing is registered.
			GridEnabled = false;
		}

		public override IEnumerable<ConnectorDefinition> FilteredInputs
		{
			get
			{
				if (GridEnabled)
				{
					// Puts the source ahead of the first and second connectors in the input list.
					IComparer<ConnectorDefinition> comparer = new ConnectorOrderComparer((int)SourceConnector, (int)FirstConnector, (int)SecondConnector);
					return base.FilteredInputs.OrderBy(connector => connector, comparer);
				}
				return base.FilteredInputs;
			}
		}

		public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind taskKind, GridSubpart subpart, ConnectorId connector)
		{
			if (GridEnabled)
			{
				// Returns an empty subpart for the first connector where the source mask is all
				// zero, and for the second where it is all one. Any other case goes to
				// ConnectorGridNode.
				if (taskKind == TaskKind.GlobalCoords)
				{
					if (connector == FirstConnector || connector == SecondConnector)
					{
						ConnectorSide side = connector == FirstConnector ? ConnectorSide.First : ConnectorSide.Second;
						if (IsSubpartReady(taskKind, taskKind, subpart, side))
						{
							return GridOperations.CreateEmptySubpart();
						}
					}
				}
			}
			return base.ResolveNeighborhoodSubpart(ref taskKind, subpart, connector);
		}

		public override GridSubpart ResolveInputSubpartPair(TaskKind outputKind, TaskKind inputKind, GridSubpart subpart, ConnectorId connector)
		{
			if (GridEnabled)
			{
				// Both kinds must be GlobalCoords here, whereas the neighborhood resolver tests a
				// single kind.
				if (outputKind == TaskKind.GlobalCoords && inputKind == TaskKind.GlobalCoords)
				{
					if (connector == FirstConnector || connector == SecondConnector)
					{
						ConnectorSide side = connector == FirstConnector ? ConnectorSide.First : ConnectorSide.Second;
						if (IsSubpartReady(outputKind, inputKind, subpart, side))
						{
							return GridOperations.CreateEmptySubpart();
						}
					}
				}
			}
			return base.ResolveInputSubpartPair(outputKind, inputKind, subpart, connector);
		}

		/// <summary>
		/// The gating flag, private so that the nodes below read ConnectorGridNode's GridEnabled (a
		/// terrain output) under the same name.
		/// </summary>
		private bool GridEnabled
		{
			get
			{
				return gridEnabled;
			}
			set
			{
				gridEnabled = value;
			}
		}

		protected ConnectorId SourceConnector
		{
			get
			{
				return sourceConnector;
			}
			private set
			{
				sourceConnector = value;
			}
		}

		protected ConnectorId FirstConnector
		{
			get
			{
				return firstConnector;
			}
			private set
			{
				firstConnector = value;
			}
		}

		protected ConnectorId SecondConnector
		{
			get
			{
				return secondConnector;
			}
			private set
			{
				secondConnector = value;
			}
		}

		protected bool IsSubpartReady(TaskKind outputKind, TaskKind inputKind, GridSubpart subpart, ConnectorSide side)
		{
			// Returns false when the source connector has no value.
			object obj = Node.GetValue<ConnectorId>(this.SourceConnector);
			if (obj == null)
			{
				return false;
			}
			GridHandle sourceGrid = (GridHandle)obj;
			// Calls base directly, so the registered source gets ConnectorGridNode's rescaled
			// complete subpart and skips this class's override.
			GridSubpart sourceSubpart = base.ResolveInputSubpartPair(outputKind, inputKind, subpart, this.SourceConnector);
			// Requires the source subpart to be up to date and, for First, all mask values zero;
			// for Second, all mask values one.
			bool result = GridOperations.IsSubpartUpToDate(sourceGrid, sourceSubpart) && ((side == ConnectorSide.First) ? GridOperations.AreMaskSubpartValuesEqualToZero(sourceGrid, sourceSubpart) : GridOperations.AreMaskSubpartValuesEqualToOne(sourceGrid, sourceSubpart));
			// Runs only after both checks have finished reading sourceSubpart.
			DeleteSubpartIfChanged(sourceSubpart, subpart);
			return result;
		}

		protected sealed class ConnectorOrderComparer : IComparer<ConnectorDefinition>
		{
			private readonly int sourceId;
			private readonly int firstId;
			private readonly int secondId;

			public ConnectorOrderComparer(int source, int first, int second)
			{
				this.sourceId = source;
				this.firstId = first;
				this.secondId = second;
			}

			/// <summary>
			/// Only pairs of the source with the first or second connector are ranked; every other
			/// pair, including first against second, compares equal. For example, Compare(source,
			/// first) is -1 and Compare(second, source) is 1.
			/// </summary>
			public int Compare(ConnectorDefinition x, ConnectorDefinition y)
			{
				if (x.Id == this.sourceId)
				{
					if (y.Id == this.firstId || (y.Id == this.secondId))
					{
						return -1;
					}
				}
				if (y.Id == this.sourceId)
				{
					if (x.Id == this.firstId || (x.Id == this.secondId))
					{
						return 1;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Selects the mask value IsSubpartReady expects: First means all zero, Second means all
		/// one.
		/// </summary>
		protected enum ConnectorSide
		{
			First,
			Second
		}
	}
}
