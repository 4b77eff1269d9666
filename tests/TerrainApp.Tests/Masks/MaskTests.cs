using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Diagram;
using NodeAssembly.Data.Nodes;
using GridNative;
using ns1;
using TerrainNodes;
using Xunit;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;

namespace TerrainApp.Tests.Masks
{
	/// <summary>
	/// The mask generators and painted masks, as the start registers them and the main window's
	/// scheduler computes them through the engine's stand-in.
	/// </summary>
	public class MaskTests : NodeJobs
	{
		[Fact]
		public void MaskGeneratorsAreComputedFromTheirTerrainsEditedUndoneAndSaved()
		{
			NodeBase first = Drop(NodeModelId.PerlinNoiseGenerator);
			NodeBase second = Drop(NodeModelId.ConeGenerator);
			NodeBase[] masks = DropAll("Mask generation");
			Assert.Equal(9, masks.Length);
			foreach (NodeBase mask in masks)
			{
				if (mask.HasConnector(ConnectorId.PrimaryInputTerrain))
				{
					Wire(first, ConnectorId.PrimaryOutputTerrain, mask, ConnectorId.PrimaryInputTerrain);
				}
				if (mask.HasConnector(ConnectorId.SecondaryInputTerrain))
				{
					Wire(second, ConnectorId.PrimaryOutputTerrain, mask, ConnectorId.SecondaryInputTerrain);
				}
			}
			Compute();
			Assert.All(masks, mask => Assert.Equal(NodeState.Changed, mask.State));
			Assert.All(masks, mask => Assert.Contains("Mask: 1024 x 1024", mask.Tooltip));
			// An edit of the angle mask is one undoable step.
			NodeBase angle = masks.Single(mask => mask.NodeData is AngleLimits);
			Edit<AngleLimits>(angle, settings => settings.MinimumAngle = 0.5f, () => Assert.Equal(NodeState.Outdated, angle.State));
			Compute();
			Assert.Equal(NodeState.Changed, angle.State);
			History.Undo();
			Assert.Equal(0f, ((AngleLimits)angle.NodeData).MinimumAngle);
			History.Redo();
			Board opened = SaveAndOpen();
			Assert.Equal(11, opened.Regions.Count);
			Assert.Equal(0.5f, opened.Regions.Select(node => ((NodeBase)node).NodeData).OfType<AngleLimits>().Single().MinimumAngle);
		}

		[Fact]
		public void ACurveTurnsIntoPointsAndBackIntoSamplesThroughItsNodeWithUndo()
		{
			NodeBase node = Drop(NodeModelId.CircularSymmetryMaskGenerator);
			Compute();
			IRampNodeFactory controller = (IRampNodeFactory)Controller(node);
			CurveHolder curve = ((IHistogramNode)node.NodeData).CurveData;
			ICompatibilityCheck samples = curve.Curve;
			controller.AddIndexedRamp(curve, node, 5);
			PathCurve points = Assert.IsType<PathCurve>(curve.Curve);
			Assert.Equal(new[] { 0f, 1f }, new[] { points.Points.First().Position.X, points.Points.Last().Position.X });
			controller.AddDirectionalRamp(curve, CurveMode.Normalized, node);
			Assert.Equal(1000, Assert.IsType<FloatSeries>(curve.Curve).Values.Length);
			History.Undo();
			Assert.Same(points, curve.Curve);
			History.Undo();
			Assert.Same(samples, curve.Curve);
			History.Redo();
			History.Redo();
			Assert.IsType<FloatSeries>(curve.Curve);
		}

		[Fact]
		public void ResamplingFollowsThePathToItsEndAndSmoothingKeepsLevelsAndEnds()
		{
			PathCurve line = new PathCurve();
			line.Points.Add(new BezierPoint(new Point2(0f, 0f)));
			line.Points.Add(new BezierPoint(new Point2(1f, 1f)));
			float[] values = CurveResampler.Resample(line, CurveMode.Normalized, 100).Values;
			Assert.All(Enumerable.Range(0, 100), i => Assert.Equal(i / 100f, values[i], 2));
			FloatSeries step = new FloatSeries();
			step.Allocate(9);
			Enumerable.Range(5, 4).ToList().ForEach(i => step.Values[i] = 1f);
			float[] smooth = CurveOperations.Smooth(step, 5).Values;
			Assert.Equal(new[] { 0f, 0f, 1f, 1f }, new[] { smooth[0], smooth[1], smooth[7], smooth[8] });
			Assert.InRange(smooth[4], 0.01f, 0.99f);
			Assert.True(smooth.Zip(smooth.Skip(1), (a, b) => a <= b).All(rises => rises));
		}

