/*
 * Base for diagram shapes, holding position, size, texts, a visibility flag, a mark flag and an
 * identity. Several properties are second names over the same fields, so setting Location, Origin,
 * Name or Description changes Position, Size, Label or Title. Draw, Update and Dispose are empty
 * virtual methods that subclasses can override.
 */
using System;
using ns1;

namespace App.Diagram
{
	public class Shape : ISelection, IDisposable, IDrawable
	{
		private Point2 position;

		private Point2 size;

		private bool isMarked;

		private string label;

		private string title;

		private string tooltip;

		/// <summary>
		/// Set once per instance in the constructor and left out of CopyFrom, so a copy keeps its
		/// own identity.
		/// </summary>
		private readonly Guid identifier;

		private bool isVisible = true;

		public Point2 Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		public Point2 Size
		{
			get
			{
				return this.size;
			}
			set
			{
				this.size = value;
			}
		}

		/// <summary>
		/// Built fresh on each read from the current position and size, so it follows any later
		/// move or resize.
		/// </summary>
		public Bounds Area
		{
			get
			{
				return new Bounds(this.Position, this.Size);
			}
		}

		public Bounds Bounds => this.Area;

		public Point2 Location { get => this.Position; set => this.Position = value; }

		/// <summary>
		/// The size, under the name the node constructor gives it.
		/// </summary>
		public Point2 Origin { get => this.Size; set => this.Size = value; }

		public virtual bool IsMarked
		{
			get
			{
				return this.isMarked;
			}
			set
			{
				this.isMarked = value;
			}
		}

		public virtual bool IsVisible
		{
			get
			{
				return this.isVisible;
			}
			set
			{
				this.isVisible = value;
			}
		}

		public string Label
		{
			get
			{
				return this.label;
			}
			set
			{
				this.label = value;
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		public virtual string Tooltip
		{
			get
			{
				return this.tooltip;
			}
			set
			{
				this.tooltip = value;
			}
		}

		/// <summary>
		/// The texts under other names: a node's or group's name (Label) and its comments (Title).
		/// </summary>
		public string Name { get => this.Label; set => this.Label = value; }

		public string Comments => this.Title;

		public string Description { get => this.Title; set => this.Title = value; }

		/// <summary>
		/// Enabled (IsVisible), as the canvas reads it.
		/// </summary>
		public bool IsEnabled => this.IsVisible;

		public Guid Identifier
		{
			get
			{
				return this.identifier;
			}
		}

		public Shape()
		{
			this.identifier = Guid.NewGuid();
		}

		public virtual void Draw()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Copies geometry, visibility and the three texts but not IsMarked or the identifier. It
		/// goes through the virtual properties, so subclass overrides of IsVisible and Tooltip run.
		/// </summary>
		public virtual void CopyFrom(Shape other)
		{
			this.Position = other.Position;
			this.Size = other.Size;
			this.IsVisible = other.IsVisible;
			this.Label = other.Label;
			this.Title = other.Title;
			this.Tooltip = other.Tooltip;
		}
	}
}
