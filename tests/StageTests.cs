/*
 * Reads one stage document through the editor and viewer StageInfo, the editor's ScreenObject
 * layout and ContentObject, and ContentObject.Search. Stage is a format string whose {0} is the
 * background image name. It holds the stage attributes, three layout screens and two objects for
 * screen 1. The first object sets most attributes and a parameter, and the second sets none, so
 * its defaults show.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Ralvanex.NextScreen.NextScreenAuthor;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class StageTests
	{
		private const string Stage =
			"<NextScreen><stage bgcolor='#102030' bgimage='{0}' width='800' height='600' x-position='10' y-position='20' zoom-to-desktop='true' screenCorrection='True'>" +
			"<layout>" +
			"<screen id='1' type='multi' name='main' x-position='0' y-position='0' z-index='1' width='640' height='480' bkcolor='#000000' lockScreen='TRUE' GraphicsType='opengl' MoviePlayer='Internal'/>" +
			"<screen id='2' type='Extended' subType='FdTvScreen' name='tv' x-position='640' y-position='0' z-index='2' width='160' height='120'/>" +
			"<screen id='3' type='extended' subType='Other' name='ext' x-position='640' y-position='120' z-index='3' width='160' height='120'/>" +
			"</layout>" +
			"<contents><screen id='1'>" +
			"<object uri='a.wmv' type='movie' transInType='fade' transInTime='1.5' showTime='12' offsetX='3' detectPlaying='FALSE' ZoomFactor='2' playingDirection='lefttoright' left='7'><Param Name='loop' Value='1'/></object>" +
			"<object uri='b.jpg' type='image'/>" +
			"</screen></contents></stage></NextScreen>";

		[Fact]
		public void StageSizePositionAndBackground()
		{
			using (TempDir dir = new TempDir())
			{
				// A 30 by 20 PNG is saved in the data folder so the background can be loaded and
				// its size compared.
				using (Bitmap bg = new Bitmap(30, 20)) bg.Save(Path.Combine(dir.Path, "bg.png"), ImageFormat.Png);
				StageInfo stage = new StageInfo();
				// DataDir points at the folder that holds bg.png before the stage is read.
				stage.DataDir = dir.Path;
				stage.GetFromXml(dir.File("stage.xml", string.Format(Stage, "bg.png")));
				Assert.Equal("#102030", stage.BgColor);
				Assert.Equal(new Size(30, 20), stage.Image.Size);
				Assert.Equal(800, stage.Width);
				Assert.Equal(600, stage.VHeight);
				Assert.Equal(new Point(10, 20), new Point(stage.X, stage.Y));
				Assert.True(stage.ZoomToDesktop);
				Assert.False(stage.ScreenCoreection);

				// Rait scales only the shown size: at 0.5 the 800-wide stage shows 400 wide while
				// Width stays 800, and setting VHeight to 150 gives Height 300.
				stage.Rait = 0.5;
				Assert.Equal(400, stage.VWidth);
				Assert.Equal(800, stage.Width);
				stage.VHeight = 150;
				Assert.Equal(300, stage.Height);
				Assert.True(stage.ShallowCopy().CompareTo(stage));

				// A background that cannot be found falls back to a 640 by 400 image.
				stage.BgImage = "missing.png";
				Assert.Equal(new Size(640, 400), stage.Image.Size);
			}
		}

		[Fact]
		public void ViewerStageReadsSizeAndPosition()
		{
			using (TempDir dir = new TempDir())
			{
				NextScreenViewer.StageInfo stage = new NextScreenViewer.StageInfo();
				// Given an empty bgimage, the viewer leaves Image null.
				stage.GetFromXml(dir.File("stage.xml", string.Format(Stage, "")));
				Assert.Equal(800, stage.Width);
				Assert.Equal(600, stage.Height);
				Assert.Equal(20, stage.Y);
				Assert.True(stage.ZoomToDesktop);
				Assert.Null(stage.Image);
			}
		}

		[Fact]
		public void LayoutScreensInOrder()
		{
			using (TempDir dir = new TempDir())
			{
				ScreenObject screen = new ScreenObject();
				screen.GetFromXml(dir.File("stage.xml", string.Format(Stage, "")));
				// MoveToNext steps through the layout screens in document order.
				Assert.True(screen.MoveToNext());
				Assert.Equal("1", screen.screenID);
				Assert.Equal(new Rectangle(0, 0, 640, 480), new Rectangle(screen.X, screen.Y, screen.Width, screen.Height));
				Assert.True(screen.lockScreen);
				Assert.Equal(ScreenObject.GraphicsTypes.OpenGL, screen.graphicsType);
				// MoviePlayer Internal maps to InternalPlayer, while the absent flash player
				// attribute defaults to PlatformDefault.
				Assert.Equal(ScreenObject.PlayerTypes.InternalPlayer, screen.moviePlayer);
				Assert.Equal(ScreenObject.PlayerTypes.PlatformDefault, screen.flashPlayer);
				Assert.True(screen.MoveToNext());
				// An extended screen with subType FdTvScreen gets the screenType tv, while any
				// other subType keeps the extended type.
				Assert.Equal("tv", screen.screenType);
				Assert.True(screen.MoveToNext());
				Assert.Equal(ScreenObject.ScreenType_Extended, screen.screenType);
				Assert.Equal(3, screen.Z);
				Assert.False(screen.MoveToNext());
			}
		}

		[Fact]
		public void ContentAttributesAndDefaults()
		{
			using (TempDir dir = new TempDir())
			{
				ContentObject content = new ContentObject();
				string file = dir.File("stage.xml", string.Format(Stage, ""));
				// Reading contents for an id that has no contents entry fails.
				Assert.False(content.GetFromXml(file, "9"));
				Assert.True(content.GetFromXml(file, "1"));
				Assert.True(content.MoveToNext());
				Assert.Equal("movie", content.mediaType);
				Assert.Equal("fade", content.transInType);
				Assert.Equal(1.5, content.transInTime);
				Assert.Equal(12, content.showTime);
				// offsetX, ZoomFactor and left come from their attributes, and detectPlaying FALSE
				// and direction lefttoright are read without regard to case.
				Assert.Equal(3, content.offsetX);
				Assert.False(content.detectPlaying);
				Assert.Equal(2, content.zoomFactor);
				Assert.Equal(Direction.Directions.LeftToRight, content.playingDirection);
				Assert.Equal(7, content.left);

				// The second object sets only uri and type, so every value here is a default.
				// detectPlaying, antialias and preload default to true, and the font size defaults
				// to 32.
				Assert.True(content.MoveToNext());
				Assert.Equal(1, content.zoomFactor);
				Assert.Equal(5, content.showTime);
				Assert.Equal(0, content.transInTime);
				Assert.True(content.detectPlaying);
				Assert.Equal(17, content.wait);
				Assert.Equal(2, content.step);
				Assert.Equal("MS UI Gothic", content.fontname);
				Assert.Equal(32, content.fontsize);
				Assert.Equal("#FFFFFF", content.fgcolor);
				Assert.Equal("#000000", content.bgcolor);
				Assert.True(content.antialias);
				Assert.True(content.preload);
				Assert.False(content.waitAuto);
				Assert.Equal(Direction.Directions.Undefined, content.playingDirection);
				Assert.False(content.MoveToNext());
			}
		}

		[Fact]
		public void EachContentCarriesOnlyItsOwnParameters()
		{
			using (TempDir dir = new TempDir())
			{
				ContentObject content = new ContentObject();
				Assert.True(content.GetFromXml(dir.File("stage.xml", string.Format(Stage, "")), "1"));

				Assert.True(content.MoveToNext());
				Assert.Equal("a.wmv", content.uri);
				Assert.Equal("loop", content.parameters[0].Name);
				Assert.Equal("1", content.parameters[0].Value);

				Assert.True(content.MoveToNext());
				Assert.Equal("b.jpg", content.uri);
				// The second object has no Param children, so its parameters stay null instead of
				// keeping the first object's list.
				Assert.Null(content.parameters);
			}
		}

		[Fact]
		public void SearchFindsBackgroundAndObjects()
		{
			using (TempDir dir = new TempDir())
			{
				string file = dir.File("stage.xml", string.Format(Stage, "bg.png"));
				// Search finds a name used as the stage background as well as one used as an
				// object uri, and returns false for a missing stage file.
				Assert.True(ContentObject.Search(file, "bg.png"));
				Assert.True(ContentObject.Search(file, "b.jpg"));
				Assert.False(ContentObject.Search(file, "c.jpg"));
				Assert.False(ContentObject.Search(Path.Combine(dir.Path, "none.xml"), "b.jpg"));
			}
		}
	}
}
