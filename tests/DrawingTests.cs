using System.Drawing;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class DrawingTests
	{
		private static Bitmap Filled(Color color, int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(color);
			}
			return bitmap;
		}

		[Fact]
		public void BitBltPathLeavesImageOnTarget()
		{
			Rectangle rect = new Rectangle(0, 0, 40, 30);
			using (Bitmap target = Filled(Color.Black, rect.Width, rect.Height))
			using (Graphics g = Graphics.FromImage(target))
			{
				NsDrawImage draw = new NsDrawImage(Filled(Color.Red, 20, 20), 10.0, g, rect);
				draw.UseBitBlt = true;
				Assert.True(draw.DoDraw(false));
				g.Flush();
				Assert.Equal(Color.Red.ToArgb(), target.GetPixel(20, 15).ToArgb());
			}
		}
	}
}
