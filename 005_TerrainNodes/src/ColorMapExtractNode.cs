/*
 * Exposes the color map of the grid on the primary input terrain connector as the node's primary
 * output color map. UpdateGridSettings and ReapplyConnectors put a grid on the output connector.
 * ApplyColorMapAvailability resets or flags the output against the input's color map, and
 * UpdateState marks the node Invalid when the input has none. PropagateChange and GetOutputLinks
 * move the node between Changed and Pending, depending on whether the output's future completion
 * rate has reached 1, and return the output links in those cases.
 */
using System;
using System.Collections.Generic;
using GridNative;
using TerrainNodes;
using Graph;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	internal sealed class ColorMapExtractNode : SubpartNode
	{
		/// <summary>
		/// Backing store for Node, set once in the constructor.
		/// </summary>
		private ActivatedNode<EmptyListener> node;

		public ColorMapExtractNode(ActivatedNode<EmptyListener> activatedNode, NodeCallback callback)
			: base(activatedNode, callback)
		{
			Node = activatedNode;
		}

		/// <summary>
		/// Does nothing unless the current output handle is valid.
		/// </summary>
		public override void ApplyColorMapAvailability()
		{
			GridHandle handle = PrimaryColorMap;
			if (handle.IsValid)
			{
				// HasInputColorMap is checked first, so GetInputColorMap below is only reached
				// when the input carries a valid color map.
				if (!HasInputColorMap(ConnectorId.PrimaryInputTerrain))
				{
					// With no input color map left, the output is reset to GridHandle.GStruct0_0
					// instead of keeping a stale handle.
					PrimaryColorMap = GridHandle.GStruct0_0;
				}
				else if (!GridHandle.smethod_0(handle, GetInputColorMap(ConnectorId.PrimaryInputTerrain)))
				{
					// When GridHandle.smethod_0 of the output and the input color map is false,
					// the output stays connected but is flagged as neither available now nor
					// later.
					GridOperations.SetColorMapIsAvailable(handle, false);
					GridOperations.SetColorMapWillBeAvailable(handle, false);
				}
			}
		}

		public override void UpdateState()
		{
			base.UpdateState();
			// Invalid when the input terrain has no color map: there is none to extract.
			if (Node.GEnum125_0 != NodeState.Invalid && Node.IsEnabled && !GridOperations.GetGridColorMap(GetConnectorGridOrDefault(ConnectorId.PrimaryInputTerrain)).IsValid)
			{
				Node.GEnum125_0 = NodeState.Invalid;
			}
		}

		public override void ReapplyConnectors()
		{
			// Forwards the input terrain's color map handle itself to the output connector.
			GridHandle gridColorMap = GridOperations.GetGridColorMap(GetConnectorGridOrDefault(ConnectorId.PrimaryInputTerrain));
			SetConnectorGrid(ConnectorId.PrimaryOutputColorMap, gridColorMap);
			// The match must be exact: at a rate of 0.99 the state is left as it was.
			if (GridOperations.GetGridFutureCompletionRate(gridColorMap).Equals(1f))
			{
				Node.GEnum125_0 = NodeState.Changed;
			}
		}

		public override void UpdateGridSettings()
		{
			GridHandle input = GetConnectorGridOrDefault(ConnectorId.PrimaryInputTerrain);
			GridHandle inputColorMap = (input.IsValid ? GridOperations.GetGridColorMap(input) : GridHandle.GStruct0_0);
			GridHandle output = PrimaryColorMap;
			TileInfo tileInfo = NodeDefaults.DefaultTile;
			// A new color map the size of NodeDefaults.DefaultTile is created when the output is
			// not valid, or when the input color map is valid and GridHandle.smethod_0 holds for
			// it and the current output.
			if ((inputColorMap.IsValid && GridHandle.smethod_0(inputColorMap, output)) || !output.IsValid)
			{
				SetConnectorGrid(ConnectorId.PrimaryOutputColorMap, GridOperations.CreateColorMap(tileInfo.Columns, tileInfo.Rows));
			}
		}

		public override GridSubpart UpdateSubpart(TaskKind taskKind, GridSubpart subpart)
		{
			// No resizing or clipping: the requested subpart passes through unchanged.
			return subpart;
		}

		public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind taskKind, GridSubpart subpart, ConnectorId connectorId)
		{
			// The output task kind is always ColorMap, whatever the caller passed.
			taskKind = TaskKind.ColorMap;
			return base.ResolveNeighborhoodSubpart(ref taskKind, subpart, connectorId);
		}

		public override ITask CreateTask(TaskKind taskKind, GridSubpart subpart)
		{
			// The given task kind and subpart are ignored; the handler is always built with
			// TaskKind.Full.
			return CreateHandlerWithAction(TaskKind.Full, "Extract color map", delegate
			{
			});
		}

		public override IEnumerable<ConnectorLink> PropagateChange(ConnectorId connectorId)
		{
			GridHandle output = PrimaryColorMap;
			// Once the output is fully computed (rate exactly 1), the node becomes Changed and
			// only the output color map links are propagated.
			if (output.IsValid && GridOperations.GetGridFutureCompletionRate(output).Equals(1f))
			{
				Node.GEnum125_0 = NodeState.Changed;
				return Node.FindLinks<ConnectorId>(ConnectorId.PrimaryOutputColorMap);
			}
			return base.PropagateChange(connectorId);
		}

		public override IEnumerable<ConnectorLink> GetOutputLinks(ConnectorId connectorId)
		{
			// The opposite case of PropagateChange: a Changed node whose output rate is still
			// below 1 drops back to Pending.
			if (Node.GEnum125_0 == NodeState.Changed && GridOperations.GetGridFutureCompletionRate(PrimaryColorMap) < 1f)
			{
				Node.GEnum125_0 = NodeState.Pending;
				return Node.FindLinks<ConnectorId>(ConnectorId.PrimaryOutputColorMap);
			}
			return base.GetOutputLinks(connectorId);
		}

		public ActivatedNode<EmptyListener> Node
		{
			get
			{
				return node;
			}
			private set
			{
				node = value;
			}
		}

		public override TileInfo OutputTileInfo
		{
			get
			{
				GridHandle gridColorMap = GridOperations.GetGridColorMap(GetConnectorGridOrDefault(ConnectorId.PrimaryInputTerrain));
				// Width and height are read from the input terrain's color map on each access, not
				// from the output.
				return new TileInfo(GridOperations.GetGridWidth(gridColorMap), GridOperations.GetGridHeight(gridColorMap), 1f);
			}
		}

		private bool HasInputColorMap(ConnectorId connectorId)
		{
			// Null and invalid handles both count as no color map.
			object obj = Node.GetValue<ConnectorId>(connectorId);
			if (obj == null)
			{
				return false;
			}
			GridHandle handle = (GridHandle)obj;
			if (!handle.IsValid)
			{
				return false;
			}
			return GridOperations.GetGridColorMap(handle).IsValid;
		}

		protected GridHandle GetInputColorMap(ConnectorId connectorId)
		{
			return GridOperations.GetGridColorMap(imethod_33(connectorId));
		}
	}
}
