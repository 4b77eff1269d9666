namespace App.Diagram
{
	/// <summary>
	/// How far a node's task has come: done of total units, or indeterminate when the total is
	/// unknown (the canvas then sweeps the bar).
	/// </summary>
	public struct TaskProgress
	{
		public float Single_0 { get; set; }

		public float Single_1 { get; set; }

		public bool Boolean_0 { get; set; }
	}
}
