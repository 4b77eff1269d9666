using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using App.Diagram;
using TerrainNodes;
using NodeBase = TerrainNodes.NodeBase;

namespace TerrainApp.Tests.ImportExport
{
	/// <summary>
	/// The import and export nodes' jobs, with a folder of files made for the try.
	/// </summary>
	public abstract class FileJobs : NodeJobs, IDisposable
	{
		protected readonly string folder = Path.Combine(Path.GetTempPath(), "ImportExport" + Guid.NewGuid().ToString("N"));

		protected FileJobs()
		{
			Directory.CreateDirectory(folder);
		}

		public virtual void Dispose()
		{
			app.SetDocument(new Board(), null);
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// The node's file name typed in its editor.
		/// </summary>
		protected void SetFileName(NodeBase node, string path)
		{
			IGraphNode settings = Settings(node);
			if (settings is IImportParameters import)
			{
				import.FileName = path;
			}
			else
			{
				((IFileSettings)settings).FileName = path;
			}
			Controller(node).OnParameterChanged(settings);
		}

		protected string At(string name) => Path.Combine(folder, name);

		protected string Image(string name, int width, int height)
		{
			using (Bitmap image = new Bitmap(width, height))
			{
				image.Save(At(name), ImageFormat.Png);
			}
			return At(name);
		}

		/// <summary>
		/// What the node's editor shows is wrong with the node.
		/// </summary>
		protected static string Problems(Control editor) => editor.Controls["Problems"].Text;
	}
}
