using System;
using System.IO;
using Xunit;

// The tests share the program's one main window, controller and services.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TerrainApp.Tests
{
	/// <summary>
	/// Starts the program once for the tests, as Main does. The user's own data (the grid
	/// cache's folder, which Mono takes from XDG_DATA_HOME) is the run's, beside the tests.
	/// </summary>
	internal static class TestApp
	{
		private static readonly Lazy<MainForm> mainForm = new Lazy<MainForm>(() =>
		{
			string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserData");
			if (Directory.Exists(data))
			{
				Directory.Delete(data, true);
			}
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
			return Program.Start();
		});

		public static MainForm Start() => mainForm.Value;
	}
}
