using System.Linq;
using App.Diagram;

namespace ns3
{
	/// <summary>
	/// The name a new group starts with: "Group", or "Group_2", "Group_3"... when a group of the
	/// board already has it (numbered as UniqueNames does).
	/// </summary>
	public static class GroupName
	{
		private const string BaseName = "Group";

		public static string Unique(Board board)
		{
			string name = BaseName;
			for (int id = 2; board.Markers.Any(group => group.Label == name); id++)
			{
				name = BaseName + "_" + id;
			}
			return name;
		}
	}
}
