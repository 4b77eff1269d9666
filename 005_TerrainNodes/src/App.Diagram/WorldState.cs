using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Diagram
{
	/// <summary>
	/// The graph node under the names the terrain nodes (005) give its members, and what they keep
	/// on it: the cost of computing it, batches and whether it holds a computed state.
	/// </summary>
	public partial class WorldState
	{
		/// <summary>
		/// What computing the node costs: the grid (time) part and the memory part, and the
		/// progress of a running computation.
		/// </summary>
		public struct CostEstimate
		{
			public float GridCost;

			public float MemoryCost;

			public float Progress;

			public bool IsIndeterminate;

			/// <summary>
			/// What Progress counts up to (100 for a percentage).
			/// </summary>
			public float Total;

			public bool IsUnknown { get => IsIndeterminate; set => IsIndeterminate = value; }

			public float Time { get => GridCost; set => GridCost = value; }

			public float Memory { get => MemoryCost; set => MemoryCost = value; }

			public float Cost { get => GridCost; set => GridCost = value; }

			public float AdjustedCost { get => MemoryCost; set => MemoryCost = value; }

			public float TimeCost { get => GridCost; set => GridCost = value; }

			public float OutputGridCount { get => MemoryCost; set => MemoryCost = value; }

			public static bool AreEqual(CostEstimate first, CostEstimate second)
			{
				return first.GridCost == second.GridCost && first.MemoryCost == second.MemoryCost && first.Progress == second.Progress && first.IsIndeterminate == second.IsIndeterminate;
			}

			public static bool NotEqual(CostEstimate first, CostEstimate second) => !AreEqual(first, second);

			public static bool AreDifferent(CostEstimate first, CostEstimate second) => !AreEqual(first, second);

			public static bool operator ==(CostEstimate first, CostEstimate second) => AreEqual(first, second);

			public static bool operator !=(CostEstimate first, CostEstimate second) => !AreEqual(first, second);

			public override bool Equals(object other) => other is CostEstimate estimate && AreEqual(this, estimate);

			public override int GetHashCode() => GridCost.GetHashCode() ^ MemoryCost.GetHashCode();
		}

		private CostEstimate cost;

		/// <summary>
		/// The canvas shows a cost as the node's progress bar (GStruct29_0): the part done of it.
		/// </summary>
		public CostEstimate Cost
		{
			get => cost;
			set
			{
				cost = value;
				GStruct29_0 = new TaskProgress { Single_0 = value.GridCost, Single_1 = value.MemoryCost, Boolean_0 = value.IsIndeterminate };
			}
		}

		public CostEstimate Estimate { get => Cost; set => Cost = value; }

		public NodeModel Model => (NodeModel)Source;

		public NodeModel Entry => Model;

		/// <summary>
		/// The node's name on the canvas.
		/// </summary>
		public string Caption
		{
			get => Label;
			set => Label = value;
		}

		/// <summary>
		/// The node type the node was made from, whose name the tooltip shows.
		/// </summary>
		public NodeBase DatabaseItem => Source;

		/// <summary>
		/// A disabled node computes its pass-through: the scheduler takes its live (bypass) tasks.
		/// </summary>
		public bool IsLiveMode => !((Shape)this).IsVisible;

		public bool IsActive => SourceIsActive;


		public virtual bool HasState => false;

		public virtual void BeginBatch()
		{
		}

		public virtual void EndBatch()
		{
		}

		public IEnumerable<ConnectorModel> AllConnectors => AllNodes;

		public IEnumerable<ConnectorModel> Connectors => AllNodes;

		public IEnumerable<ConnectorModel> InputConnectors => ForwardNodes;

		public IEnumerable<ConnectorModel> OutputConnectors => ForwardNodesKind1;

		public IEnumerable<Slot> OutputLinks => OutgoingLinks;

		public void AddConnector(ConnectorModel connector) => AddNode(connector);

		/// <summary>
		/// The graph a component node holds (its copy of its model's graph).
		/// </summary>
		public Binding SubGraph => Binding;

		public Binding Host => Binding;

		public Binding Graph => Binding;

		/// <summary>
		/// Whether a component node shows its inner graph.
		/// </summary>
		public bool IsExpanded { get; set; }

		public string Comment
		{
			get => Title;
			set => Title = value;
		}

		public IEnumerable<ConnectorModel> LinkedConnectors => NodesWithLinks;

		public IEnumerable<ConnectorModel> Definitions => AllNodes;

		/// <summary>
		/// Nodes of a type marked so (the Python script node) keep the values of their outputs
		/// between runs.
		/// </summary>
		public bool PreserveOutputs => Model.Boolean_1;

		public IEnumerable<ConnectorModel> ConnectedInputs => ForwardNodes.Where(connector => ContainsLinks(connector.Id));

		public IEnumerable<ConnectorModel> OutputDefinitions => ForwardNodesKind1;

		/// <summary>
		/// A script node's connectors: its inputs (values and parameters it reads) and its outputs
		/// (textures it writes).
		/// </summary>
		public IEnumerable<ConnectorModel> ParameterConnectors => ForwardNodes;

		public IEnumerable<ConnectorModel> TextureConnectors => ForwardNodesKind1;

		/// <summary>
		/// The links into the node's inputs and parameters.
		/// </summary>
		public IEnumerable<Slot> InputLinks => ForwardLinks;

		public IEnumerable<Slot> SourceLinks => InputLinks;

		public ConnectorModel GetDefinition<T>(T id) where T : IConvertible => GetNode(id);

		public Slot GetInputLink<T>(T id) where T : IConvertible => FindFirstLink(id);

		public bool IsConnected<T>(T id) where T : IConvertible => ContainsLinks(id);

		public bool HasLinks<T>(T id) where T : IConvertible => ContainsLinks(id);

		public bool HasValue<T>(T id) where T : IConvertible => ContainsNode(id);

		public bool HasConnector<T>(T id) where T : IConvertible => ContainsNode(id);

		public bool HasInput<T>(T id) where T : IConvertible => ContainsNode(id) && GetNode(id).Kind != ElementKind.Output;

		public ConnectorModel GetConnector<T>(T id) where T : IConvertible => GetNode(id);

		public Slot GetLink<T>(T id) where T : IConvertible => FindFirstLink(id);

		public IEnumerable<Slot> GetLinks<T>(T id) where T : IConvertible => FindLinks(id) ?? Enumerable.Empty<Slot>();

	}
}
