/*
 * Abstract base for renderers that draw one node into a rectangle: the constructor stores the
 * settings and node, and subclasses read both through properties only they can reassign when
 * implementing Draw.
 */
using ns1;
using ns3;
using System.Drawing;

namespace App.Diagram
{
	public abstract class ElementRenderer2
	{
		private RenderSettings settings;

		private NodeItem node;

		public abstract void Draw(Graphics graphics, RectF bounds);

		public ElementRenderer2(RenderSettings settings, NodeItem node)
		{
			Settings = settings;
			Node = node;
		}

		public RenderSettings Settings
		{
			get
			{
				return settings;
			}
			protected set
			{
				settings = value;
			}
		}

		public NodeItem Node
		{
			get
			{
				return node;
			}
			protected set
			{
				node = value;
			}
		}
	}
}
