using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

// Key files, registry values and the files beside the program are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralvanex.NextScreen.Tests
{
	/// <summary>A temporary folder that is removed again.</summary>
	public sealed class TempDir : IDisposable
	{
		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ns-" + Guid.NewGuid().ToString("N"));

		public TempDir()
		{
			Directory.CreateDirectory(Path);
		}

		public string File(string name, string text)
		{
			string file = System.IO.Path.Combine(Path, name);
			System.IO.File.WriteAllText(file, text);
			return file;
		}

		public void Dispose()
		{
			if (Directory.Exists(Path)) Directory.Delete(Path, true);
		}
	}

	/// <summary>A file written beside the program (Application.StartupPath) and removed again.</summary>
	public sealed class StartupFile : IDisposable
	{
		public readonly string Path;

		public StartupFile(string name, string text)
		{
			Path = System.IO.Path.Combine(Application.StartupPath, name);
			if (text != null) File.WriteAllText(Path, text);
		}

		public void Dispose()
		{
			if (File.Exists(Path)) File.Delete(Path);
		}
	}

	public static class Modal
	{
		/// <summary>Runs action on each tick of a timer while a modal call waits, until it returns true.</summary>
		public static Timer Answer(Func<bool> action)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				if (action()) timer.Stop();
			};
			timer.Start();
			return timer;
		}

		/// <summary>Closes the next open form that matches; the timer stops once it has closed one.</summary>
		public static Timer Close(Predicate<Form> which)
		{
			return Answer(delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (which(form))
					{
						form.Close();
						return true;
					}
				}
				return false;
			});
		}

		/// <summary>Closes the next message box that opens.</summary>
		public static Timer CloseMessageBox()
		{
			return Close(form => form.GetType().Name.IndexOf("MessageBox", StringComparison.Ordinal) >= 0);
		}
	}
}

namespace Ralvanex.NextScreen.Tests
{
	/// <summary>Removes the licence key files and trial dates of the editor and viewer, before and after a test.</summary>
	public sealed class CleanLicence : IDisposable
	{
		public CleanLicence()
		{
			Dispose();
		}

		public void Dispose()
		{
			foreach (string app in new string[] { "Editor", "Viewer" })
			{
				string dir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ralvanex", "NextScreen", app);
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
				Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Ralvanex\NextScreen\" + app + @"\Init", false);
			}
		}
	}
}
