using System;
using System.IO;
using Xunit;

// Tests change the process's current directory (OdraWrapper.ReloadConfigFile does), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// The shipped files, and a scratch copy of Mavigator's folder layout (bin, _Data, _UserData) to run in.
	public static class Files
	{
		public static string Root
		{
			get
			{
				// BaseDirectory ends with a separator; trimming it makes GetDirectoryName step to
				// the parent instead of returning the same folder.
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				// Walks up to the folder holding the solution; with none, dir becomes null and
				// Path.Combine throws.
				while (!File.Exists(Path.Combine(dir, "Mavigator.sln")))
					dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
				return dir;
			}
		}

		public static string Configs
		{
			get { return Path.Combine(Root, "001_Mavigator", "_Data", "Configs"); }
		}

		// A fresh folder with _Data copied in, an empty _UserData and bin as the current directory.
		public static string NewLayout()
		{
			// A new GUID folder per call, so layouts never share files.
			string root = Path.Combine(Path.GetTempPath(), "mavigator-" + Guid.NewGuid().ToString("N"));
			Copy(Path.Combine(Root, "001_Mavigator", "_Data"), Path.Combine(root, "_Data"));
			Directory.CreateDirectory(Path.Combine(root, "_UserData"));
			Directory.CreateDirectory(Path.Combine(root, "bin"));
			// bin becomes the current directory, which is why tests cannot run in parallel.
			Directory.SetCurrentDirectory(Path.Combine(root, "bin"));
			return root;
		}

		/// <summary>
		/// Copies recursively; File.Copy throws on an existing target, which a fresh folder does
		/// not have.
		/// </summary>
		private static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			foreach (string dir in Directory.GetDirectories(from))
				Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
		}
	}
}
