/*
 * Drives a node holding a ColorRamp. Editing methods wrap each change in a command object and run
 * it, and Refresh turns the ramp into a ColorRampResult on the primary output connector. Edits go
 * through ExecuteCommand unless ApplyMode.Deferred is passed, in which case the command's own
 * Execute runs directly. Minimum and maximum heights come from connector values bounded by the
 * MinLimit and MaxLimit values, and the interpolation is forced to Linear when a height connector
 * is linked.
 */
using System.Collections.Generic;
using System.Linq;
using GridNative;
using TerrainNodes;
using Graph;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class ColorRampNode : JobBase
	{
		public enum ApplyMode
		{
			Immediate,
			Deferred
		}

		/// <summary>
		/// GetMinHeight and GetMaxHeight pass these same bounds as literals.
		/// </summary>
		public const float MinLimit = -20000f;

		public const float MaxLimit = 30000f;

		public const float UnitStep = 1f;

		private ActivatedNode<ColorRamp> node;

		public ColorRampNode(ActivatedNode<ColorRamp> activatedNode, NodeCallback callback)
			: base(activatedNode, callback)
		{
			Node = activatedNode;
		}

		public override ns1.ISelection GetSettings()
		{
			// The settings come from the Edge of the first link on the primary output color ramp
			// connector; the base settings are used only when FindLinks returns null.
			IEnumerable<ConnectorLink> enumerable = Node.FindLinks<ConnectorId>(ConnectorId.PrimaryOutputColorRamp);
			if (enumerable != null)
			{
				return enumerable.First().Edge;
			}
			return base.GetSettings();
		}

		public override void Refresh()
		{
			base.Refresh();
			// Each refresh rebuilds the output from the current ramp.
			UpdateRampOutput();
		}

		public override ITask CreateExportTask()
		{
			return new ExportStatusCommand(Node);
		}

		public override ITask CreateLiveTask()
		{
			return new ExportStatusCommand(Node);
		}

		public void AddColorStop(float height, ColorRampEntry color, ApplyMode mode = ApplyMode.Immediate)
		{
			IDescribedCommand command = new AddColorCommand(Node, color, height);
			// Deferred skips ExecuteCommand and calls the command's IAction.Execute directly.
			if (mode == ApplyMode.Immediate)
			{
				ExecuteCommand(command);
			}
			else
			{
				((IAction)command).Execute();
			}
		}

		public void RemoveHeightStop(float height, ApplyMode mode = ApplyMode.Immediate)
		{
			IDescribedCommand command = new RemoveColorCommand(Node, height);
			if (mode == ApplyMode.Immediate)
			{
				ExecuteCommand(command);
			}
			else
			{
				((IAction)command).Execute();
			}
		}

		public void AddColorStopAtHeight(float height, ColorRampEntry color, ApplyMode mode = ApplyMode.Immediate)
		{
			IDescribedCommand command = new ChangeColorCommand(Node, height, color);
			if (mode == ApplyMode.Immediate)
			{
				ExecuteCommand(command);
			}
			else
			{
				((IAction)command).Execute();
			}
		}

		public void ReplaceColorStops(float[] heights, ColorRampEntry[] colors, bool removeRedundant)
		{
			if (removeRedundant)
			{
				List<float> list = new List<float>(heights);
				List<ColorRampEntry> list2 = new List<ColorRampEntry>(colors);
				int i;
				// Only interior stops are tested, and the first and last are never removed. For 4
				// stops, i takes 2 and then 1. The loop walks backwards, so after index i is
				// removed, the test at i-1 sees the former i+1 as its right neighbor.
				for (i = list.Count - 2; i >= 1; i--)
				{
					// A stop is dropped only when ColorRampEntry.smethod_1 holds against both its
					// left and right neighbors.
					if (ColorRampEntry.smethod_1(list2[i], list2[i - 1]) && ColorRampEntry.smethod_1(list2[i], list2[i + 1]))
					{
						list.RemoveAt(i);
						list2.RemoveAt(i);
					}
				}
				heights = list.ToArray();
				colors = list2.ToArray();
			}
			// Built from Ramp before Stops is cleared and handed to the command as the prior ramp.
			ColorRamp previous = new ColorRamp(Ramp);
			Ramp.Stops.Clear();
			int j;
			for (j = 0; j < heights.Length; j++)
			{
				// Pairs heights and colors by index, so colors must be at least as long as
				// heights.
				Ramp.Stops.Add(heights[j], colors[j]);
			}
			ChangeColorRampCommand command = new ChangeColorRampCommand(Node, previous, Ramp, true);
			ExecuteCommand(command);
		}

		public void SetRange(float height, float value)
		{
			ExecuteCommand(new ChangeColorValueCommand(Node, height, value));
		}

		public void SetMaxHeight(float height)
		{
			ExecuteCommand(new ChangeMaxHeightCommand(Node, height));
		}

		/// <summary>
		/// The base of the ramp is its minimum height.
		/// </summary>
		public void SetBaseHeight(float height)
		{
			ExecuteCommand(new ChangeMinHeightCommand(Node, height));
		}

		public void SetFalloffMode(RampInterpolation interpolation)
		{
			ExecuteCommand(new ChangeColorRampTypeCommand(Node, interpolation));
		}

		public void ApplySettings(ColorRamp ramp)
		{
			// The current Ramp is passed as the prior state and the given ramp as the new one.
			ChangeColorRampCommand command = new ChangeColorRampCommand(Node, Ramp, ramp, true);
			ExecuteCommand(command);
		}

		public float GetClampedMinHeight(ColorRamp ramp)
		{
			float num = GetMinHeight(ramp);
			// The minimum is capped one unit below the maximum. With a minimum of 500 and a
			// maximum of 400, it returns 399. With a minimum of 100 and a maximum of 400, it
			// returns 100.
			float num2 = GetMaxHeight(ramp) - 1f;
			if (!(num > num2))
			{
				return num;
			}
			return num2;
		}

		public float GetMaxHeight(ColorRamp ramp)
		{
			return GetConnectorValue(ConnectorId.MaxHeight, ramp.MaxValue, -20000f, 30000f);
		}

		public float GetMinHeight(ColorRamp ramp)
		{
			return GetConnectorValue(ConnectorId.MinHeight, ramp.MinValue, -20000f, 30000f);
		}

		public RampInterpolation GetFalloffMode(ColorRamp ramp)
		{
			// When either height connector is linked, Linear is forced regardless of the ramp's
			// own setting.
			if (!(Node.ContainsLinks<ConnectorId>(ConnectorId.MinHeight) ? true : Node.ContainsLinks<ConnectorId>(ConnectorId.MaxHeight)))
			{
				return ramp.Interpolation;
			}
			return RampInterpolation.Linear;
		}

		public ActivatedNode<ColorRamp> Node
		{
			get
			{
				return node;
			}
			private set
			{
				node = value;
			}
		}

		public ColorRamp Ramp => Node.Instance;

		public ColorRampResult RampOutput
		{
			get
			{
				return (ColorRampResult)Node.GetValue<ConnectorId>(ConnectorId.PrimaryOutputColorRamp);
			}
			set
			{
				// The result already on the connector is deleted through GridOperations before the
				// new value is stored, but only if HandleValidity.smethod_0 holds for it.
				ColorRampResult current = (ColorRampResult)Node.GetValue<ConnectorId>(ConnectorId.PrimaryOutputColorRamp);
				if (HandleValidity.smethod_0(current))
				{
					GridOperations.DeleteTerrainColorRamp(current);
				}
				Node.SetValue(ConnectorId.PrimaryOutputColorRamp, value);
			}
		}

		private void UpdateRampOutput()
		{
			RampInterpolation interpolation = GetFalloffMode(Node.Instance);
			// Heights are only used for Linear; other modes get zero for both.
			float minHeight = ((interpolation == RampInterpolation.Linear) ? GetClampedMinHeight(Node.Instance) : 0f);
			float maxHeight = ((interpolation == RampInterpolation.Linear) ? GetMaxHeight(Node.Instance) : 0f);
			// Assigning through the RampOutput setter releases the previously stored result.
			RampOutput = ColorRampFactory.CreateRamp(Ramp, interpolation, minHeight, maxHeight);
		}
	}
}
