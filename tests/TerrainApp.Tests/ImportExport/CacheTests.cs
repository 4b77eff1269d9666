using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
using GridNative;
using NodeAssembly.Data.Nodes;
using TerrainNodes;
using Xunit;
using NodeBase = TerrainNodes.NodeBase;

namespace TerrainApp.Tests.ImportExport
{
	public class CacheTests : FileJobs
	{
		[Fact]
		public void ImportFillsTheCacheWhichTheNextOpenReusesUntilItsFileChanges()
		{
			string heights = Image("heights.png", 64, 32);
			List<string> tasks = new List<string>();
			string[] before = Directory.GetFiles(GridCacheManager.CacheDirectory, "*.info");
			NodeBase node = Drop(NodeModelId.ImportTerrain);
			app.Scheduler.TaskStarted = (task, taskNode, kind, subpart) => tasks.Add(task.GetDescription());
			Edit<RawImportSettings>(node, settings => settings.FileName = heights);
			Compute();
			// Read from the file, cached, and scaled to the heights from the cache.
			Assert.Equal(new[] { "Task", "Load from cache" }, tasks);
			Assert.Single(Directory.GetFiles(GridCacheManager.CacheDirectory, "*.info").Except(before));
			string document = At("document.graph");
			app.Save(document);
			for (int open = 0; open < 2; open++)
			{
				app.SetDocument(app.Load(document), document);
				tasks.Clear();
				app.Scheduler.TaskStarted = (task, taskNode, kind, subpart) => tasks.Add(task.GetDescription());
				Compute();
				Assert.Equal(open == 0 ? new[] { "Load from cache" } : new[] { "Task", "Load from cache" }, tasks);
				File.SetLastWriteTimeUtc(heights, DateTime.UtcNow.AddMinutes(1));
			}
		}

		private IStorageSession programCache;

		private GridCacheStore testCache;

		/// <summary>
		/// A cache of the test's own in its folder, which GridCacheManager works on till the end.
		/// </summary>
		private GridCacheStore UseCache(TimeSpan expiry)
		{
			programCache = ServiceLocator.Resolve<IStorageSession>();
			testCache = new GridCacheStore(At("cache"), expiry) { Offset = long.MaxValue };
			testCache.Begin();
			ServiceLocator.Register<IStorageSession>(testCache);
			return testCache;
		}

		public override void Dispose()
		{
			if (testCache != null)
			{
				testCache.Dispose();
				ServiceLocator.Register(programCache);
			}
			base.Dispose();
		}

		private static void Cache(string key, params string[] files)
		{
			GridCacheManager.SyncGridCaches(key, files.Select(file => new TileCell { Text = file }), new List<GridHandle> { GridOperations.CreateTerrain(64, 32) });
		}

		private static LoadMode2 State(string key, params string[] files) => GridCacheManager.GetCacheState(key, files.Select(file => new TileCell { Text = file }), 1);

		[Fact]
		public void CacheHitsMissesAndGoesStaleWhenASourceChanges()
		{
			UseCache(TimeSpan.FromSeconds(30));
			string[] tiles = { Image("a.png", 64, 32), Image("b.png", 64, 32) };
			Cache("tiles", tiles);
			Assert.Equal(LoadMode2.Cached, State("tiles", tiles));
			Assert.Equal(LoadMode2.None, State("other", tiles));
			File.SetLastWriteTimeUtc(tiles[1], DateTime.UtcNow.AddMinutes(1));
			Assert.Equal(LoadMode2.PartlyCached, State("tiles", tiles));
			File.SetLastWriteTimeUtc(tiles[0], DateTime.UtcNow.AddMinutes(1));
			Assert.Equal(LoadMode2.None, State("tiles", tiles));
		}

		[Fact]
		public void SizeCapFlushesTheLeastRecentlyUsedEntriesAndIdleEntriesAreSaved()
		{
			GridCacheStore store = UseCache(TimeSpan.Zero);
			Cache("old", Image("old.png", 64, 32));
			string oldInfo = Directory.GetFiles(At("cache"), "*.info").Single();
			System.Threading.Thread.Sleep(20);
			Cache("new", Image("new.png", 64, 32));
			string newInfo = Directory.GetFiles(At("cache"), "*.info").Single(info => info != oldInfo);
			// The engine's data files: 100 and 200 bytes.
			File.WriteAllBytes(Path.ChangeExtension(oldInfo, "data"), new byte[100]);
			File.WriteAllBytes(Path.ChangeExtension(newInfo, "data"), new byte[200]);
			store.Commit();
			store.Begin();
			Assert.Equal(300, GridCacheManager.CurrentSizeBytes);
			GridCacheManager.MaxSizeBytes = 250;
			Assert.Equal(200, GridCacheManager.CurrentSizeBytes);
			Assert.False(File.Exists(oldInfo));
			Assert.False(store.Exists("old"));
			// An entry used is saved again once it goes idle.
			File.Delete(newInfo);
			GridCacheManager.LoadGridCaches("new", GridOperations.CreateSubpartCoveringEntireGrid(GridOperations.CreateTerrain(64, 32)), new List<GridHandle> { GridOperations.CreateTerrain(64, 32) }, 0f, 1f, false, false, 0);
			Compute();
			Assert.True(File.Exists(newInfo));
		}
	}
}
