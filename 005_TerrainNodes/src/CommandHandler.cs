/*
 * Declares a sealed node type whose behavior all comes from ConstantFloatNode; it adds only a
 * pass-through constructor.
 */
using System.Windows.Forms;
using GraphAssembly;
using CppInterface;
using System.Drawing;
using Color = System.Drawing.Color;
using RectangleF = System.Drawing.RectangleF;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using MoreLinq;

namespace TerrainNodes
{
    public sealed class CommandHandler : ConstantFloatNode
    {
        /// <summary>
        /// Passes the node and callback unchanged to the base constructor and sets up no state of
        /// its own.
        /// </summary>
        public CommandHandler(NodeBase node, NodeCallback callback) : base(node, callback)
        {
        }
    }
}
