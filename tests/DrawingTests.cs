using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class DrawingTests
	{
		private static readonly Rectangle Rect = new Rectangle(0, 0, 40, 30);

		private static Bitmap Filled(Color color, int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(color);
			}
			return bitmap;
		}

		/// <summary>Draws frames until DoDraw reports the end, within a bound.</summary>
		private static void DrawToEnd(NsDrawImage draw)
		{
			DateTime limit = DateTime.Now.AddSeconds(10);
			while (draw.DoDraw(false))
			{
				Assert.True(DateTime.Now < limit, "drawing did not end");
				System.Threading.Thread.Sleep(10);
			}
		}

		[Fact]
		public void BitBltPathLeavesImageOnTarget()
		{
			using (Bitmap target = Filled(Color.Black, Rect.Width, Rect.Height))
			using (Graphics g = Graphics.FromImage(target))
			{
				NsDrawImage draw = new NsDrawImage(Filled(Color.Red, 20, 20), 10.0, g, Rect);
				draw.UseBitBlt = true;
				Assert.True(draw.DoDraw(false));
				g.Flush();
				Assert.Equal(Color.Red.ToArgb(), target.GetPixel(20, 15).ToArgb());
			}
		}

		[Theory]
		[InlineData(NsDrawImage.TransInTypes.fade)]
		[InlineData(NsDrawImage.TransInTypes.blindDown)]
		[InlineData(NsDrawImage.TransInTypes.coverLeftToRight)]
		public void TransitionEndsWithMainImage(NsDrawImage.TransInTypes type)
		{
			using (Bitmap target = Filled(Color.Blue, Rect.Width, Rect.Height))
			using (Graphics g = Graphics.FromImage(target))
			{
				NsDrawImage draw = new NsDrawImage(null, Filled(Color.Red, 20, 20), null, type, NsDrawImage.TransOutTypes.none, 0.3, 0.6, 0, g, Rect);
				Assert.True(draw.InitializeStatus);
				Assert.True(draw.DoDraw(false));
				Assert.True(draw.ProccessStatus);
				DrawToEnd(draw);
				Assert.False(draw.ProccessStatus);
				Assert.False(draw.MainImageStatus);
				Assert.Equal(Color.Red.ToArgb(), target.GetPixel(20, 15).ToArgb());
			}
		}

		[Fact]
		public void FadeOutEndsWithOutImage()
		{
			using (Bitmap target = Filled(Color.Blue, Rect.Width, Rect.Height))
			using (Graphics g = Graphics.FromImage(target))
			{
				NsDrawImage draw = new NsDrawImage(null, Filled(Color.Red, 20, 20), Filled(Color.Lime, 20, 20), NsDrawImage.TransInTypes.none, NsDrawImage.TransOutTypes.fade, 0, 0.5, 0.2, g, Rect);
				DrawToEnd(draw);
				Assert.Equal(Color.Lime.ToArgb(), target.GetPixel(20, 15).ToArgb());
			}
		}

		[Fact]
		public void MissingImageFallsBackToErrorImage()
		{
			using (Bitmap target = Filled(Color.Blue, Rect.Width, Rect.Height))
			using (Graphics g = Graphics.FromImage(target))
			{
				string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
				NsDrawImage draw = new NsDrawImage(missing, 1.0, g, Rect);
				Assert.False(draw.InitializeStatus);
				Assert.False(draw.DoDraw(true));
				Assert.Contains(missing, draw.ErrorMessage);

				using (StartupFile error = new StartupFile("ErrorImage.png", null))
				{
					using (Bitmap errorImage = Filled(Color.Yellow, 8, 8)) errorImage.Save(error.Path, ImageFormat.Png);
					draw = new NsDrawImage(missing, 1.0, g, Rect);
					Assert.True(draw.InitializeStatus);
					Assert.True(draw.DoDraw(false));
					Assert.Equal(Color.Yellow.ToArgb(), target.GetPixel(20, 15).ToArgb());
				}
			}
		}
	}
}