		[Fact]
		public void APaintedMaskKeepsItsContentAtANewSizeAndIsClearedUndoably()
		{
			NodeBase painted = Drop(NodeModelId.PaintedMask);
			Compute();
			MaskReference mask = (MaskReference)painted.NodeData;
			GridHandle original = mask.Grid;
			Edit<MaskReference>(painted, settings => ((GridModifierBase)settings).Column = 512);
			Compute();
			Assert.Equal(512, GridOperations.GetGridWidth(mask.Grid));
			Assert.Contains("Mask: 512 x 1024", painted.Tooltip);
			History.Undo();
			Compute();
			Assert.Equal(original, mask.Grid);
			Assert.Contains("Mask: 1024 x 1024", painted.Tooltip);
			// Filling the mask with 1 in its editor (whose rows are its settings) is one step, which
			// puts the painted grid back when undone.
			PropertyDescriptorCollection rows = TypeDescriptor.GetProperties(mask, new Attribute[] { BrowsableAttribute.Yes });
			Assert.Null(rows["GStruct0_0"] ?? rows["Mask"]);
			using (Control editor = Shown(painted))
			{
				Find<NumericUpDown>(editor, "Fill value").Value = 1;
				Find<Button>(editor, "Fill").PerformClick();
			}
			Assert.Equal(NodeState.Outdated, painted.State);
			Assert.Equal(1f, GridOperations.GetGridMinValue(mask.Grid));
			History.Undo();
			Assert.Equal(original, mask.Grid);
			Compute();
			Assert.Equal(NodeState.Changed, painted.State);
		}

		private static MaskReference Painted(Board board) => board.Regions.Select(node => ((NodeBase)node).NodeData).OfType<MaskReference>().Single();

		[Fact]
		public void PaintedMasksAreSavedInTheDocumentOrBesideItAndOpenedAgain()
		{
			NodeBase painted = Drop(NodeModelId.PaintedMask);
			Compute();
			Assert.Equal(NodeState.Changed, painted.State);
			MaskReference mask = (MaskReference)painted.NodeData;
			Assert.True(mask.Grid.IsValid);
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, "terrain.graph");
			// In the document: no files beside it, and the mask comes back from it.
			app.Save(path);
			Assert.Empty(Directory.GetFiles(folder, "terrain_Mask_*"));
			MaskReference inDocument = Painted(app.Load(path));
			Assert.Equal(1024, GridOperations.GetGridWidth(inDocument.Grid));
			Assert.False(app.MasksInFiles);
			// Beside it: the files of the document's masks stay, its other mask files go, another
			// document's stay.
			string kept = Path.Combine(folder, "terrain_Mask_" + mask.Column.ToString("000"));
			string[] stale = { kept + "0", Path.Combine(folder, "terrain_Mask_999") };
			string other = Path.Combine(folder, "other_Mask_001");
			foreach (string file in stale.Concat(new[] { kept, other }))
			{
				File.WriteAllText(file, "");
			}
			app.MasksInFiles = true;
			app.Save(path);
			Assert.True(File.Exists(kept));
			Assert.True(File.Exists(other));
			Assert.DoesNotContain(stale, File.Exists);
			app.MasksInFiles = false;
			Board opened = app.Load(path);
			MaskReference inFiles = Painted(opened);
			Assert.True(app.MasksInFiles);
			Assert.Equal(mask.Column, inFiles.Column);
			Assert.True(inFiles.Grid.IsValid);
			// Its slot stays its own once the old document, whose mask had the same, is closed.
			app.SetDocument(opened, path);
			NodeBase added = Drop(NodeModelId.PaintedMask);
			Compute();
			Assert.NotEqual(inFiles.Column, ((MaskReference)added.NodeData).Column);
			Directory.Delete(folder, true);
		}

		[Fact]
		public void MaskSlotsAreTheLowestFreeOnesAndNameTheirFiles()
		{
			SlotAllocator slots = new SlotAllocator();
			slots.Reserve(2);
			Assert.Equal(new[] { 0, 1, 3 }, new[] { slots.Acquire(), slots.Acquire(), slots.Acquire() });
			slots.Release(1);
			Assert.Equal(1, slots.Acquire());
			MaskNameFormatter names = new MaskNameFormatter { MaskPath = Path.Combine("maps", "terrain") };
			Assert.Equal(Path.Combine("maps", "terrain_Mask_007"), names.GetMaskName(7));
			Assert.Equal("terrain_Mask_*", names.GetSearchPattern());
			Assert.Equal(1234, names.GetMaskIndex(names.GetMaskName(1234)));
		}
	}
}
