/*
 * Tests that WebTransition writes a copy of a page, named with _trans, into a temp folder beside
 * it, adding enter and exit effects and removing the marker comment, and that DeleteFile removes
 * it. Utilities.GetUriFromInnerFrame reads the iframe source back from such a page.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class WebTransitionTests
	{
		private const string Page = "<html><head><!--  web transition area --></head><body><iframe src=\"http://localhost/inner.html\" height=\"100%\"></iframe></body></html>";

		[Fact]
		public void TransitionPageIsWrittenAndDeleted()
		{
			using (TempDir dir = new TempDir())
			{
				WebTransition web = new WebTransition(dir.File("page.html", Page), "fade", 2, "coverUpToDown", 3, new Size(800, 600));
				Assert.True(web.IsInitialized);
				Assert.True(web.CreateFile());
				string trans = Path.Combine(dir.Path, "temp", "page_trans.html");
				Assert.True(File.Exists(trans));
				string html = File.ReadAllText(trans);
				// The test expects fade over 2 seconds as Transition=12 on entry and coverUpToDown
				// over 3 as Transition=5 on exit, with the iframe's 100% height written as 700 for
				// the 800 by 600 size.
				Assert.Contains("<meta http-equiv=\"Page-Enter\"content=\"revealTrans(Duration=2,Transition=12)\">", html);
				Assert.Contains("<meta http-equiv=\"Page-Exit\"content=\"revealTrans(Duration=3,Transition=5)\">", html);
				Assert.Contains("height=\"700\"", html);
				Assert.Equal("http://localhost/inner.html", Utilities.GetUriFromInnerFrame(trans));

				Assert.True(web.DeleteFile());
				Assert.False(File.Exists(trans));
			}
		}

		[Fact]
		public void UnknownEffectsAddNothing()
		{
			using (TempDir dir = new TempDir())
			{
				WebTransition web = new WebTransition(dir.File("page.htm", Page), "spin", 2, "none", 3, new Size(800, 600));
				Assert.True(web.CreateFile());
				string html = File.ReadAllText(web.TransFilePath);
				// Unknown effect names add no meta tags, yet the marker comment is still removed.
				Assert.DoesNotContain("Page-", html);
				Assert.DoesNotContain("web transition area", html);
				// A missing page leaves the object uninitialized and yields an empty URI.
				Assert.False(new WebTransition(Path.Combine(dir.Path, "none.html"), "fade", 1, "fade", 1, new Size(1, 1)).IsInitialized);
				Assert.Equal("", Utilities.GetUriFromInnerFrame(Path.Combine(dir.Path, "none.html")));
			}
		}
	}
}
