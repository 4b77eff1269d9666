/*
 * A command that pairs a command phase with the component node model it concerns; both are fixed
 * when it is built.
 */
using ns1;

namespace App.Diagram {
    public class ComponentNodeReference : ICommand2 {
        public ComponentNodeReference(CommandPhase phase, ComponentNodeModel node) {
            Phase = phase;
            Node = node;
        }

        public CommandPhase Phase { get; private set; }
        public ComponentNodeModel Node { get; private set; }
    }
}
