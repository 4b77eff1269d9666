using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App.Diagram;
using Core;
using LightingControls;
using ns1;
using TerrainNodes;
using NodeAssembly.Data.Nodes;
using NodeFactory = App.Diagram.NodeFactory;
using TaskScheduler = TerrainNodes.TaskScheduler;

namespace TerrainApp
{
	/// <summary>
	/// The program's main window: the graph canvas with the open document, the palette of node
	/// types and the menu. The document's nodes are computed by its task scheduler.
	/// </summary>
	public class MainForm : Form, IMainWindow, IProjectService
	{
		private const string FileFilter = "Terrain graphs (*.graph)|*.graph|All files (*.*)|*.*";

		private readonly GraphView graphView;

		private ToolStripMenuItem undoItem;

		private ToolStripMenuItem redoItem;

		private ToolStripMenuItem copyItem;

		private ToolStripMenuItem pasteItem;

		private ToolStripMenuItem deleteItem;

		private ToolStripMenuItem enableItem;

		private ToolStripMenuItem disableItem;

		private ToolStripMenuItem openComponentItem;

		private readonly TreeView palette = new TreeView { Dock = DockStyle.Left, Width = 200 };

		private ToolStripMenuItem closeComponentItem;

		private string fileName;

		public MainForm(NodeFactory nodeFactory, GraphController controller, GraphEditor graphEditor)
		{
			NodeFactory = nodeFactory;
			Controller = controller;
			GraphEditor = graphEditor;
			// The palette's categories include those of the document's component models.
			ServiceLocator.Register<IProjectService>(this);
			Text = "Terrain Graph Editor";
			ClientSize = new Size(1024, 700);
			// The middle button pans; a left drag from empty space draws the selection band.
			MouseNavigationBindings viewConfig = new MouseNavigationBindings(Keys.None, MouseButtons.Middle, Keys.None, MouseButtons.None, Keys.None, MouseButtons.None) { SecondaryKeys = Keys.None };
			graphView = new GraphView(controller, new App.Diagram.LayoutSettings(), new RenderSettings { ColorPalette = Palette }, viewConfig) { Dock = DockStyle.Fill, LockMenuEnabled = true };
			graphView.NodeInsertRequested += ShowNodePicker;
			// A Ctrl-drag on a node drags a copy of it.
			graphView.ObjectDropped += (item, point) =>
			{
				if (item is WorldState node)
				{
					controller.CopyNode(node);
				}
			};
			// The view can be locked to one node at a time. The node keeps the lock when it is
			// deleted and restored (the board locks a node it detaches and unlocks it when attached).
			graphView.UnlockPermission = () => lockedNode != null;
			graphView.LockViewAction = () =>
			{
				if (controller.Selection is WorldState node)
				{
					LockView(node);
				}
			};
			graphView.UnlockViewAction = () => LockView(null);
			ServiceLocator.Resolve<IMessageBus>().CommandPublished += command =>
			{
				if (lockedNode != null && Controller.CurrentBoard.ContainsRegion(lockedNode))
				{
					lockedNode.IsLocked = true;
				}
				// The palette follows the component types the controller adds and takes away.
				paletteChanged |= command is NodeReference || command is ComponentNodeReference;
			};
			controller.ShowNodeEditor += (node, owner) => ShowNodeEditor(node);
			Application.Idle += UpdateMenu;
			Controls.Add(graphView);
			// The item dragged is the one pressed on (Mono's ItemDrag names the one under the pointer).
			TreeNode pressed = null;
			palette.MouseDown += (sender, e) => pressed = palette.GetNodeAt(e.Location);
			palette.ItemDrag += (sender, e) =>
			{
				if ((pressed ?? (TreeNode)e.Item).Tag is int type)
				{
					palette.DoDragDrop(NewNodeData(type), DragDropEffects.Copy);
				}
			};
			Controls.Add(palette);
			FillPalette();
			MainMenuStrip = BuildMenu();
			Controls.Add(MainMenuStrip);
			graphView.SetDocument(controller.CurrentBoard);
			Scheduler = new TaskScheduler(controller.CurrentBoard, graphEditor);
		}

