/*
 * Tests NsDrawImage and EffectImage by drawing solid-colour bitmaps onto a target bitmap and
 * sampling its pixels. Filled makes a one-colour bitmap, and DrawToEnd calls DoDraw every 10 ms
 * until it returns false, failing after 10 seconds. The cases cover in and out transitions and
 * drawing away from the origin with and without BitBlt. They also cover effect frames, loading a
 * file another stream holds open, and the fallback to ErrorImage.png.
 */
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

		[Theory]
		[InlineData(NsDrawImage.TransInTypes.fade)]
		[InlineData(NsDrawImage.TransInTypes.blindDown)]
		[InlineData(NsDrawImage.TransInTypes.coverLeftToRight)]
		public void TransitionEndsWithMainImage(NsDrawImage.TransInTypes type)
		{
			using (Bitmap target = Filled(Color.Blue, Rect.Width, Rect.Height))
			using (Graphics g = Graphics.FromImage(target))
			{
				// The 20x20 red image covers the sampled centre of the 40x30 target once the
				// transition ends.
				NsDrawImage draw = new NsDrawImage(null, Filled(Color.Red, 20, 20), null, type, NsDrawImage.TransOutTypes.none, 0.3, 0.6, 0, g, Rect);
				Assert.True(draw.InitializeStatus);
				// The first DoDraw starts the process; after the last frame both ProccessStatus
				// and MainImageStatus are false.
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
				// With no in-transition and a fade out, the last frame shows the out image rather
				// than the main one.
				NsDrawImage draw = new NsDrawImage(null, Filled(Color.Red, 20, 20), Filled(Color.Lime, 20, 20), NsDrawImage.TransInTypes.none, NsDrawImage.TransOutTypes.fade, 0, 0.5, 0.2, g, Rect);
				DrawToEnd(draw);
				Assert.Equal(Color.Lime.ToArgb(), target.GetPixel(20, 15).ToArgb());
			}
		}

		[Fact]
		public void BothPathsFillTargetAwayFromOrigin()
		{
			Rectangle rect = new Rectangle(10, 10, 40, 30);
			foreach (bool bitBlt in new bool[] { false, true })
			{
				using (Bitmap target = Filled(Color.Black, 60, 50))
				using (Graphics g = Graphics.FromImage(target))
				{
					// The 20x20 image is stretched over the 40x30 rectangle at 10,10 on both
					// paths: both inner corners turn red, the pixel outside stays black.
					NsDrawImage draw = new NsDrawImage(Filled(Color.Red, 20, 20), 10.0, g, rect);
					draw.UseBitBlt = bitBlt;
					Assert.True(draw.DoDraw(false));
					// Flush pushes pending drawing to the bitmap before its pixels are read.
					g.Flush();
					Assert.Equal(Color.Red.ToArgb(), target.GetPixel(12, 12).ToArgb());
					Assert.Equal(Color.Red.ToArgb(), target.GetPixel(48, 38).ToArgb());
					Assert.Equal(Color.Black.ToArgb(), target.GetPixel(5, 5).ToArgb());
				}
			}
		}

		[Fact]
		public void EffectFramesEndAndFillTheirBitmap()
		{
			// Away from the origin, and lower than the ten blind lines.
			foreach (EffectImage.EffectModes mode in new EffectImage.EffectModes[] { EffectImage.EffectModes.Fade, EffectImage.EffectModes.Blinds, EffectImage.EffectModes.Cover })
			{
				EffectImage effect = new EffectImage();
				effect.ImageStart = Filled(Color.Red, 20, 20);
				effect.ImageEnd = Filled(Color.Red, 20, 20);
				effect.DestRect = new Rectangle(10, 10, 40, 5);
				effect.EffectMode = mode;
				effect.Direction = mode == EffectImage.EffectModes.Fade ? EffectImage.Directions.In : EffectImage.Directions.Down;
				effect.Duration = 5;
				// DoEffect runs on a task with a 5-second wait, so a frame that never ends fails
				// the test instead of hanging it.
				System.Threading.Tasks.Task<bool> frame = System.Threading.Tasks.Task.Run(() => effect.DoEffect());
				Assert.True(frame.Wait(5000), mode + " frame did not end");
				Assert.True(frame.Result);
				Assert.Equal(Color.Red.ToArgb(), ((Bitmap)effect.CurrntImage).GetPixel(1, 1).ToArgb());
			}

			// Blinds know only up and down: another direction ends the effect.
			EffectImage left = new EffectImage();
			left.EffectMode = EffectImage.EffectModes.Blinds;
			left.Direction = EffectImage.Directions.Left;
			left.DestRect = Rect;
			left.Duration = 5;
			Assert.False(left.DoEffect());
		}

		[Fact]
		public void ImageFileOpenForReadingElsewhereLoads()
		{
			using (TempDir dir = new TempDir())
			using (Bitmap target = Filled(Color.Blue, Rect.Width, Rect.Height))
			using (Graphics g = Graphics.FromImage(target))
			{
				string file = Path.Combine(dir.Path, "red.png");
				using (Bitmap red = Filled(Color.Red, 8, 8)) red.Save(file, ImageFormat.Png);
				// The reader shares the file for reading only, so loading succeeds only if
				// NsDrawImage opens it without write access.
				using (FileStream reader = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					NsDrawImage draw = new NsDrawImage(file, 1.0, g, Rect);
					Assert.True(draw.InitializeStatus, draw.ErrorMessage);
					Assert.True(draw.DoDraw(false));
					Assert.Equal(Color.Red.ToArgb(), target.GetPixel(20, 15).ToArgb());
				}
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
				// Without ErrorImage.png, initialising fails, DoDraw returns false, and the
				// message names the missing file.
				Assert.False(draw.DoDraw(true));
				Assert.Contains(missing, draw.ErrorMessage);

				using (StartupFile error = new StartupFile("ErrorImage.png", null))
				{
					using (Bitmap errorImage = Filled(Color.Yellow, 8, 8)) errorImage.Save(error.Path, ImageFormat.Png);
					// With ErrorImage.png in place, the missing image is replaced by it and the
					// target turns yellow.
					draw = new NsDrawImage(missing, 1.0, g, Rect);
					Assert.True(draw.InitializeStatus);
					Assert.True(draw.DoDraw(false));
					Assert.Equal(Color.Yellow.ToArgb(), target.GetPixel(20, 15).ToArgb());
				}
			}
		}
	}
}
