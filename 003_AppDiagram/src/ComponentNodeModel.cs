using System;
using System.Collections.Generic;
using ns1;

namespace App.Diagram {
    public class ComponentNodeModel : NodeModel {
        /// <summary>
        /// Adds no state; every argument, including location and guid, passes to NodeModel.
        /// </summary>
        public ComponentNodeModel(Link link, int index, string name, List<ConnectorModel> connectors, IGraph graph, Point2 location = default, Guid? guid = default)
            : base(link, index, name, connectors, graph, location, guid) { }

        /// <summary>
        /// The palette category of a component model, by id or by library name, and its
        /// description (the fields its edit dialog sets).
        /// </summary>
        public int CategoryId { get => Int32_1; set => Int32_1 = value; }

        public string CategoryName { get => String_3 ?? ""; set => String_3 = value; }

        public string Message => String_2 ?? "";

        public IGraph Content => Graph;

        /// <summary>
        /// The help page of a built-in component node, relative to the help's folder.
        /// </summary>
        public string HelpPage { get; set; }
    }
}
