/*
 * Five arithmetic operators numbered 0 to 4; Add and Subtract alias Plus and Minus.
 */
namespace TerrainNodes
{
	public enum OperatorKind
	{
		Plus,
		Minus,
		Multiply,
		Divide,
		Modulo,
		Add = Plus,
		Subtract = Minus
	}
}
