using System;
using System.Collections.Generic;
using GridNative;
using TerrainNodes;
using Graph;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	/// <summary>
	/// Node that takes the color map of the input terrain grid and reports its progress on the
	/// color map output.
	/// </summary>
	internal sealed class ColorMapExtractNode : SubpartNode
	{
		private ActivatedNode<EmptyListener> node;

		public ColorMapExtractNode(ActivatedNode<EmptyListener> activatedNode, NodeCallback callback)
			: base(activatedNode, callback)
		{
			Node = activatedNode;
		}

		public override void ValidateColorMap()
		{
			// Only an existing output handle needs checking.
			GridHandle handle = GStruct0_2;
			if (handle.Boolean_0)
			{
				if (!HasInputColorMap(ConnectorId.PrimaryInputTerrain))
				{
					// Without an input color map the output is reset to the empty handle.
					GStruct0_2 = GridHandle.GStruct0_0;
				}
				else if (!GridHandle.smethod_0(handle, GetInputColorMap(ConnectorId.PrimaryInputTerrain)))
				{
					// A handle that no longer matches the input color map is marked unavailable
					// now and later.
					GridOperations.SetColorMapIsAvailable(handle, false);
					GridOperations.SetColorMapWillBeAvailable(handle, false);
				}
			}
		}

		public override void SyncWithGrid()
		{
			base.SyncWithGrid();
			// Falls back to const_0 when the input terrain has no color map.
			if (Node.GEnum125_0 != NodeState.const_0 && ((BaseNode)Node).Boolean_1 && !GridOperations.GetGridColorMap((GridHandle)Node.GetValue<ConnectorId>(ConnectorId.PrimaryInputTerrain)).Boolean_0)
			{
				Node.GEnum125_0 = NodeState.const_0;
			}
		}

		public override void UpdateProgress()
		{
			GridHandle gridColorMap = GridOperations.GetGridColorMap((GridHandle)Node.GetValue<ConnectorId>(ConnectorId.PrimaryInputTerrain));
			method_35(ConnectorId.PrimaryOutputColorMap, gridColorMap);
			// Exact comparison with 1 means the map is changed only once fully complete.
			if (GridOperations.GetGridFutureCompletionRate(gridColorMap).Equals(1f))
			{
				GClass198_0.GEnum125_0 = NodeState.Changed;
			}
		}

		public override void RefreshOutput()
		{
			GridHandle input = method_29(ConnectorId.PrimaryInputTerrain);
			GridHandle inputColorMap = (input.Boolean_0 ? GridOperations.GetGridColorMap(input) : GridHandle.GStruct0_0);
			GridHandle output = GStruct0_2;
			TileInfo tileInfo = NodeDefaults.gclass547_0;
			// A fresh color map of the default tile size is created when the output is missing or
			// matches the input's color map.
			if ((inputColorMap.Boolean_0 && GridHandle.smethod_0(inputColorMap, output)) || !output.Boolean_0)
			{
				method_35(ConnectorId.PrimaryOutputColorMap, GridOperations.CreateColorMap(tileInfo.Columns, tileInfo.Rows));
			}
		}

		public override GridSubpart PassThroughSettings(TaskKind taskKind, GridSubpart subpart)
		{
			return subpart;
		}

		public override GridSubpart ResolveOutputType(ref TaskKind taskKind, GridSubpart subpart, ConnectorId connectorId)
		{
			// The output task kind is always const_1, whatever the caller passed.
			taskKind = TaskKind.const_1;
			return base.ResolveOutputType(ref taskKind, subpart, connectorId);
		}

		public override ITask CreateExtractAction(TaskKind taskKind, GridSubpart subpart)
		{
			return method_43(TaskKind.const_0, "Extract color map", delegate
			{
			});
		}

		public override IEnumerable<ConnectorLink> GetCompletedOutputs(ConnectorId connectorId)
		{
			GridHandle output = GStruct0_2;
			if (output.Boolean_0 && GridOperations.GetGridFutureCompletionRate(output).Equals(1f))
			{
				GClass198_0.GEnum125_0 = NodeState.Changed;
				return GClass198_0.method_3<ConnectorId>(ConnectorId.PrimaryOutputColorMap);
			}
			return base.GetCompletedOutputs(connectorId);
		}

		public override IEnumerable<ConnectorLink> GetPendingOutputs(ConnectorId connectorId)
		{
			// A changed state with an unfinished color map is moved back to pending.
			if (GClass198_0.GEnum125_0 == NodeState.Changed && GridOperations.GetGridFutureCompletionRate(GStruct0_2) < 1f)
			{
				GClass198_0.GEnum125_0 = NodeState.Pending;
				return GClass198_0.method_3<ConnectorId>(ConnectorId.PrimaryOutputColorMap);
			}
			return base.GetPendingOutputs(connectorId);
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

		public override TileInfo GClass547_1
		{
			get
			{
				GridHandle gridColorMap = GridOperations.GetGridColorMap((GridHandle)Node.GetValue<ConnectorId>(ConnectorId.PrimaryInputTerrain));
				return new TileInfo(GridOperations.GetGridWidth(gridColorMap), GridOperations.GetGridHeight(gridColorMap), 1f);
			}
		}

		private bool HasInputColorMap(ConnectorId connectorId)
		{
			object obj = GClass198_0.GetValue<ConnectorId>(connectorId);
			if (obj == null)
			{
				return false;
			}
			GridHandle handle = (GridHandle)obj;
			if (!handle.Boolean_0)
			{
				return false;
			}
			return GridOperations.GetGridColorMap(handle).Boolean_0;
		}

		protected GridHandle GetInputColorMap(ConnectorId connectorId)
		{
			return GridOperations.GetGridColorMap(imethod_33(connectorId));
		}
	}
}
