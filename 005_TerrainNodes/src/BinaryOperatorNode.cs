/*
 * Computes one float from two inputs with the operator chosen in the node's settings and writes it
 * to the output connector. UpdateState recomputes only when the node's state is neither Invalid
 * nor Changed. UpdateOutput then stores the value, sets the node to Changed or Pending, and
 * publishes a change message on the message bus when the value differs. A disabled node passes
 * input 0 straight through: only that connector is listed as an input, and its link, if any,
 * stands in for the mapped output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class BinaryOperatorNode : FloatValueNode2
	{
		public BinaryOperatorNode(ActivatedNode<OperatorSettings> activatedNode, NodeCallback callback) : base(activatedNode, callback)
		{
			this.activatedNode = activatedNode;
		}

		public override void UpdateState()
		{
			base.UpdateState();
			NodeState state = this.activatedNode.State;
			// Invalid and Changed states are left alone; any other state triggers a recompute.
			bool flag = state != NodeState.Invalid && state != NodeState.Changed;
			if (flag)
			{
				this.UpdateOutput();
			}
		}

		public override ITask CreateExportTask()
		{
			// The export task re-runs UpdateOutput through OnHistoryStep.
			return new ActionTask("Operator", new Action(this.OnHistoryStep));
		}

		public override ITask CreateLiveTask()
		{
			return new JobBase.ExportStatusCommand(this.Node);
		}

		protected override IEnumerable<ConnectorDefinition> ConnectorInputs
		{
			get
			{
				// When disabled, only input 0 is exposed, matching CalculateResult, which then
				// ignores input 1.
				bool flag = !this.Node.IsEnabled;
				IEnumerable<ConnectorDefinition> result;
				if (flag)
				{
					result = new ConnectorDefinition[]
					{
						this.Node.GetConnector<ConnectorId>(ConnectorId.InputFloatValue0)
					};
				}
				else
				{
					result = base.ConnectorInputs;
				}
				return result;
			}
		}

		protected override IEnumerable<ConnectorLink> MappedOutputs
		{
			get
			{
				bool flag = this.Node.IsEnabled;
				IEnumerable<ConnectorLink> result;
				if (flag)
				{
					result = base.MappedOutputs;
				}
				else
				{
					// Disabled with no link on input 0 maps nothing; with a link, that single link
					// is reported.
					bool flag2 = !this.Node.ContainsLinks<ConnectorId>(ConnectorId.InputFloatValue0);
					if (flag2)
					{
						result = Enumerable.Empty<ConnectorLink>();
					}
					else
					{
						result = new ConnectorLink[]
						{
							this.Node.GetLink<ConnectorId>(ConnectorId.InputFloatValue0)
						};
					}
				}
				return result;
			}
		}

		private void UpdateOutput()
		{
			float? previous = this.OutputFloatValue;
			float num = this.CalculateResult();
			this.Node.SetValue<ConnectorId>(ConnectorId.OutputFloatValue0, num);
			// All returns true for an empty set, so a node with no incoming links counts as fully
			// Changed. Otherwise a single upstream node that is not Changed leaves this node
			// Pending, unless the node is disabled.
			bool flag = Enumerable.All<ConnectorLink>(this.Node.IncomingLinks, (ConnectorLink link) => ConnectorExtensions2.ToNode(link).State == NodeState.Changed);
			this.Node.State = ((flag || !this.Node.IsEnabled) ? NodeState.Changed : NodeState.Pending);
			// Publishes when there was no previous value or the value changed; for example, 3
			// followed by 3 publishes nothing.
			bool flag2 = previous == null || num != previous.Value;
			if (flag2)
			{
				ServiceLocator.Get<IMessageBus>().Publish(new ConnectorChangeItem(FloatSyncKind.Default, this.Node, ConnectorId.OutputFloatValue0, previous, new float?(num)));
			}
		}

		private float CalculateResult()
		{
			// An input without a value counts as 0, as in formulas (a new node's inputs are unlinked).
			float num = this.activatedNode.GetFloatValue<ConnectorId>(ConnectorId.InputFloatValue0) ?? 0f;
			bool flag = !this.Node.IsEnabled;
			float result;
			if (flag)
			{
				result = num;
			}
			else
			{
				float num2 = this.activatedNode.GetFloatValue<ConnectorId>(ConnectorId.InputFloatValue1) ?? 0f;
				float num4;
				switch (this.activatedNode.Instance.Operator)
				{
				case OperatorKind.Add:
				{
					float num3 = num + num2;
					num4 = num3;
					break;
				}
				case OperatorKind.Subtract:
				{
					float num3 = num - num2;
					num4 = num3;
					break;
				}
				case OperatorKind.Multiply:
				{
					float num3 = num * num2;
					num4 = num3;
					break;
				}
				case OperatorKind.Divide:
				{
					float num3 = num / num2;
					num4 = num3;
					break;
				}
				// An operator kind not handled above yields 0.
				default:
					num4 = 0f;
					break;
				}
				// The result is kept within ±1E12. If the clamped value is NaN, for example from
				// 0/0, it becomes 0, so the output is never NaN.
				float num5 = MathUtil.Clamp(num4, MinValue, MaxValue);
				bool flag2 = float.IsNaN(num5);
				if (flag2)
				{
					num5 = 0f;
				}
				result = num5;
			}
			return result;
		}

		private void OnHistoryStep()
		{
			this.UpdateOutput();
		}

		public const float MinValue = -1E+12f;

		public const float MaxValue = 1E+12f;

		private ActivatedNode<OperatorSettings> activatedNode;
	}
}
