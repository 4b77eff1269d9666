/*
 * Cleans a node's label and makes it unique within the node's GraphContainer. EnsureValidName
 * keeps only ASCII letters, digits and underscores. When the result is empty, or matches another
 * node's label ignoring case, it picks a default. The default family depends on the node's data
 * type: Input, Output or Parameter names, numbered upward until one is free. Nodes whose data fits
 * none of these types end with an empty label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Graph;

namespace TerrainNodes
{
    /// <summary>
    /// Auto name input or output to avoid duplicate or name empty.
    /// </summary>
    public sealed class NodeNameSanitizer
    {
        private readonly NodeBase _node;
        public NodeNameSanitizer(NodeBase node)
        {
            this._node = node;
        }
        public void EnsureValidName()
        {
            // Without an owner there is no container to search, so the label is left as it is.
            if (this.OwnerNode is null) return;
            this._node.Label = this.SanitizeName(this._node.Label);
            // Sanitizing comes first, so the uniqueness check compares the cleaned name.
            if (this._node.Label == "" || this.IsNameTaken(this._node.Label))
            {
                this._node.Label = this.CreateDefaultName();
            }
            return;
        }
        public string SanitizeName(string name)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string text = name;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c < '\u0080' && (char.IsLetterOrDigit(c) || c == '_'))
                {
                    stringBuilder.Append(c);
                }
            }
            return stringBuilder.ToString();
        }
        private string CreateDefaultName()
        {
            IGraphNode value = this._node.NodeData;
            // The checks run in this order, so data that is a DepositionNode or ScatterNode and
            // also IPreviewable gets an Input or Output name.
            if (value is DepositionNode)
            {
                return this.CreateUniqueName(ColorNodeDisplayNames.Input, ColorNodeDisplayNames.InputN);
            }
            if (value is ScatterNode)
            {
                return this.CreateUniqueName(ColorNodeDisplayNames.Output, ColorNodeDisplayNames.OutputN);
            }
            if (value is IPreviewable)
            {
                return this.CreateUniqueName(ColorNodeDisplayNames.Parameter, ColorNodeDisplayNames.ParameterN);
            }
            return "";
        }
        /// <summary>
        /// The plain name is returned if it is free. Otherwise the format is filled with 2, then 3,
        /// and so on. If the plain name and the number 2 are both taken, the result uses 3.
        /// </summary>
        private string CreateUniqueName(string name, string numberedFormat)
        {
            if (!this.IsNameTaken(name))
            {
                return name;
            }
            int num = 2;
            string text;
            do
            {
                text = string.Format(numberedFormat, num);
                num++;
            }
            while (this.IsNameTaken(text));
            return text;
        }
        private bool IsNameTaken(string name)
        {
            // Ignoring case means "height" and "Height" count as the same name.
            return this.OtherNodes.Any(x => x.Label.Equals(name, StringComparison.OrdinalIgnoreCase));
        }
        private IEnumerable<GraphNode> OtherNodes
        {
            get
            {
                // The node itself is excluded, so its own current label never counts as taken.
                return Container.Regions.Where(this.IsOtherNode);
            }
        }
        private GraphContainer Container
        {
            get
            {
                return (GraphContainer)OwnerNode.Binding.Graph;
            }
        }
        private bool IsOtherNode(GraphNode node)
        {
            return node != this._node;
        }
        private GraphNode OwnerNode
        {
            get
            {
                // The explicit casts require NodeData to implement both IParameterized and
                // IConnectorLink; otherwise an InvalidCastException is thrown.
                return ((IConnectorLink)((IParameterized)this._node.NodeData)).Node;
            }
        }
    }
}
