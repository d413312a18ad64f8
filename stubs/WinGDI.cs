// Stand-in for the Windows GDI calls (gdi32.dll) that are not on this machine, built on
// System.Drawing: a memory DC keeps the bitmap selected into it, and BitBlt draws that bitmap
// onto the graphics of the target DC.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ralvanex.Utilites
{
	public static class WinGDI
	{
		private static readonly Dictionary<IntPtr, IntPtr> selected = new Dictionary<IntPtr, IntPtr>();
		private static int nextDC = 1;

		public static IntPtr CreateCompatibleDC(IntPtr hdc)
		{
			lock (selected)
			{
				IntPtr memDC = new IntPtr(nextDC++);
				selected[memDC] = IntPtr.Zero;
				return memDC;
			}
		}

		public static IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj)
		{
			lock (selected)
			{
				IntPtr old;
				selected.TryGetValue(hdc, out old);
				selected[hdc] = hgdiobj;
				return old;
			}
		}

		public static bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop)
		{
			IntPtr hBitmap;
			lock (selected)
			{
				if (!selected.TryGetValue(hdcSrc, out hBitmap) || hBitmap == IntPtr.Zero)
					return false;
			}
			using (Image source = Image.FromHbitmap(hBitmap))
			using (Graphics dest = Graphics.FromHdc(hdcDest))
			{
				dest.DrawImage(source, new Rectangle(nXDest, nYDest, nWidth, nHeight), new Rectangle(nXSrc, nYSrc, nWidth, nHeight), GraphicsUnit.Pixel);
			}
			return true;
		}

		public static bool DeleteObject(IntPtr hObject)
		{
			return true;
		}

		public static bool DeleteDC(IntPtr hdc)
		{
			lock (selected)
			{
				return selected.Remove(hdc);
			}
		}
	}
}
