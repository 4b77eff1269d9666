using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Pastes a copied node (already placed) on a board, with the component models it needs.
	/// </summary>
	class MoveNodeToCommand : CopyGraphObjectsCommand
	{
		private readonly WorldState node;

		public MoveNodeToCommand(Board board, WorldState node, Board ownerBoard, bool collectChildBoards = true)
			: base(new List<Shape> { node }, board, new List<Shape> { node }, node.Location, ownerBoard, collectChildBoards)
		{
			this.node = node;
		}

		public override string Description => string.Format(Messages.CopyNode, this.node.Source.Name);
	}

	/// <summary>
	/// Pastes a copied group with the items it held.
	/// </summary>
	class GroupMoveCommand : CopyGraphObjectsCommand
	{
		private readonly string label;

		public GroupMoveCommand(List<Shape> copies, Board board, List<Shape> originals, Point2 location, string label, Board ownerBoard, bool collectChildBoards = true)
			: base(copies, board, originals, location, ownerBoard, collectChildBoards)
		{
			this.label = label;
		}

		public override string Description => string.Format(Messages.CopyGroup, this.label);
	}
}
