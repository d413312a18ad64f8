/*
 * Tracks a selected rectangle and eight 5 by 5 resize handles around it, recomputed whenever Rect
 * is set, and finds which handle a mouse position falls in. InHandle stores the hit handle in
 * CurrentHandle, which is -1 when none is hit; the cursor and flags are held for callers.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
	/// <summary>
	/// リサイズ用矩形情報
	/// </summary>
	public class SelectedRect
	{
		public SelectedRect()
		{
			handleRect = new Rectangle[8];
			selected = false;
			doResize = false;
			currentHandle = -1;
		}

		/// <summary>
		/// 指定点がどのハンドルにあるかを探す。
		/// </summary>
		/// <param name="x">マウスpos x</param>
		/// <param name="y">マウスpos y</param>
		/// <returns>0..7 : ハンドル号数</returns>
		public int InHandle( int x, int y)
		{
			int i;
			int retVal = -1;

			// Edges are half-open, so a handle at X 8 covers x 8 to 12. With no break, overlapping
			// handles on a tiny rectangle resolve to the highest index; before Rect is set all
			// handles are empty and never match.
			for (i = 0; i < handleRect.Length; ++i)
			{
				if (x < handleRect[i].X)
					continue;
				if (x >= handleRect[i].X + handleRect[i].Width)
					continue;
				if (y < handleRect[i].Y)
					continue;
				if (y >= handleRect[i].Y + handleRect[i].Height)
					continue;
				retVal = i;
			}
			currentHandle = retVal;
			return retVal;
		}

		/// <summary>
		/// 現在選択中のハンドルを取得または設定
		/// </summary>
		public int CurrentHandle
		{
			get
			{ return currentHandle; }
			set
			{ currentHandle = value; }
		}

		/// <summary>
		/// InHandleメソッドで該当するハンドルがあったときのCursor
		/// </summary>
		public Cursor Cursor
		{
			get { return cursor; }
			set { cursor = value; }
		}

		/// <summary>
		/// 矩形
		/// </summary>
		public Rectangle Rect
		{
			get { return rect; }
			set
			{
				int locX, locY;
				rect = value;
				// Handles run clockwise from top-left: 0 top-left, 1 top-middle, 2 top-right, 3
				// right-middle, 4 bottom-right, 5 bottom-middle, 6 bottom-left, 7 left-middle. For
				// Rect (10,20,100,50) handle 0 is at (8,18) and handle 4 at (107,67); right and
				// bottom handles shift by 3 rather than 2.
				handleRect[0] = new Rectangle(rect.X - 2, rect.Y - 2, 5, 5);
				locX = rect.X + rect.Width / 2;
				handleRect[1] = new Rectangle(locX - 2, rect.Y - 2, 5, 5);
				locX = rect.X + rect.Width;
				handleRect[2] = new Rectangle(locX - 3, rect.Y - 2, 5, 5);
				locY = rect.Y + rect.Height / 2;
				handleRect[3] = new Rectangle(locX - 3, locY - 2, 5, 5);
				locY = rect.Y + rect.Height;
				handleRect[4] = new Rectangle(locX - 3, locY - 3, 5, 5);
				locX = rect.X + rect.Width / 2;
				handleRect[5] = new Rectangle(locX - 2, locY - 3, 5, 5);
				handleRect[6] = new Rectangle(rect.X - 2, locY - 3, 5, 5);
				locY = rect.Y + rect.Height / 2;
				handleRect[7] = new Rectangle(rect.X - 2, locY - 2, 5, 5);
			}
		}

		/// <summary>
		/// 手
		/// </summary>
		public Rectangle[] HandleRect
		{
			get { return handleRect; }
		}

		/// <summary>
		/// 矩形
		/// </summary>
		private Rectangle rect;
		/// <summary>
		/// 矩形手
		/// </summary>
		private Rectangle[] handleRect;
		/// <summary>
		/// 選択されている場合決定
		/// </summary>
		public bool selected;
		/// <summary>
		/// サイズ要求
		/// </summary>
		public bool doResize;
		/// <summary>
		/// 決定画面
		/// </summary>
		public int screenIndex;

		/// <summary>
		/// 現在の手（-1で手なしを意味する）
		/// </summary>
		private int currentHandle;
		/// <summary>
		/// カーソル
		/// </summary>
		private Cursor cursor;
	}
}