		/// <summary>
		/// The colours a new component's dialog offers, the groups' default first.
		/// </summary>
		private static List<Color> Palette => new List<Color> { Color.SteelBlue, Color.SeaGreen, Color.Goldenrod, Color.DarkOrange, Color.IndianRed, Color.MediumPurple, Color.Gray };

		private WorldState lockedNode;

		private bool paletteChanged;

		private void LockView(WorldState node)
		{
			if (lockedNode != null)
			{
				lockedNode.IsLocked = !Controller.CurrentBoard.ContainsRegion(lockedNode);
			}
			lockedNode = node;
			if (node != null)
			{
				node.IsLocked = true;
			}
		}

		/// <summary>
		/// The node types the documents can hold.
		/// </summary>
		public NodeFactory NodeFactory { get; }

		/// <summary>
		/// The graph editor's controller; its CurrentBoard is the open document.
		/// </summary>
		public GraphController Controller { get; }

		public GraphView GraphView => graphView;

		/// <summary>
		/// Gives each node its controller.
		/// </summary>
		public GraphEditor GraphEditor { get; }

		/// <summary>
		/// Computes the open document's nodes.
		/// </summary>
		public TaskScheduler Scheduler { get; private set; }

		public Board GraphContainer => Controller.Document;

		Form IMainWindow.MainForm => this;

		/// <summary>
		/// Keys that steer the canvas while its mouse button is held stay with it.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			return graphView.HandleKeyPress(keyData) || base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			Application.Idle -= UpdateMenu;
			base.OnFormClosed(e);
		}

		private MenuStrip BuildMenu()
		{
			ToolStripMenuItem file = new ToolStripMenuItem("&File");
			file.DropDownItems.AddRange(new ToolStripItem[]
			{
				Item("&New", Keys.Control | Keys.N, delegate { CloseComponents(); SetDocument(new Board(), null); }),
				Item("&Open...", Keys.Control | Keys.O, delegate { OpenFile(); }),
				Item("&Save", Keys.Control | Keys.S, delegate { SaveFile(fileName); }),
				Item("Save &As...", Keys.None, delegate { SaveFile(null); }),
				masksInFiles = new ToolStripMenuItem("&Masks in Separate Files") { CheckOnClick = true, ToolTipText = "Painted masks are saved beside the document as <name>_Mask_NNN files" },
				new ToolStripSeparator(),
				Item("E&xit", Keys.None, delegate { Close(); })
			});
			ToolStripMenuItem edit = new ToolStripMenuItem("&Edit");
			edit.DropDownItems.AddRange(new ToolStripItem[]
			{
				undoItem = Item("&Undo", Keys.Control | Keys.Z, delegate { Executor.Undo(); graphView.Invalidate(); }),
				redoItem = Item("&Redo", Keys.Control | Keys.Y, delegate { Executor.Redo(); graphView.Invalidate(); }),
				new ToolStripSeparator(),
				// The canvas names these after what its controller calls do: RunAutoLayout puts the
				// selection on the editor's clipboard, ScrollToCursor pastes it at the cursor (kept
				// inside the view) and ResetView deletes the selection. RemoveSelected enables the
				// selected node or group, or the disabled items of a selection of several, and
				// CollapseSelected disables the enabled ones.
				copyItem = Item("&Copy", Keys.Control | Keys.C, delegate { graphView.RunAutoLayout(); }),
				pasteItem = Item("&Paste", Keys.Control | Keys.V, delegate { graphView.ScrollToCursor(); }),
				deleteItem = Item("&Delete", Keys.Delete, delegate { graphView.ResetView(); }),
				enableItem = Item("E&nable", Keys.None, delegate { graphView.RemoveSelected(); graphView.Invalidate(); }),
				disableItem = Item("D&isable", Keys.None, delegate { graphView.CollapseSelected(); graphView.Invalidate(); }),
				new ToolStripSeparator(),
				Item("New c&ustom node", Keys.None, delegate { NewCustomNode(TerrainGraphBuilder.BuildMode.Basic); }),
				Item("New P&ython custom node", Keys.None, delegate { NewCustomNode(TerrainGraphBuilder.BuildMode.Advanced); })
			});
			ToolStripMenuItem view = new ToolStripMenuItem("&View");
			view.DropDownItems.Add(Item("&Reset", Keys.Control | Keys.D0, delegate { graphView.ResetSelection(); }));
			// A component or custom node's graph is opened for editing in the view; closing it
			// puts the edited graph in place of the old.
			view.DropDownItems.Add(openComponentItem = Item("&Open component", Keys.Control | Keys.E, delegate { OpenComponent(); }));
			view.DropDownItems.Add(closeComponentItem = Item("&Close component", Keys.Control | Keys.W, delegate { CloseComponent(); }));
			MenuStrip menu = new MenuStrip();
			menu.Items.AddRange(new ToolStripItem[] { file, edit, view });
			return menu;
		}

