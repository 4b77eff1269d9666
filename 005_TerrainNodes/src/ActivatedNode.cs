/*
 * Wraps a node model or component entry in a node whose data is a new T, made once in either
 * constructor and handed out as IGraphNode by NodeData.
 */
using GridNative;
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class ActivatedNode<T> : NodeBase where T : IGraphNode, new()
    {
        private T instance;

        public ActivatedNode(NodeModel model) : base(model)
        {
            Instance = new T();
        }

        public ActivatedNode(ComponentEntryModel entry) : base(entry)
        {
            Instance = new T();
        }

        public override IGraphNode NodeData
        {
            get
            {
                return (IGraphNode)Instance;
            }
        }

        public T Instance
        {
            get
            {
                return instance;
            }
            // Private, so the T built by the constructor stays for the node's whole life.
            private set
            {
                instance = value;
            }
        }
    }
}
