using System.IO;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class NetTests
	{
		// Under MONO_IOMAP a path \\tmp\NAME reads as //tmp/NAME, so a temporary folder stands for a share.
		private static string Share(TempDir dir)
		{
			return @"\\tmp\" + System.IO.Path.GetFileName(dir.Path);
		}

		[Fact]
		public void ReachableShareIsReadAndWritten()
		{
			using (TempDir dir = new TempDir())
			{
				Assert.Equal(string.Empty, Net.ConnectFileServer("server", Share(dir), "user", "pass", true));
				Assert.True(File.Exists(Path.Combine(dir.Path, "netack.nv")));
			}
		}

		[Fact]
		public void MissingShareGivesWrongShareMessage()
		{
			TempDir dir = new TempDir();
			dir.Dispose();
			Assert.Equal("コンピュータ名または共有名が間違っています。", Net.ConnectFileServer("server", Share(dir), "user", "pass", false));
		}
	}
}
