using System;
using Xunit;

// The tests share the program's one main window, controller and services.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TerrainApp.Tests
{
	/// <summary>
	/// Starts the program once for the tests, as Main does.
	/// </summary>
	internal static class TestApp
	{
		private static readonly Lazy<MainForm> mainForm = new Lazy<MainForm>(Program.Start);

		public static MainForm Start() => mainForm.Value;
	}
}
