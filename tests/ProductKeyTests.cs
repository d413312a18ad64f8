/*
 * Checks that both the editor's and the viewer's KeyInfo refuse a product key file holding a
 * different key. The windir variable is pointed at a temporary folder holding a NextScreen.x file,
 * and the finally block restores it.
 */
using System;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class ProductKeyTests
	{
		[Fact]
		public void AnotherProductKeyIsNotAuthorised()
		{
			string windir = Environment.GetEnvironmentVariable("windir");
			using (TempDir dir = new TempDir())
			{
				dir.File("NextScreen.x", "<NextScreen><key>ANOTHER-KEY</key></NextScreen>");
				Environment.SetEnvironmentVariable("windir", dir.Path);
				try
				{
					NextScreenAuthor.KeyInfo editor = new NextScreenAuthor.KeyInfo();
					Assert.False(editor.GetKey());
					Assert.False(editor.Auth);
					NextScreenViewer.KeyInfo viewer = new NextScreenViewer.KeyInfo();
					Assert.False(viewer.GetKey());
					Assert.False(viewer.Auth);
				}
				finally
				{
					Environment.SetEnvironmentVariable("windir", windir);
				}
			}
		}
	}
}
