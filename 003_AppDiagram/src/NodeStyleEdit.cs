using System.Drawing;
using ns1;

namespace App.Diagram
{
	public class NodeStyleEdit : ICommand
	{
		/// <summary>
		/// Both snapshots are taken by the caller; this command never reads the model to build
		/// them.
		/// </summary>
		public NodeStyleEdit(NodeModel model, NodeStyleEdit.NodeStyleSnapshot oldStyle, NodeStyleEdit.NodeStyleSnapshot newStyle)
		{
			this.model = model;
			this.oldStyle = oldStyle;
			this.newStyle = newStyle;
		}

		public void Execute()
		{
			// Execute and Redo are identical because the new style is fixed at construction.
			this.newStyle.ApplyTo(this.model);
			this.Notify();
		}

		public void Redo()
		{
			this.newStyle.ApplyTo(this.model);
			this.Notify();
		}

		public void Undo()
		{
			this.oldStyle.ApplyTo(this.model);
			this.Notify();
		}

		public string Description
		{
			get
			{
				return Messages.ChangeComponentNodeModelProperties;
			}
		}

		private void Notify()
		{
			// Every apply, including undo, sends the same notice so views refresh from the model.
			ServiceLocator.Resolve<ICommandBus>().imethod_0(new NodeReference(ComponentAction.Changed, this.model));
		}

		private readonly NodeModel model;

		private readonly NodeStyleEdit.NodeStyleSnapshot oldStyle;

		private readonly NodeStyleEdit.NodeStyleSnapshot newStyle;

		/// <summary>
		/// Captures all five style fields at once so one snapshot can restore a model completely.
		/// </summary>
		public class NodeStyleSnapshot
		{
			public NodeStyleSnapshot(NodeModel model)
			{
				this.Name = model.Name;
				this.Caption = model.String_2;
				this.Color = model.Color_0;
				this.Size = model.Int32_1;
				this.Tag = model.String_3;
			}

			public void ApplyTo(NodeModel model)
			{
				model.Name = this.Name;
				model.String_2 = this.Caption;
				model.Color_0 = this.Color;
				model.Int32_1 = this.Size;
				model.String_3 = this.Tag;
			}

			public string Name
			{
				get
				{
					return this.name;
				}
				private set
				{
					this.name = value;
				}
			}

			public string Caption
			{
				get
				{
					return this.caption;
				}
				private set
				{
					this.caption = value;
				}
			}

			public Color Color
			{
				get
				{
					return this.color;
				}
				private set
				{
					this.color = value;
				}
			}

			public int Size
			{
				get
				{
					return this.size;
				}
				private set
				{
					this.size = value;
				}
			}

			public string Tag
			{
				get
				{
					return this.tag;
				}
				private set
				{
					this.tag = value;
				}
			}

			private string name;

			private string caption;

			private Color color;

			private int size;

			private string tag;
		}
	}
}