		/// <summary>
		/// Whether Save writes the painted masks beside the document rather than into it.
		/// </summary>
		internal bool MasksInFiles
		{
			get => masksInFiles?.Checked ?? false;
			set => masksInFiles.Checked = value;
		}

		private ToolStripMenuItem masksInFiles;

		/// <summary>
		/// A new custom node model, and a node of it in the middle of the view.
		/// </summary>
		private void NewCustomNode(TerrainGraphBuilder.BuildMode mode)
		{
			Controller.CreateCustomNode(graphView.ClientPointToGraph(graphView.PointToScreen(new Point(graphView.Width / 2, graphView.Height / 2))), mode);
			graphView.Invalidate();
		}

		private static ToolStripMenuItem Item(string text, Keys keys, EventHandler click) => new ToolStripMenuItem(text, null, click) { ShortcutKeys = keys };

		/// <summary>
		/// The edit commands (and their shortcuts) follow what the controller allows, checked
		/// whenever the window is idle.
		/// </summary>
		private void UpdateMenu(object sender, EventArgs e)
		{
			undoItem.Enabled = graphView.CanUndo;
			redoItem.Enabled = graphView.CanRedo;
			copyItem.Enabled = graphView.CanCopy;
			pasteItem.Enabled = graphView.CanPaste && graphView.IsEditable;
			deleteItem.Enabled = Controller.IsSupported && graphView.IsEditable;
			enableItem.Enabled = disableItem.Enabled = Controller.Selection is Shape || Controller.Selection is ShapeCollection;
			openComponentItem.Enabled = EditableComponentNode != null;
			closeComponentItem.Enabled = Controller.OpenComponent != null;
			if (paletteChanged)
			{
				paletteChanged = false;
				FillPalette();
			}
			// Mono leaves the keys with a dialog once it is closed: the window takes them back.
			if (Type.GetType("Mono.Runtime") != null && !ContainsFocus && Application.OpenForms.Cast<Form>().All(form => form == this || !form.Visible))
			{
				Focus();
			}
		}

		private static CommandExecutor Executor => ServiceLocator.Resolve<CommandExecutor>();

		/// <summary>
		/// Releasing a wire end on empty space offers the node types at that point; the new node
		/// is joined to the wire end by its first connector that fits.
		/// </summary>
		private void ShowNodePicker(Point screenPoint)
		{
			Slot wireEnd = Controller.Selection as Slot;
			Point2 position = graphView.ClientPointToGraph(screenPoint);
			ContextMenuStrip picker = new ContextMenuStrip();
			foreach (KeyValuePair<Link, List<NodeFactoryEntry>> category in NodeTypesByCategory())
			{
				ToolStripMenuItem categoryItem = new ToolStripMenuItem(category.Key.Name);
				foreach (NodeFactoryEntry entry in category.Value)
				{
					categoryItem.DropDownItems.Add(entry.Node.Name, null, delegate { AddNode(entry.Node.Int32_0, position, wireEnd); });
				}
				picker.Items.Add(categoryItem);
			}
			if (picker.Items.Count > 0)
			{
				picker.Show(screenPoint);
			}
		}

