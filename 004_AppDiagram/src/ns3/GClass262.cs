using System.Drawing;

namespace ns3
{
	/// <summary>
	/// The colour a new group starts with.
	/// </summary>
	public static class GClass262
	{
		public static Color smethod_0()
		{
			return Color.SteelBlue;
		}
	}
}
