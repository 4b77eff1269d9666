// Writes the two warp components of WarpResources.resx (base64 files TerrainWarp.b64 and
// MaskWarp.b64 in the folder given) with the program's own node types and serializer. Build and
// run it beside the program, under a display (xvfb-run):
//   mcs -out:Gen.exe -r:TerrainApp.exe -r:System.Drawing -r:System.Windows.Forms WarpComponents.cs
//   xvfb-run -a mono Gen.exe <folder>

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using App.Diagram;
using Core;
using TerrainNodes;
using Graph;
using ns1;
using NodeFactory = App.Diagram.NodeFactory;
using NodeDescriptor = App.Diagram.NodeFactoryEntry;
using NodeAssembly.Data.Nodes;

// Writes the built-in warp components (terrain and mask) with the program's own serializer:
// an entry wired to an exit, and the intensity, scale and seed parameters.
static class Gen
{
	static void Main(string[] args)
	{
		// The program's start registers the services and the node types (its registry).
		object form = typeof(GraphController).Assembly.GetType("TerrainApp.Program").GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		NodeFactory factory = (NodeFactory)form.GetType().GetProperty("NodeFactory").GetValue(form);
		foreach (string kind in new[] { "Terrain", "Mask" })
		{
			bool terrain = kind == "Terrain";
			Board inner = new Board();
			WorldState entry = factory.CreatePort((int)(terrain ? NodeModelId.ComponentTerrainEntry : NodeModelId.ComponentMaskEntry));
			WorldState exit = factory.CreatePort((int)(terrain ? NodeModelId.ComponentTerrainExit : NodeModelId.ComponentMaskExit));
			((IConnectorLink)((TerrainNodes.NodeBase)entry).NodeData).Connector = ConnectorId.ComponentFirstMandatoryInput;
			((IConnectorLink)((TerrainNodes.NodeBase)exit).NodeData).Connector = ConnectorId.ComponentFirstOutput;
			entry.Label = "Input";
			exit.Label = "Output";
			entry.Position = new Point2(0, 0);
			exit.Position = new Point2(400, 0);
			new SlotPair(new Slot(entry, entry.AllNodes.First().Id), new Slot(exit, exit.AllNodes.First().Id)).Connect();
			inner.AddRegion(entry);
			inner.AddRegion(exit);
			List<ConnectorModel> connectors = new List<ConnectorModel>
			{
				new ConnectorModel("Input", 12001, ElementKind.Input, terrain ? 0 : 1, default(Point2), Toggle.Off),
				new ConnectorModel("Output", 12401, ElementKind.Output, terrain ? 0 : 1, default(Point2), Toggle.Off)
			};
			string[] names = { "Intensity", "Scale", "Seed" };
			for (int i = 0; i < names.Length; i++)
			{
				WorldState parameter = factory.CreatePort((int)NodeModelId.ComponentFloatParameter);
				FloatRangeSetting setting = (FloatRangeSetting)((TerrainNodes.NodeBase)parameter).NodeData;
				setting.Connector = (ConnectorId)(12201 + i);
				setting.Title = names[i];
				parameter.Label = names[i];
				parameter.Position = new Point2(0, 150 * (i + 1));
				inner.AddRegion(parameter);
				connectors.Add(new ConnectorModel(names[i], 12201 + i, ElementKind.Horizontal, 4, default(Point2), Toggle.Off));
			}
			ComponentNodeModel model = new NodeGraphBuilder(factory).CreateNodeWithId(null, (int)NodeModelId.ComponentFirstValue, "Warp", connectors, inner, new Point2(0, 0), Guid.NewGuid());
			// Listed with the terrain or mask transformations, as the warp node is.
			model.Int32_1 = (int)(terrain ? NodeModelCategoryId.TerrainTransformation : NodeModelCategoryId.MaskTransformation);
			using (MemoryStream stream = new MemoryStream())
			{
				new NodeSerializer().WriteNode(model, new DataWriter(stream), new GraphSerializer());
				File.WriteAllText(Path.Combine(args[0], kind + "Warp.b64"), Convert.ToBase64String(stream.ToArray()));
			}
		}
	}
}
