namespace App.Diagram
{
	/// <summary>
	/// The side of its node a connector sits on, which its wire leaves or enters by (005 calls it
	/// ConnectorSide, with const_0..2).
	/// </summary>
	public enum Direction
	{
		Left,
		Right,
		Down,
		Up,
		const_0 = Left,
		const_1 = Right,
		const_2 = Down
	}
}
