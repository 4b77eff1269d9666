/*
 * A base graph node that keeps a table of values keyed by connector id, such as native grid
 * handles and colour ramps, and releases them when they are removed, cleared or disposed while
 * KeepGridsAlive is true. Output connectors get a starting value when the node is built, when a
 * connector is added and when one is re-levelled; other connectors read their value through the
 * first link found for them. Each stored grid takes a display state derived from the lock,
 * selection, highlight and pause flags, and changing any of those flags pushes the state again.
 * Disposal waits for an open batch to end. Serialization nests the data object's batch info and
 * the base state in scoped sections, then runs registered handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using System.Globalization;

namespace TerrainNodes
{
    public abstract class NodeBase : GraphNode
    {
        private NodeState state;
        private GridNative.GridRequest request;
        private bool isFlagged;
        private bool keepGridsAlive = true;
        /// <summary>
        /// Handlers run at the end of Read; they are added and removed through the StateSaving
        /// event.
        /// </summary>
        private Action<NodeBase, Core.DataReader> stateSaving;
        /// <summary>
        /// Handlers run at the end of Write; they are added and removed through the StateLoading
        /// event.
        /// </summary>
        private Action<NodeBase, Core.DataWriter> stateLoading;
        /// <summary>
        /// Values keyed by connector number. GetValue reads this table only for output connectors,
        /// while SetValue writes any key.
        /// </summary>
        private Dictionary<int, object> values = new Dictionary<int, object>();
        private bool isHighlighted;
        private bool isSelected;
        private bool isPaused;
        /// <summary>
        /// Both flags are set only between BeginBatch and EndBatch. A Dispose call in that window
        /// sets disposePending, and EndBatch then runs the deferred Dispose.
        /// </summary>
        private bool batchActive;
        private bool disposePending;

        /// <summary>
        /// Supplied by subclasses. Read and Write cast it to Core.IBatchInfo, and Dispose disposes
        /// it when it is IDisposable.
        /// </summary>
        public abstract IGraphNode NodeData { get; }

        public NodeBase(NodeModel model)
            : base(model)
        {
            // Runs after the base constructor has taken the model, so Initialize seeds values for
            // the connectors the base already lists.
            this.Initialize();
        }

        public NodeBase(ComponentEntryModel entry)
            : base(entry, new GraphContainer())
        {
            this.Initialize();
        }


        public override void Dispose()
        {
            // While a batch is open the node is only marked; EndBatch calls Dispose again once the
            // batch closes.
            if (this.batchActive)
            {
                this.disposePending = true;
                return;
            }
            // The order is: the base first, then the data object if it is disposable, then the
            // stored values.
            base.Dispose();
            if (this.NodeData is IDisposable disposable)
            {
                disposable.Dispose();
            }
            // Grids and colour ramps are released only when KeepGridsAlive is true, but the table
            // is emptied in either case.
            if (this.KeepGridsAlive)
            {
                this.values.Values.ForEach(this.ReleaseValue);
            }
            this.values.Clear();
        }

        /// <summary>
        /// Reads a scope for batch info and one for base state, then runs StateSaving handlers
        /// inside the outer scope; Write must keep the same scope keys and order.
        /// </summary>
        public override void Read(Core.DataReader reader)
        {
            using (Core.SerializationScope.BeginRead<ParameterKey>(reader, ParameterKey.Generation1))
            {
                using (Core.SerializationScope.BeginRead<ParameterKey>(reader, ParameterKey.Generation2))
                {
                    ((Core.IBatchInfo)this.NodeData).Deserialize(reader);
                }
                using (Core.SerializationScope.BeginRead<ParameterKey>(reader, ParameterKey.Generation3))
                {
                    base.Read(reader);
                }
                // The field is copied to a local before the null check, so a handler removed from
                // another thread in between is not invoked through a null field.
                Action<NodeBase, Core.DataReader> action = this.stateSaving;
                if (action == null)
                {
                    return;
                }
                action(this, reader);
            }
        }


        /// <summary>
        /// Writes the outer scope, the batch-info scope and the base-state scope in the same
        /// nesting as Read. It then runs the StateLoading handlers with the writer before the outer
        /// scope closes.
        /// </summary>
        public override void Write(Core.DataWriter writer)
        {
            using (Core.SerializationScope.BeginWrite<ParameterKey>(writer, ParameterKey.Generation1))
            {
                using (Core.SerializationScope.BeginWrite<ParameterKey>(writer, ParameterKey.Generation2))
                {
                    ((Core.IBatchInfo)this.NodeData).Serialize(writer);
                }
                using (Core.SerializationScope.BeginWrite<ParameterKey>(writer, ParameterKey.Generation3))
                {
                    base.Write(writer);
                }
                Action<NodeBase, Core.DataWriter> action = this.stateLoading;
                if (action == null)
                {
                    return;
                }
                action(this, writer);
            }
        }

        /// <summary>
        /// An output key is looked up in this node's table and gives null when there is no entry.
        /// Any other key follows the first link found for it. When that link passes the smethod_3
        /// check, the value comes from the linked node under the link's vertex id; otherwise the
        /// result is null.
        /// </summary>
        public object GetValue<T>(T key) where T : IConvertible
        {
            if (base.GetNode<T>(key).Kind == ConnectorDirection.Output)
            {
                // Converted with the current culture; for int and enum keys this is the plain
                // number.
                int index = key.ToInt32(CultureInfo.CurrentCulture);
                this.values.TryGetValue(index, out var value);
                return value;
            }
            ConnectorLink link = base.FindFirstLink<T>(key);
            if (ConnectorLink.smethod_3(link, null))
            {
                // The linked node runs this same method, so an input wired to another input is
                // followed until an output's table entry is reached.
                return ConnectorExtensions2.ToNode(link).GetValue<int>(link.Vertex.Id);
            }
            return null;
        }

        /// <summary>
        /// Grid handles, null and DBNull all give null. Any other value goes through
        /// Convert.ChangeType to float, so an int 3 gives 3f, while a value that cannot be
        /// converted throws.
        /// </summary>
        public float? GetFloatValue<T>(T key) where T : IConvertible
        {
            object value = this.GetValue<T>(key);
            if (value is GridNative.GridHandle)
            {
                return null;
            }
            Type type = typeof(float);
            type = (Nullable.GetUnderlyingType(type) ?? type);
            if (value != null && !DBNull.Value.Equals(value))
            {
                return (float?)System.Convert.ChangeType(value, type);
            }
            return null;
        }

        /// <summary>
        /// Stores under the key's number whether or not the connector is an output. A valid grid
        /// takes the node's current display state at once, so it matches the grids that
        /// UpdateGridStates sets later.
        /// </summary>
        public void SetValue<T>(T key, object value) where T : IConvertible
        {
            int index = key.ToInt32(CultureInfo.CurrentCulture);
            this.values[index] = value;
            if (value is GridNative.GridHandle grid)
            {
                if (grid.IsValid)
                {
                    GridState state = this.GetGridState();
                    GridNative.GridOperations.SetGridState(grid, (int)state);
                }
            }
        }

        public bool IsGridValue<T>(T key) where T : IConvertible
        {
            // Goes through GetValue, so for a non-output key it tests the linked node's value.
            return this.GetValue<T>(key) is GridNative.GridHandle;
        }

        public override void BeginBatch()
        {
            base.BeginBatch();
            this.batchActive = true;
        }

        public override void EndBatch()
        {
            base.EndBatch();
            // The flag is cleared before the deferred Dispose, since otherwise that call would
            // only mark the node again. Because it is a bool and not a count, the first EndBatch
            // ends the deferral.
            this.batchActive = false;
            if (this.disposePending)
            {
                this.disposePending = false;
                this.Dispose();
            }
        }

        public override void AddNode(ConnectorDefinition connector)
        {
            // Only outputs get a starting value; InitializeConnectorValue decides what it is.
            base.AddNode(connector);
            if (connector.Kind == ConnectorDirection.Output)
            {
                this.InitializeConnectorValue(connector);
            }
        }

        public override void RemoveNode<T>(T key)
        {
            // The value is released and dropped before the base removes the connector, while
            // GetNode can still find the connector to report its direction.
            if (base.GetNode<T>(key).Kind == ConnectorDirection.Output)
            {
                int index = key.ToInt32(CultureInfo.CurrentCulture);
                if (this.values.TryGetValue(index, out var value))
                {
                    if (this.KeepGridsAlive)
                    {
                        this.ReleaseValue(value);
                    }
                    this.values.Remove(index);
                }
            }
            base.RemoveNode<T>(key);
        }

        public override void Clear()
        {
            // The base is cleared first; then every stored value is released if KeepGridsAlive is
            // true, and the table is emptied.
            base.Clear();
            if (this.KeepGridsAlive)
            {
                this.values.Values.ForEach(this.ReleaseValue);
            }
            this.values.Clear();
        }

        public override void SetNodeLevel(ConnectorDefinition connector, int index)
        {
            // An output's old value is released and removed before the base call, then a fresh
            // starting value is stored afterwards. A grid therefore does not carry over the level
            // change.
            if (connector.Kind == ConnectorDirection.Output && this.values.TryGetValue(connector.Id, out var value))
            {
                if (this.KeepGridsAlive)
                {
                    this.ReleaseValue(value);
                }
                this.values.Remove(connector.Id);
            }
            base.SetNodeLevel(connector, index);
            if (connector.Kind == ConnectorDirection.Output)
            {
                this.InitializeConnectorValue(connector);
            }
        }

        /// <summary>
        /// The connectors are removed through the base, which keeps their values alive; the two
        /// values are then stored back under the swapped ids, so only the other key changes.
        /// </summary>
        public virtual void SwapNodeValues(ConnectorDefinition first, ConnectorDefinition second)
        {
            int firstId = first.Id;
            int secondId = second.Id;
            bool hasFirst = false;
            bool hasSecond = false;
            object firstValue = null;
            object secondValue = null;
            // Values are read under the original ids, before either connector is renumbered.
            if (first.Kind == ConnectorDirection.Output)
            {
                hasFirst = this.values.TryGetValue(firstId, out firstValue);
                hasSecond = this.values.TryGetValue(secondId, out secondValue);
            }
            // These calls go to the base directly, so the RemoveNode override above does not run
            // for them.
            base.RemoveNode(firstId);
            base.RemoveNode(secondId);
            first.Id = secondId;
            second.Id = firstId;
            // The values still held at the old ids are dropped here, without being released.
            this.values.Remove(firstId);
            this.values.Remove(secondId);
            // For example, with ids 5 and 7 holding grids A and B, first ends with id 7 and second
            // with id 5, and the table maps 7 to A and 5 to B, so each value follows its
            // connector.
            if (first.Kind == ConnectorDirection.Output)
            {
                if (hasSecond)
                {
                    this.values[firstId] = secondValue;
                }
                if (hasFirst)
                {
                    this.values[secondId] = firstValue;
                }
            }
            // Re-added through the base, so the AddNode override does not overwrite the moved
            // values with fresh starting ones.
            base.AddNode(first);
            base.AddNode(second);
        }

        // The names sibling files give the node's settings, state and request.
        public IGraphNode Settings => this.NodeData;

        /// <summary>
        /// Another name for NodeData, as are Settings, Editor and Descriptor.
        /// </summary>
        public IGraphNode Data => this.NodeData;

        public IGraphNode Editor => this.NodeData;

        public IGraphNode Descriptor => this.NodeData;

        /// <summary>
        /// Whether the node is inside a component node (its settings name the component's node
        /// and connector it stands for), so it takes its value from there.
        /// </summary>
        public bool IsInputConnected => this.NodeData is IConnectorLink link && link.Node != null;

        /// <summary>
        /// Same test as IsInputConnected.
        /// </summary>
        public bool IsLinked => this.IsInputConnected;

        /// <summary>
        /// Passes straight through to State.
        /// </summary>
        public NodeState GEnum125_0
        {
            get => this.State;
            set => this.State = value;
        }

        /// <summary>
        /// The scheduler computes the nodes that are not paused after the selected ones, and the
        /// paused ones (such as new export nodes) last.
        /// </summary>
        public bool IsRequired => !this.IsPaused;

        /// <summary>
        /// Whether the node is still in its graph, so it may still show a cost.
        /// </summary>
        public bool IsLoaded => !this.IsDisposed;

        /// <summary>
        /// The connectors that may carry a grid into the node: its inputs and parameters.
        /// </summary>
        public IEnumerable<ConnectorDefinition> GridValueConnectors => this.AllConnectors.Where(connector => connector.Kind != ConnectorDirection.Output);

        /// <summary>
        /// The connectors whose input the node's last computation used.
        /// </summary>
        public HashSet<int> UsedConnectors { get; } = new HashSet<int>();

        /// <summary>
        /// Adding an id already in the set changes nothing.
        /// </summary>
        public void MarkConnectorUsed(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            this.UsedConnectors.Add((int)connectorId);
        }

        public NodeState State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }

        public bool IsRunning
        {
            get
            {
                return this.State == NodeState.Changed;
            }
        }

        public bool IsPaused
        {
            get
            {
                return this.isPaused;
            }
            set
            {
                this.isPaused = value;
                // Each of these flags feeds GetGridState, so each setter pushes the new state to
                // the node's grids.
                this.UpdateGridStates();
            }
        }

        public bool IsHighlighted
        {
            get
            {
                return this.isHighlighted;
            }
            set
            {
                this.isHighlighted = value;
                this.UpdateGridStates();
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
                this.UpdateGridStates();
            }
        }

        public override bool HasState
        {
            get
            {
                return this.State != NodeState.Idle;
            }
        }

        /// <summary>
        /// Selecting the node on the canvas selects it for the scheduler and its grids' display.
        /// </summary>
        public override bool IsMarked
        {
            get
            {
                return base.IsMarked;
            }
            set
            {
                base.IsMarked = value;
                this.IsSelected = value;
            }
        }

        public override bool IsLocked
        {
            get
            {
                return base.IsLocked;
            }
            set
            {
                base.IsLocked = value;
                // Locked outranks every other flag in GetGridState, so this setter can change the
                // state of every grid at once.
                this.UpdateGridStates();
            }
        }

        public GridNative.GridRequest Request
        {
            get
            {
                return this.request;
            }
            set
            {
                this.request = value;
            }
        }

        public bool IsFlagged
        {
            get
            {
                return this.isFlagged;
            }
            set
            {
                this.isFlagged = value;
            }
        }


        /// <summary>
        /// Defaults to true. While it is true, Dispose, Clear, RemoveNode and SetNodeLevel release
        /// stored grids and colour ramps; while it is false, they only drop the table entries.
        /// </summary>
        public bool KeepGridsAlive
        {
            get
            {
                return this.keepGridsAlive;
            }
            set
            {
                this.keepGridsAlive = value;
            }
        }

        public event Action<NodeBase, Core.DataReader> StateSaving
        {
            // Lock-free add: the combined delegate is stored only if the field still holds the
            // list it was built from. Otherwise the loop retries with the newer list, so
            // concurrent subscribers are not lost.
            add
            {
                Action<NodeBase, Core.DataReader> action = this.stateSaving;
                Action<NodeBase, Core.DataReader> action2;
                do
                {
                    action2 = action;
                    Action<NodeBase, Core.DataReader> value2 = (Action<NodeBase, Core.DataReader>)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange<Action<NodeBase, Core.DataReader>>(ref this.stateSaving, value2, action2);
                }
                while (action != action2);
            }
            // Same compare-and-retry loop, using Delegate.Remove instead of Delegate.Combine.
            remove
            {
                Action<NodeBase, Core.DataReader> action = this.stateSaving;
                Action<NodeBase, Core.DataReader> action2;
                do
                {
                    action2 = action;
                    Action<NodeBase, Core.DataReader> value2 = (Action<NodeBase, Core.DataReader>)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange<Action<NodeBase, Core.DataReader>>(ref this.stateSaving, value2, action2);
                }
                while (action != action2);
            }
        }

        public event Action<NodeBase, Core.DataWriter> StateLoading
        {
            // Same lock-free pattern as StateSaving, for the handlers that Write calls.
            add
            {
                Action<NodeBase, Core.DataWriter> action = this.stateLoading;
                Action<NodeBase, Core.DataWriter> action2;
                do
                {
                    action2 = action;
                    Action<NodeBase, Core.DataWriter> value2 = (Action<NodeBase, Core.DataWriter>)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange<Action<NodeBase, Core.DataWriter>>(ref this.stateLoading, value2, action2);
                }
                while (action != action2);
            }
            remove
            {
                Action<NodeBase, Core.DataWriter> action = this.stateLoading;
                Action<NodeBase, Core.DataWriter> action2;
                do
                {
                    action2 = action;
                    Action<NodeBase, Core.DataWriter> value2 = (Action<NodeBase, Core.DataWriter>)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange<Action<NodeBase, Core.DataWriter>>(ref this.stateLoading, value2, action2);
                }
                while (action != action2);
            }
        }

        /// <summary>
        /// Sets the node to Idle and seeds a starting value for each output connector the base
        /// already holds.
        /// </summary>
        private void Initialize()
        {
            this.State = NodeState.Idle;
            foreach (ConnectorDefinition connector in this.AllNodes)
            {
                if (connector.Kind == ConnectorDirection.Output)
                {
                    this.InitializeConnectorValue(connector);
                }
            }
        }



        /// <summary>
        /// Flow connectors start with the empty grid handle; ColorRamp kinds start with a new colour
        /// ramp; other kinds get no entry, so GetValue returns null for them.
        /// </summary>
        private void InitializeConnectorValue(ConnectorDefinition connector)
        {
            ConnectorKind kind = ConnectorExtensions.GetConnectorKind(connector);
            // This test comes first, so a flow connector gets the grid handle even if its kind is
            // also ColorRamp.
            if (ConnectorExtensions.IsFlowKind(connector))
            {
                this.values[connector.Id] = GridNative.GridHandle.GStruct0_0;
                return;
            }
            if (kind == ConnectorKind.ColorRamp)
            {
                this.values[connector.Id] = new GridNative.ColorRampResult();
            }
        }

        /// <summary>
        /// Computes the state once, then pushes it to the grid of each flow connector listed by
        /// ForwardNodesKind2. Non-flow connectors and invalid handles are skipped.
        /// </summary>
        private void UpdateGridStates()
        {
            GridState state = this.GetGridState();
            foreach (GridNative.GridHandle item in from grid in from connector in this.ForwardNodesKind2
                where ConnectorExtensions.IsFlowKind(connector)
                    select this.GetGrid(connector)
                where grid.IsValid
                    select grid)
            {
                GridNative.GridOperations.SetGridState(item, (int)state);
            }
        }

        /// <summary>
        /// Fixed priority: a node that is both locked and selected gives Locked, a selected and
        /// paused one gives Selected, and with no flag set the result is Plain.
        /// </summary>
        private GridState GetGridState()
        {
            if (this.IsLocked) return GridState.Locked;
            if (this.IsSelected) return GridState.Selected;
            if (this.IsHighlighted) return GridState.Highlighted;
            if (this.IsPaused) return GridState.Paused;
            return GridState.Plain;
        }

        /// <summary>
        /// RGB grids and other grids go through different native release calls, and invalid handles
        /// are left alone. A colour ramp is deleted only when HandleValidity.smethod_0 passes for
        /// it, and any other value type is ignored.
        /// </summary>
        private void ReleaseValue(object value)
        {
            if (value is GridNative.GridHandle grid)
            {
                if (grid.IsValid)
                {
                    if (GridNative.GridKinds.IsRgb(grid))
                    {
                        GridNative.GridOperations.ReleaseRgbGrid(grid);
                        return;
                    }
                    GridNative.GridOperations.DeleteGrid(grid);
                    return;
                }
            }
            else if (value is GridNative.ColorRampResult)
            {
                GridNative.ColorRampResult colorRamp = (GridNative.ColorRampResult)value;
                if (GridNative.HandleValidity.smethod_0(colorRamp))
                {
                    GridNative.GridOperations.DeleteTerrainColorRamp(colorRamp);
                }
            }
        }

        /// <summary>
        /// Goes through GetValue, so it reads the linked node's value for a non-output connector.
        /// UpdateGridStates calls it only for flow connectors, whose values start as grid handles.
        /// </summary>
        private GridNative.GridHandle GetGrid(ConnectorDefinition connector)
        {
            return (GridNative.GridHandle)this.GetValue<int>(connector.Id);
        }
    }
}
