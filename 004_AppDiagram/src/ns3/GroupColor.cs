using System.Drawing;

namespace ns3
{
	/// <summary>
	/// The colour a new group starts with.
	/// </summary>
	public static class GroupColor
	{
		public static Color Default()
		{
			return Color.SteelBlue;
		}
	}
}
