namespace App.Diagram
{
	/// <summary>
	/// The side of its node a connector sits on, which its wire leaves or enters by (005 calls it
	/// ConnectorSide).
	/// </summary>
	public enum Direction
	{
		Left,
		Right,
		Down,
		Up,
	}
}
