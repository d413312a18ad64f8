/*
 * Tests how TelopObject and the viewer's TelopInfo read telop files. XML gives a wait, a step and
 * text lines that MoveToNext steps through, while plain text gets a default style. Each file is
 * written into a TempDir that is deleted afterwards.
 */
using Ralvanex.NextScreen.NextScreenAuthor;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class TelopTests
	{
		private const string Telop =
			"<NextScreen><telopinfo wait='30' step='4'>" +
			"<text fontname='Sans' fontsize='20' fgcolor='#FF0000' bgcolor='#000000' bold='true' antialias='false' playingDirection='RightToLeft' left='5' top='6' playingDuration='8'>first line</text>" +
			"<text fontsize='24' left='1' top='2'>second line</text>" +
			"</telopinfo></NextScreen>";

		[Fact]
		public void XmlTelopGivesItsLines()
		{
			using (TempDir dir = new TempDir())
			{
				TelopObject telop = new TelopObject();
				Assert.True(telop.GetFromFile(dir.File("telop.xml", Telop)));
				Assert.Equal(30, telop.wait);
				Assert.Equal(4, telop.step);
				// A line's fields are checked only after MoveToNext has moved onto it, and a third
				// call returns false once both lines are read.
				Assert.True(telop.MoveToNext());
				Assert.Equal("first line", telop.text);
				Assert.Equal("Sans", telop.fontname);
				Assert.Equal(20f, telop.fontsize);
				Assert.True(telop.bold);
				Assert.False(telop.antialias);
				Assert.Equal(Direction.Directions.RightToLeft, telop.playingDirections);
				Assert.Equal(5, telop.left);
				Assert.Equal(8, telop.playingDuration);
				Assert.True(telop.MoveToNext());
				Assert.Equal("second line", telop.text);
				// The second line sets no playingDuration, so it reads 0 rather than the first
				// line's 8.
				Assert.Equal(0, telop.playingDuration);
				Assert.False(telop.MoveToNext());
			}
		}

		[Fact]
		public void TextTelopGetsDefaultStyle()
		{
			using (TempDir dir = new TempDir())
			{
				TelopObject telop = new TelopObject();
				Assert.True(telop.GetFromFile(dir.File("news.TXT", "plain news")));
				Assert.Equal("plain news", telop.text);
				// The upper-case .TXT file's whole content becomes the text, with size 32, wait
				// 20, step 3 and waitAuto off.
				Assert.Equal(32f, telop.fontsize);
				Assert.Equal("MS UI Gothic", telop.fontname);
				Assert.Equal(20, telop.wait);
				Assert.Equal(3, telop.step);
				Assert.False(telop.waitAuto);
			}
		}

		[Fact]
		public void LineWithoutLeftFailsUnlessTextOnly()
		{
			using (TempDir dir = new TempDir())
			{
				string file = dir.File("telop.xml", "<NextScreen><telopinfo><text fontsize='20'>only text</text></telopinfo></NextScreen>");
				TelopObject strict = new TelopObject();
				// This file has no wait or step and its line has no left or top. A default object
				// rejects it, while textOnlyFlag lets it load and return its text.
				Assert.False(strict.GetFromFile(file));

				TelopObject textOnly = new TelopObject();
				textOnly.textOnlyFlag = true;
				Assert.True(textOnly.GetFromFile(file));
				Assert.True(textOnly.MoveToNext());
				Assert.Equal("only text", textOnly.text);

				file = dir.File("telop2.xml", "<NextScreen><telopinfo wait='1' step='1'><text fontsize='20'>no position</text></telopinfo></NextScreen>");
				strict = new TelopObject();
				// Once wait and step are present the file loads, but MoveToNext returns false on
				// the line without a position.
				Assert.True(strict.GetFromFile(file));
				Assert.False(strict.MoveToNext());
			}
		}

		[Fact]
		public void ViewerTelopGivesItsLines()
		{
			using (TempDir dir = new TempDir())
			{
				NextScreenViewer.TelopInfo telop = new NextScreenViewer.TelopInfo();
				Assert.True(telop.GetFromFile(dir.File("telop.xml", Telop)));
				Assert.Equal(30, telop.wait);
				Assert.True(telop.MoveToNext());
				Assert.Equal("first line", telop.text);
				Assert.Equal("#FF0000", telop.fgcolor);
				Assert.True(telop.MoveToNext());
				Assert.Equal(24f, telop.fontsize);
				Assert.False(telop.MoveToNext());

				NextScreenViewer.TelopInfo missing = new NextScreenViewer.TelopInfo();
				// A missing file still succeeds for TelopInfo, which then holds a wait of 60.
				Assert.True(missing.GetFromFile(System.IO.Path.Combine(dir.Path, "none.xml")));
				Assert.Equal(60, missing.wait);
			}
		}
	}
}
