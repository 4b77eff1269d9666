/*
 * A command that pairs a component action with a node model; ReferenceMatcher counts it as a
 * board's when ChildBoards holds that node.
 */
using System;
using ns1;

namespace App.Diagram {
    public class NodeReference : ICommand2 {
        public NodeReference(ComponentAction action, NodeModel node) {
            Action = action;
            Node = node;
        }

        public ComponentAction Action { get; private set; }
        public NodeModel Node { get; private set; }
    }
}
