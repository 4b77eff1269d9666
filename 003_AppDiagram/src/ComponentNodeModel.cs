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
    }
}