		/// <summary>
		/// The node types in the palette's categories, in the catalog's order; empty categories
		/// are left out, and so are the nodes of a component's or custom node's graph (its
		/// entries, exits, parameters and scripts) while none is open for editing.
		/// </summary>
		internal List<KeyValuePair<Link, List<NodeFactoryEntry>>> NodeTypesByCategory()
		{
			INodeCategoryProvider catalog = ServiceLocator.Resolve<INodeCategoryProvider>();
			return (from category in catalog.Categories
				where Controller.OpenComponent != null || (category.Id != (int)NodeModelCategoryId.Component && category.Id != (int)NodeModelCategoryId.CustomNode)
				let entries = NodeFactory.Entries.Where(entry => entry.Node is NodeModel model && catalog.GetCategoryForModel(model) == category).ToList()
				where entries.Count > 0
				select new KeyValuePair<Link, List<NodeFactoryEntry>>(category, entries)).ToList();
		}

		/// <summary>
		/// The palette lists the node types by category; one dragged onto the canvas is added
		/// where it is dropped.
		/// </summary>
		private void FillPalette()
		{
			palette.Nodes.Clear();
			foreach (KeyValuePair<Link, List<NodeFactoryEntry>> category in NodeTypesByCategory())
			{
				TreeNode categoryNode = palette.Nodes.Add(category.Key.Name);
				foreach (NodeFactoryEntry entry in category.Value)
				{
					categoryNode.Nodes.Add(new TreeNode(entry.Node.Name) { Tag = entry.Node.Int32_0 });
				}
			}
			palette.ExpandAll();
		}

		/// <summary>
		/// A new node of the type, as the canvas takes a dropped one.
		/// </summary>
		internal DataObject NewNodeData(int type)
		{
			return new DataObject(typeof(WorldState).ToString(), NodeFactory.CreatePort(type));
		}

