namespace TerrainApp.Tests
{
	/// <summary>
	/// Starts the program once for the tests, as Main does.
	/// </summary>
	internal static class TestApp
	{
		private static MainForm mainForm;

		public static MainForm Start() => mainForm ?? (mainForm = Program.Start());
	}
}
