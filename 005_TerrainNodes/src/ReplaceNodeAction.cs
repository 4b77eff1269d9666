/*
 * Swaps one key-value entry in the ReferenceMap of a node's ReferenceMapper data. Execute removes
 * the old key and adds the new pair, Undo reverses this, and Redo repeats Execute.
 */
using Core;
using Graph;

namespace TerrainNodes
{
    internal sealed class ReplaceNodeAction : IAction
    {
        private readonly Shape oldValue;

        private readonly Shape newValue;

        private readonly Shape oldKey;

        private readonly Shape newKey;

        private readonly NodeBase node;

        public ReplaceNodeAction(Shape oldValue, Shape newValue, Shape oldKey, Shape newKey, NodeBase node)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
            this.oldKey = oldKey;
            this.newKey = newKey;
            this.node = node;
        }

        public void Execute()
        {
            Mapper.ReferenceMap.Remove(oldKey);
            Mapper.ReferenceMap.Add(newKey, newValue);
        }

        /// <summary>
        /// Expects the state Execute left: it removes newKey and puts back oldKey with oldValue, so
        /// calls should alternate, starting with Execute.
        /// </summary>
        public void Undo()
        {
            Mapper.ReferenceMap.Remove(newKey);
            Mapper.ReferenceMap.Add(oldKey, oldValue);
        }

        public void Redo()
        {
            Execute();
        }

        public string Description
        {
            get
            {
                return "Action_ReplaceGraphObjectInsideComponentNode (internal action)";
            }
        }

        /// <summary>
        /// Assumes the node's settings are a ReferenceMapper; the cast throws otherwise.
        /// </summary>
        private ReferenceMapper Mapper
        {
            // Read from node on each call rather than cached, so every step acts on the node's
            // data at that moment.
            get
            {
                return (ReferenceMapper)node.NodeData;
            }
        }
    }
}
