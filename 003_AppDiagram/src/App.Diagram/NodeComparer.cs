using System.Linq;

namespace App.Diagram
{
	public partial class NodeComparer
	{
		private static bool method_2(byte[] first, byte[] second)
		{
			return first.SequenceEqual(second);
		}
	}
}