		/// <summary>
		/// The node's editor: its control from the NodeCallback in a dialog. Edits show at once;
		/// OK makes them one undoable step, Cancel takes them back.
		/// </summary>
		internal void ShowNodeEditor(WorldState node)
		{
			IExportExecution nodeController = GraphEditor.GetExecution(node);
			using (Form dialog = new Form { Text = nodeController.Title, ClientSize = new Size(320, 400), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
			{
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
				Control editor = (Control)nodeController.CreateControl(dialog, true);
				editor.Dock = DockStyle.Fill;
				dialog.Controls.Add(editor);
				dialog.Controls.Add(ok);
				dialog.Controls.Add(cancel);
				dialog.AcceptButton = ok;
				dialog.CancelButton = cancel;
				nodeController.BeginEdit();
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					nodeController.EndEdit();
				}
				else
				{
					nodeController.CancelEdit();
				}
			}
			graphView.Invalidate();
		}

		/// <summary>
		/// The NodeCallback: a node's control is a property grid on a copy of its settings, whose
		/// every change the node takes at once (the formula node's is its own). Under it stands what is wrong with the node: its
		/// settings' message and what its import reports (asked again as the control opens). An
		/// export node's control exports its input, with the progress; a simulation's suspends and
		/// resumes it; a curve's turns it into points and back; a painted mask's fills it.
		/// </summary>
		internal static object CreateNodeControl(IExportExecution nodeController, object parentControl, bool show)
		{
			if (nodeController is FormulaNode formula)
			{
				return new FormulaEditor(formula) { Visible = show };
			}
			JobBase job = (JobBase)nodeController;
			IGraphNode settings = (IGraphNode)Activator.CreateInstance(nodeController.Node.NodeData.GetType());
			settings.CopyFrom(nodeController.Node.NodeData);
			Panel control = new Panel { Visible = show };
			PropertyGrid grid = new PropertyGrid { SelectedObject = settings, Dock = DockStyle.Fill };
			Label problems = new Label { Name = "Problems", Dock = DockStyle.Bottom, Height = 48, ForeColor = Color.DarkRed, Text = job.ValidationMessage };
			grid.PropertyValueChanged += (sender, e) =>
			{
				nodeController.OnParameterChanged(settings);
				problems.Text = job.ValidationMessage;
			};
			control.Controls.Add(grid);
			control.Controls.Add(problems);
			Action<Exception> report = exception => problems.Text = exception.Message;
			if (job is TerrainImportOperation import)
			{
				import.Failed += report;
				control.Disposed += (sender, e) => import.Failed -= report;
			}
			if (job is ColorMapImportBase colorMapImport)
			{
				colorMapImport.ErrorRaised += report;
				control.Disposed += (sender, e) => colorMapImport.ErrorRaised -= report;
			}
			if (job is ExportJobBase export)
			{
				ProgressBar progress = new ProgressBar { Name = "Progress", Dock = DockStyle.Bottom };
				Button button = new Button { Text = "Export", Dock = DockStyle.Bottom };
				button.Click += (sender, e) => problems.Text = Export(export, value => progress.Value = (int)(Math.Min(value, 1f) * 100));
				control.Controls.Add(progress);
				control.Controls.Add(button);
			}
			if (job is ErosionNodeBase simulation)
			{
				CheckBox suspended = new CheckBox { Text = "Suspended", Checked = simulation.Suspended, Dock = DockStyle.Top };
				suspended.CheckedChanged += (sender, e) =>
				{
					if (suspended.Checked)
					{
						simulation.Suspend();
					}
					else
					{
						simulation.Resume();
					}
				};
				control.Controls.Add(suspended);
			}
			if (job is IRampNodeFactory ramp)
			{
				AddCurveSteps(control, grid, settings, job, ramp);
			}
			if (settings is MaskReference mask)
			{
				NumericUpDown value = new NumericUpDown { Name = "Fill value", DecimalPlaces = 2, Increment = 0.1m, Maximum = 1, Dock = DockStyle.Bottom };
				Button fill = new Button { Text = "Fill", Dock = DockStyle.Bottom };
				fill.Click += (sender, e) => RunStep(job, grid, settings, () => job.ExecuteCommand(new FillMaskCommand((ActivatedNode<MaskReference>)job.Node, mask, mask, (float)value.Value)));
				control.Controls.Add(new Label { Text = "Fill value:", Dock = DockStyle.Bottom, Height = 16 });
				control.Controls.Add(value);
				control.Controls.Add(fill);
			}
			if (nodeController is IComputeNode && job.Node.NodeData is IGridCell cell && cell.Node != null)
			{
				AddScriptEditor(control, grid, settings, job, ((ComponentNodeModel)cell.Node.Model).Id.ToString(), parentControl as Form);
			}
			job.ValidateAndLoad();
			return control;
		}

		/// <summary>
		/// A step the editor runs on the node besides its settings' edits (a curve's steps, a
		/// painted mask's fill) is an undo step of its own: the edit under way ends before it and another
		/// begins after it; the settings shown follow the node.
		/// </summary>
		private static void RunStep(JobBase job, PropertyGrid grid, IGraphNode settings, Action step)
		{
			job.EndEdit();
			step();
			job.BeginEdit();
			settings.CopyFrom(job.Node.NodeData);
			grid.Refresh();
		}

		/// <summary>
		/// A curve's steps: a sampled curve turned into (at most) as many points as asked, points
		/// turned into a smoothed sampled curve, in the range the node reads its curve in.
		/// </summary>
		private static void AddCurveSteps(Panel control, PropertyGrid grid, IGraphNode settings, JobBase job, IRampNodeFactory ramp)
		{
			NumericUpDown count = new NumericUpDown { Name = "Points", Minimum = 2, Value = 8, Dock = DockStyle.Bottom };
			Button toPoints = new Button { Text = "To points", Dock = DockStyle.Bottom };
			Button toSamples = new Button { Text = "To sampled curve", Dock = DockStyle.Bottom };
			Func<CurveHolder> curve = () => ((IHistogramNode)job.Node.NodeData).CurveData;
			Action show = () => toSamples.Enabled = !(toPoints.Enabled = curve().Curve is FloatSeries);
			toPoints.Click += (sender, e) => RunStep(job, grid, settings, () => ramp.AddIndexedRamp(curve(), job.Node, (int)count.Value));
			toSamples.Click += (sender, e) => RunStep(job, grid, settings, () => ramp.AddDirectionalRamp(curve(), ((ConnectorGridNode)job).GridEnabled ? CurveMode.Normalized : CurveMode.Absolute, job.Node));
			toPoints.Click += (sender, e) => show();
			toSamples.Click += (sender, e) => show();
			grid.PropertyValueChanged += (sender, e) => show();
			show();
			control.Controls.Add(new Label { Text = "Points of To points:", Dock = DockStyle.Bottom, Height = 16 });
			control.Controls.Add(count);
			control.Controls.Add(toPoints);
			control.Controls.Add(toSamples);
		}

		/// <summary>
		/// A script node's editor: its script, applied as one undoable step and compiled, and its
		/// log (the compiles of its custom node's script, a script's error with its line); a
		/// Python script is run and cancelled. Its dialog grows by their room, so the settings keep theirs.
		/// </summary>
		private static void AddScriptEditor(Panel control, PropertyGrid grid, IGraphNode settings, JobBase job, string id, Form dialog)
		{
			int settingsParts = control.Controls.Count;
			TextBox script = new TextBox { Name = "Script", Multiline = true, AcceptsReturn = true, AcceptsTab = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Top, Height = 140 };
			script.Text = (job.Node.NodeData as NeighborhoodScriptNode)?.Script ?? ((ScriptNode)job.Node.NodeData).Script;
			ListBox log = new ListBox { Name = "Log", Dock = DockStyle.Bottom, Height = 90, HorizontalScrollbar = true };
			Action<Core.ICommand> listen = command =>
			{
				if (command is NodeLogEntry entry && entry.Label == id && entry.Event != NodeLogEvent.ScriptChanged)
				{
					log.Items.Add(entry.Event);
				}
			};
			Action<LabelInfo> failed = label => log.Items.Add(label.Label);
			IMessageBus bus = ServiceLocator.Resolve<IMessageBus>();
			bus.CommandPublished += listen;
			Button apply = new Button { Text = "Apply script", Dock = DockStyle.Top };
			apply.Click += (sender, e) =>
			{
				string error = null;
				if (job is ComputeShaderNode gpu)
				{
					gpu.UpdateScript(script.Text, script.SelectionStart);
					if (gpu.Compile((NeighborhoodScriptNode)job.Node.NodeData, out FormulaException failure) != CompileResult.Success)
					{
						error = string.Format("Line {0}: {1}", failure.Column + 1, new ErrorMessageResolver().FormatMessage(failure));
					}
				}
				else
				{
					((ScriptNode)settings).Script = script.Text;
					job.OnParameterChanged(settings);
					((PythonGridNode)job).CompileScript((ScriptNode)job.Node.NodeData, out LabelInfo label);
					error = label?.Label;
				}
				if (error != null)
				{
					log.Items.Add(error);
				}
				settings.CopyFrom(job.Node.NodeData);
				grid.Refresh();
			};
			control.Controls.Add(log);
			control.Controls.Add(apply);
			control.Controls.Add(script);
			if (job is PythonGridNode python)
			{
				python.ErrorRaised += failed;
				Button run = new Button { Text = "Run", Dock = DockStyle.Bottom };
				run.Click += (sender, e) => DocumentScripts().ForEach(node => node.StartRunCommand(id));
				Button cancel = new Button { Text = "Cancel run", Dock = DockStyle.Bottom };
				cancel.Click += (sender, e) => DocumentScripts().ForEach(node => node.CancelRunCommand(id));
				control.Controls.Add(run);
				control.Controls.Add(cancel);
			}
			if (dialog != null)
			{
				dialog.ClientSize += new Size(0, control.Controls.Cast<Control>().Skip(settingsParts).Sum(part => part.Height));
			}
			control.Disposed += (sender, e) =>
			{
				bus.CommandPublished -= listen;
				if (job is PythonGridNode disposed)
				{
					disposed.ErrorRaised -= failed;
				}
			};
		}

		/// <summary>
		/// The Python script nodes of the document, which its scheduler computes (a custom node's
		/// copy open for editing is computed by none); those of the custom node an id names react.
		/// </summary>
		private static List<PythonGridNode> DocumentScripts()
		{
			MainForm main = (MainForm)ServiceLocator.Resolve<IMainWindow>();
			return main.Controller.Document.RegionWalk.Select(main.GraphEditor.GetExecution).OfType<PythonGridNode>().ToList();
		}

		/// <summary>
		/// Writes an export node's input to its file (or its tiles) on the export's worker thread,
		/// telling its progress, and says why where it can't: an input not computed, a file name that
		/// is no file's, a folder that can't be made, an extension the export doesn't write, a tile
		/// pattern without $x and $y.
		/// </summary>
		internal static string Export(ExportJobBase job, Action<float> progress)
		{
			string path = job.ResolveOutputPath((IFileSettings)job.Node.NodeData);
			Tuple<ExportJobBase.PathKind, ExportJobBase.PathStatus, ChannelKind?> file = job.ResolveFileInfo(path);
			string problem = !job.IsExporting ? "The input to export is not computed."
				: file.Item1 == ExportJobBase.PathKind.Invalid ? "\"{0}\" is no file name."
				: file.Item1 == ExportJobBase.PathKind.MissingDirectory ? "The folder of {0} does not exist."
				: file.Item2 == ExportJobBase.PathStatus.Directory ? "{0} names a folder, not a file."
				: file.Item2 == ExportJobBase.PathStatus.UnknownExtension ? "The export writes no files of the type of {0}."
				: (job as GridExportJob)?.IsValidPath(path) == false || (job as RgbGridExportJob)?.IsValidPath(path) == false ? "The file pattern {0} needs an x and a y placeholder ($x and $y)."
				: null;
			if (problem != null)
			{
				return string.Format(problem, path);
			}
			try
			{
				job.EnsureDirectory(job.OutputPath);
			}
			catch (IOException e)
			{
				return e.Message;
			}
			bool failed = false;
			job.OnExportStarting();
			job.StartExport(() => failed = true);
			while (!job.IsWorkerFinished)
			{
				progress(job.Progress);
				Thread.Sleep(10);
			}
			job.OnExportStopped();
			progress(job.Progress);
			return failed ? string.Format("The export to {0} failed.", path) : null;
		}

		internal void AddNode(int type, Point2 position, Slot wireEnd)
		{
			WorldState node = NodeFactory.CreatePort(type);
			node.Position = position;
			// LayoutCommands.RemoveNode runs the add-node command (003 names it so).
			Controller.RemoveNode(node);
			ConnectorModel fit = wireEnd == null ? null : node.ActiveNodes.FirstOrDefault(connector => Controller.CompareRanges(wireEnd, new Slot(node, connector.Id)));
			if (fit != null)
			{
				Controller.SelectPort(new SlotPair(wireEnd, new Slot(node, fit.Id)));
			}
		}

		/// <summary>
		/// The selected node when it is of a component of the document, which may be opened for
		/// editing; a built-in one (hidden, as its builder makes it) may not.
		/// </summary>
		private WorldState EditableComponentNode => Controller.Selection is WorldState node && node.Source is ComponentNodeModel component && component.IsVisible ? node : null;

		internal void OpenComponent()
		{
			if (EditableComponentNode is WorldState node)
			{
				graphView.SetDocument(Controller.OpenComponentOf(node));
				FillPalette();
			}
		}

		internal void CloseComponent()
		{
			if (Controller.OpenComponent != null)
			{
				graphView.SetDocument(Controller.CloseComponent());
				FillPalette();
			}
		}

		/// <summary>
		/// A document is saved, or left, with its components' edits in place.
		/// </summary>
		private void CloseComponents()
		{
			while (Controller.OpenComponent != null)
			{
				CloseComponent();
			}
		}

		/// <summary>
		/// A new or opened document starts with an empty undo history.
		/// </summary>
		internal void SetDocument(Board board, string path)
		{
			Board old = Controller.CurrentBoard;
			ServiceLocator.Register(new CommandExecutor());
			Scheduler.Dispose();
			GraphEditor.Clear();
			Controller.UseComponentTypes(board);
			graphView.SetDocument(board);
			FillPalette();
			old.Dispose();
			// The old document's painted masks gave their slots back; the new one's keep theirs.
			foreach (MaskReference mask in board.Regions.OfType<TerrainNodes.NodeBase>().Select(node => node.NodeData).OfType<MaskReference>().Where(mask => mask.Column >= 0))
			{
				ServiceLocator.Resolve<IMaskCache>().Reserve(mask.Column);
			}
			Scheduler = new TaskScheduler(board, GraphEditor);
			fileName = path;
			lockedNode = null;
			Text = "Terrain Graph Editor" + (path == null ? "" : " - " + Path.GetFileName(path));
		}

		private void OpenFile()
		{
			using (OpenFileDialog dialog = new OpenFileDialog { Filter = FileFilter })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					Open(dialog.FileName);
				}
			}
		}

		/// <summary>
		/// A file that is not a graph, is cut short, or names a node type this build lacks, is refused
		/// with a message and the open document stays.
		/// </summary>
		internal void Open(string path)
		{
			CloseComponents();
			try
			{
				SetDocument(Load(path), path);
			}
			catch (Exception e) when (e is NodeNotSupportedException || e is InvalidDataException || e is EndOfStreamException)
			{
				ServiceLocator.Resolve<IMessageBoxService>().Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		private void SaveFile(string path)
		{
			if (path == null)
			{
				using (SaveFileDialog dialog = new SaveFileDialog { Filter = FileFilter })
				{
					if (dialog.ShowDialog(this) != DialogResult.OK)
					{
						return;
					}
					path = dialog.FileName;
				}
			}
			Save(path);
			fileName = path;
			Text = "Terrain Graph Editor - " + Path.GetFileName(path);
		}

		/// <summary>
		/// The painted masks go into the document, or beside it as files named after it (the
		/// collector writes those and deletes the document's mask files no node holds any more).
		/// Which of the two is written first in the document.
		/// </summary>
		internal void Save(string path)
		{
			CloseComponents();
			IMaskCollector masks = ServiceLocator.Resolve<IMaskCollector>();
			masks.ClearPending();
			masks.Mode = MasksInFiles ? SaveMode.External : SaveMode.Immediate;
			ServiceLocator.Resolve<IMaskNamer>().MaskPath = MaskPath(path);
			using (FileStream stream = File.Create(path))
			{
				DataWriter writer = new DataWriter(stream);
				using (SerializationScope.BeginWrite(writer, MaskFilesKey))
				{
					writer.WriteBoolean(MasksInFiles);
				}
				new GraphSerializer().Attach(Controller.CurrentBoard, writer);
			}
			masks.DeleteStaleMasks(Path.GetDirectoryName(MaskPath(path)));
		}

		private static int MaskFilesKey => KeyRegistry.GetKey("MaskFiles");

		private static string MaskPath(string path) => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetFileNameWithoutExtension(path));

		/// <summary>
		/// Component models are read as components or custom nodes, each a node type of the
		/// registry; their nodes hold their own copy of the component's graph.
		/// </summary>
		internal Board Load(string path)
		{
			// The painted masks are read with the nodes (from the document, where they keep no slot
			// of their own, or from the files their slots name) and handed to them at the end.
			IMaskLoader masks = ServiceLocator.Resolve<IMaskLoader>();
			ServiceLocator.Resolve<IMaskNamer>().MaskPath = MaskPath(path);
			masks.Reset();
			Board board;
			bool inFiles = false;
			masks.IsReady = true;
			try
			{
				using (FileStream stream = File.OpenRead(path))
				{
					DataReader reader = new DataReader(stream);
					if (reader.TryEnterSection(MaskFilesKey, ReadFlags.Optional))
					{
						inFiles = reader.ReadBoolean();
						reader.ExitSection(MaskFilesKey);
					}
					masks.Mode = inFiles ? LoadMode.Open : LoadMode.Import;
					board = Controller.Read(reader);
				}
				string[] errors = masks.LoadAll().ToArray();
				if (errors.Length > 0)
				{
					ServiceLocator.Resolve<IMessageBoxService>().Show(this, string.Join(Environment.NewLine, errors), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				masks.IsReady = false;
			}
			MasksInFiles = inFiles;
			return board;
		}
	}
}
