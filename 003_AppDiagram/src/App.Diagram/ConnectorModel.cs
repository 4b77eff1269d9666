using System;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// A connector of a node: its id, kind, channel (only connectors of one channel link), place on
	/// the node as a fraction of its size (Position, Offset) and flags. IsVisible (Toggle.On) marks
	/// a connector added to the node itself, which is saved with it.
	/// </summary>
	public class ConnectorModel
	{
		public ConnectorModel(string name, int id, ElementKind kind, int channel, Point2 position, Toggle toggle)
		{
			Name = name;
			Id = id;
			Kind = kind;
			Channel = channel;
			Position = position;
			IsVisible = toggle == Toggle.On;
			Guid_0 = Guid.NewGuid();
		}

		public ConnectorModel(ConnectorModel other)
		{
			Name = other.Name;
			Id = other.Id;
			Kind = other.Kind;
			Channel = other.Channel;
			Position = other.Position;
			IsActive = other.IsActive;
			IsPinned = other.IsPinned;
			IsVisible = other.IsVisible;
			Level = other.Level;
			Guid_0 = other.Guid_0;
			side = other.side;
		}

		private Direction? side;

		public string Name { get; set; }

		public int Id { get; set; }

		public ElementKind Kind { get; set; }

		public int Channel { get; set; }

		public Point2 Position { get; set; }

		public bool IsActive { get; set; } = true;

		public bool IsPinned { get; set; } = true;

		public bool IsVisible { get; set; }

		public int Level { get; set; }

		public Guid Guid_0 { get; set; }

		public int Index => Id;

		public ElementKind Direction => Kind;

		public int KindValue => Channel;

		/// <summary>
		/// A connector a node gained of its own (not from its type) is saved with the node.
		/// </summary>
		public bool IsPersisted => IsVisible;

		public Point2 Offset => Position;

		public bool IsEnabled => IsActive;

		/// <summary>
		/// Whether wires can be dragged from and to it.
		/// </summary>
		public bool IsInteractive => IsPinned;

		public string Description => Name;

		/// <summary>
		/// The side it sits on: as the node's layout sets it, else by kind (inputs left, parameter
		/// inputs at the bottom, outputs right).
		/// </summary>
		public Direction GEnum20_0
		{
			get => side ?? (Kind == ElementKind.Input ? App.Diagram.Direction.Left : Kind == ElementKind.Horizontal ? App.Diagram.Direction.Down : App.Diagram.Direction.Right);
			set => side = value;
		}

		public void Write(DataWriter writer)
		{
			writer.WriteString(Name);
			writer.WriteInt32(Id);
			writer.WriteInt32((int)Kind);
			writer.WriteInt32(Channel);
			writer.WritePoint(Position);
			writer.WriteBoolean(IsActive);
			writer.WriteBoolean(IsPinned);
			writer.WriteBoolean(IsVisible);
			writer.WriteInt32(Level);
			writer.WriteGuid(Guid_0);
		}

		public void Read(DataReader reader)
		{
			Name = reader.ReadString();
			Id = reader.ReadInt32();
			Kind = (ElementKind)reader.ReadInt32();
			Channel = reader.ReadInt32();
			Position = reader.ReadPoint();
			IsActive = reader.ReadBoolean();
			IsPinned = reader.ReadBoolean();
			IsVisible = reader.ReadBoolean();
			Level = reader.ReadInt32();
			Guid_0 = reader.ReadGuid();
		}

		public void imethod_0(DataReader reader) => Read(reader);

		public void imethod_1(DataWriter writer) => Write(writer);
	}
}
