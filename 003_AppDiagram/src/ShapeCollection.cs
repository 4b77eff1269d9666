/*
 * Draws or updates a fixed set of shapes in the order given. It first copies the incoming sequence
 * into its own list, so later changes to that source do not affect it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MoreLinq;
using ns1;

namespace App.Diagram
{
	public class ShapeCollection : ISelection, IDrawable
	{
		private readonly List<Shape> items;

		public ReadOnlyCollection<Shape> Items
		{
			get
			{
				return this.items.AsReadOnly();
			}
		}

		public ShapeCollection(IEnumerable<Shape> shapes)
		{
			this.items = new List<Shape>(shapes);
		}

		public void Draw()
		{
			this.Items.ForEach(delegate(Shape shape)
			{
				shape.Draw();
			});
		}

		public void Update()
		{
			this.Items.ForEach(delegate(Shape shape)
			{
				shape.Update();
			});
		}
	}
}
