/*
 * Keeps a Manipulator's id unique among manipulators of the same kind in the graph's container.
 * When the state first leaves None, an id that another same-kind manipulator uses is replaced with
 * the smallest non-negative integer that no manipulator of any kind uses and that differs from the
 * current id.
 */
using Graph;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TerrainNodes
{
    public class SmallestFreeIdNode : CurveValueNode
    {
        public SmallestFreeIdNode(NodeBase node, NodeCallback callback) : base(node, callback) {}
        public override void UpdateState()
        {
            NodeState previousState = this.Node.State;
            base.UpdateState();
            // An id is assigned only on the change out of None, not on every update.
            bool flag = previousState == NodeState.None && this.Node.State != NodeState.None;
            if (flag)
            {
                this.AssignFreeId();
            }
        }
        public void AssignFreeId()
        {
            bool flag = !this.IsIdFree(this.ManipulatorData.ManipulatorId);
            if (flag)
            {
                this.ManipulatorData.ManipulatorId = this.FindFreeId(this.ManipulatorData.ManipulatorId);
            }
        }
        public int FindFreeId(int currentId)
        {
            HashSet<int> hashSet = new HashSet<int>(this.GetAllIds());
            // The current id is added so the result always differs from it, even when no other
            // manipulator holds that id.
            hashSet.Add(currentId);
            // With ids {0, 1, 3} and current id 1, the search gives 2.
            int num = 0;
            while (hashSet.Contains(num))
            {
                num++;
            }
            return num;
        }
        public bool IsIdFree(int id)
        {
            return !this.GetUsedIds().Contains(id);
        }
        public IEnumerable<int> GetUsedIds()
        {
            // This node and manipulators of other kinds are left out, so only a same-kind clash
            // counts as used.
            return (from node in Enumerable.Where<NodeBase>(NodeSequenceExtensions.ToNodesFromReadOnlyList((GraphContainer)this.ManipulatorData.Node.Graph.Container), (NodeBase other) => other.Data is Manipulator && other != this.Node && ((Manipulator)other.Data).Kind == this.ManipulatorData.Kind)
                    select ((Manipulator)node.Data).ManipulatorId).Distinct<int>();
        }
        public IEnumerable<int> GetAllIds()
        {
            // Every manipulator of any kind is included, this node as well.
            return (from node in Enumerable.Where<NodeBase>(NodeSequenceExtensions.ToNodesFromReadOnlyList((GraphContainer)this.ManipulatorData.Node.Graph.Container), (NodeBase other) => other.Data is Manipulator)
                    select ((Manipulator)node.Data).ManipulatorId).Distinct<int>();
        }
        private Manipulator ManipulatorData
        {
            get
            {
                return (Manipulator)this.Node.Data;
            }
        }
    }
}
