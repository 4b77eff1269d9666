using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Diagram;
using Core;
using Graph;
using ns1;
using TerrainNodes;
using NodeFactory = App.Diagram.NodeFactory;

[assembly: InternalsVisibleTo("TerrainApp.Tests")]

namespace TerrainApp
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(Start());
		}

		/// <summary>
		/// Registers the program's services and creates its main window.
		/// </summary>
		internal static MainForm Start()
		{
			ServiceLocator.Register(new SelectionHolder());
			ServiceLocator.Register(new CommandExecutor());
			ServiceLocator.Register<IMessageBus>(new MessageBus());
			ServiceLocator.Register<IEditorContext>(new EditorContext());
			// The expiry registry's timer drives the task scheduler and the other idle work.
			ServiceLocator.Register<IExpiryRegistry>(new ExpiryRegistry());
			ServiceLocator.Register<IThreadFactory>(new ThreadFactory());
			ServiceLocator.Register<IBounds>(new GridBounds());
			ServiceLocator.Register<IEventBus>(new SessionEvents());
			ServiceLocator.Register<ILayoutProvider>(new NodeLayout());
			ServiceLocator.Register<INodeCategoryProvider>(new NodeModelCatalog());
			// The import nodes' disk cache of grids: on, in the user's own data, up to 4 GB.
			ServiceLocator.Register<IStorageSession>(new GridCacheStore(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TerrainGraphEditor", "GridCache")));
			GridCacheManager.CacheEnabled = true;
			GridCacheManager.MaxSizeBytes = 4L << 30;
			// Painted masks: their slot ids, and how they are saved with a document and read back.
			ServiceLocator.Register<IMaskCache>(new SlotAllocator());
			ServiceLocator.Register<IMaskNamer>(new MaskNameFormatter());
			ServiceLocator.Register<IMaskCollector>(new MaskCollector());
			ServiceLocator.Register<IMaskLoader>(new MaskLoader());
			ServiceLocator.Register(new PythonTaskService());
			NodeFactory nodeFactory = new NodeFactory(new List<NodeFactoryEntry>());
			List<NodeBinding> bindings = new List<NodeBinding>();
			List<object> factories = NodeFactories().ToList();
			foreach (object factory in factories)
			{
				AddNodeTypes(factory, nodeFactory, bindings, factories);
			}
			GraphEditor graphEditor = new GraphEditor(bindings);
			ServiceLocator.Register<IGraphEditor>(graphEditor);
			GraphController controller = new GraphController(nodeFactory, graphEditor, MainForm.CreateNodeControl) { CurrentBoard = new Board() };
			MainForm mainForm = new MainForm(nodeFactory, controller, graphEditor);
			ServiceLocator.Register<IMainWindow>(mainForm);
			ServiceLocator.Register<IMessageBoxService>(new MessageBoxService());
			return mainForm;
		}

		/// <summary>
		/// The node families, one factory each. A factory whose builders create other factories'
		/// nodes (the custom-node ids the warp builders use) comes after those.
		/// </summary>
		private static IEnumerable<object> NodeFactories()
		{
			yield return new CustomNodeFactory();
			yield return new ComponentGraphBuilder();
			yield return new TerrainGeneratorFactory();
			yield return new MaskNodeFactory();
			yield return new ColorNodeFactory();
			yield return new ImportNodeFactory();
			yield return new ExportNodeFactory();
			yield return new SimulationNodeFactory();
			yield return new CalculationNodeFactory();
			yield return new TerrainNodeBuilders();
			yield return new MaskTransformNodes();
		}

		/// <summary>
		/// Each Create*/Build* method of a factory that takes the NodeCallback gives one node type:
		/// its descriptor goes into the graph's node factory (what the palette offers and documents
		/// are read with), its binding to the graph editor (which makes each node's controller).
		/// A builder of nodes made of other node types (the warps) takes the node factory and the
		/// factory of those types too.
		/// </summary>
		private static void AddNodeTypes(object factory, NodeFactory nodeFactory, List<NodeBinding> bindings, List<object> factories)
		{
			NodeCallback callback = MainForm.CreateNodeControl;
			foreach (MethodInfo method in factory.GetType().GetMethods().Where(IsNodeTypeBuilder))
			{
				object[] arguments = method.GetParameters().Select(parameter => parameter.ParameterType == typeof(NodeCallback) ? callback : parameter.ParameterType == typeof(NodeFactory) ? nodeFactory : factories.First(parameter.ParameterType.IsInstanceOfType)).ToArray();
				Tuple<NodeDescriptor, NodeBinding> nodeType = (Tuple<NodeDescriptor, NodeBinding>)method.Invoke(factory, arguments);
				nodeFactory.Add(nodeType.Item1);
				bindings.Add(nodeType.Item2);
			}
		}

		private static bool IsNodeTypeBuilder(MethodInfo method)
		{
			return (method.Name.StartsWith("Create") || method.Name.StartsWith("Build")) && method.ReturnType == typeof(Tuple<NodeDescriptor, NodeBinding>) && method.GetParameters().Select(parameter => parameter.ParameterType).Reverse().Skip(1).All(new[] { typeof(NodeFactory), typeof(CustomNodeFactory), typeof(ComponentGraphBuilder) }.Contains) && method.GetParameters().Last().ParameterType == typeof(NodeCallback);
		}
	}
}
