/*
 * Renders a transition between two images one frame at a time into CurrntImage: a fade, horizontal
 * blinds, or a left-to-right cover with a ragged edge. The caller sets EffectMode, Direction,
 * ImageStart and ImageEnd, and then Duration, whose setter picks which image lies underneath and
 * which is drawn on top. It then calls DoEffect repeatedly, and each call that returns true leaves
 * a new frame in CurrntImage. The first frame starts a TimerWait of Duration seconds converted to
 * milliseconds. Each later frame takes its progress from the ticks elapsed on that timer. When the
 * timer stops waiting, the frame method clears EffectFlag and returns false.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Ralvanex.NextScreen
{
	/// <summary>
	/// NSの画像エフェクトを実現するためのクラス
	/// </summary>
	public class EffectImage : IDisposable
	{
		/// <summary>
		/// エフェクト方向
		/// </summary>
		public enum Directions : int
		{
			/// <summary>イン</summary>
			In,
			/// <summary>アウト</summary>
			Out,
			/// <summary>上</summary>
			Up,
			/// <summary>下</summary>
			Down,
			/// <summary>右</summary>
			Right,
			/// <summary>左</summary>
			Left,
			/// <summary>方向なし</summary>
			None = 9999,
		}

		/// <summary>
		/// エフェクトモード
		/// </summary>
		public enum EffectModes : int
		{
			/// <summary>フェードモード</summary>
			Fade,
			/// <summary>ブラインドモード</summary>
			Blinds,
			/// <summary>カバーモード</summary>
			Cover,
			/// <summary>モード無し</summary>
			Null = 9999,
		}


		/// <summary>
		/// 現在の画像<br />
		/// エフェクトが成功しなかった時には End の画像と同じものになる
		/// </summary>
		public Image CurrntImage
		{
			set
			{
				currentImage = value;
			}
			get
			{
				return currentImage;
			}
		}
		/// <summary>
		/// Every drawn frame disposes the previous bitmap and replaces it with a new one the size
		/// of destRect.
		/// </summary>
		private Image currentImage;

		/// <summary>
		/// 元画像を取得<br />
		/// Set は 認めない
		/// </summary>
		public Image ImageUnder
		{
			get
			{
				return imageUnder;
			}
		}
		private Image imageUnder;

		/// <summary>
		/// エフェクトする画像を取得<br />
		/// Set は 認めない
		/// </summary>
		public Image ImageAbove
		{
			get
			{
				return imageAbove;
			}
		}
		private Image imageAbove;

		/// <summary>
		/// エフェクト前の画像
		/// </summary>
		public Image ImageStart
		{
			set
			{
				imageStart = value;
			}
			get
			{
				return imageStart;
			}
		}
		private Image imageStart = null;

		/// <summary>
		/// エフェクト後の画像
		/// </summary>
		public Image ImageEnd
		{
			set
			{
				imageEnd = value;
			}
			get
			{
				return imageEnd;
			}
		}
		private Image imageEnd = null;


		/// <summary>
		/// true: エフェクト中 false: エフェクトしていない
		/// </summary>
		public bool EffectFlag
		{
			set
			{
				effectFlag = value;
			}
			get
			{
				return effectFlag;
			}
		}
		private bool effectFlag = false;

		/// <summary>
		/// エフェクトのモード (フェード、暗幕)を獲得または設定
		/// </summary>
		public EffectModes EffectMode
		{
			set
			{
				effectMode = value;
			}
			get
			{
				return effectMode;
			}
		}
		private EffectModes effectMode = EffectModes.Null;

		/// <summary>
		/// The 5x5 GDI+ color matrix last used. The constructor sets it to identity, and Fade
		/// changes only element [3][3], which scales the alpha of the top image.
		/// </summary>
		public float[][] Farr
		{
			get
			{
				return farr;
			}
		}

		public Rectangle DestRect
		{
			set
			{
				destRect = value;
			}
			get
			{
				return destRect;
			}
		}
		private Rectangle destRect;

		float[][] farr;

		/// <summary>
		/// Number of blind bands, 10 by default. Blinds ends at once when this is below 1.
		/// </summary>
		int blLine;
		/// <summary>
		/// ブラインドの数を設定する
		/// </summary>
		public int BlLine
		{
			set
			{
				this.blLine = value;
			}
			get
			{
				return this.blLine;
			}
		}

		/// <summary>
		/// エフェクトの方向を設定する
		/// </summary>
		public Directions Direction
		{
			set
			{
				direction = value;
			}
			get
			{
				return direction;
			}
		}
		private Directions direction;

		double duration;
		/// <summary>
		/// エフェクトの時間を設定する
		/// </summary>
		public double Duration
		{
			// Set this last. At this moment the setter copies ImageStart/ImageEnd into
			// imageUnder/imageAbove for the current EffectMode and Direction, so those must
			// already be set. A value of zero or less is stored but skips the copy.
			set
			{
				duration = value;
				if (duration <= 0) return;

				switch (this.EffectMode)
				{
					case EffectModes.Fade:
						// Both directions go from start to end. In draws the end image over the
						// start image with rising alpha, and Out draws the start image over the
						// end image with falling alpha.
						if (this.Direction == Directions.In)
						{
							this.imageUnder = imageStart;
							this.imageAbove = imageEnd;
						}
						else
						{
							this.imageUnder = imageEnd;
							this.imageAbove = imageStart;
						}
						break;
					case EffectModes.Blinds:
						this.imageUnder = imageStart;
						this.imageAbove = imageEnd;
						break;
					case EffectModes.Cover:
						this.imageUnder = imageStart;
						this.imageAbove = this.ImageEnd;
						break;
				}

			}
			get
			{
				return duration;
			}
		}

		/// <summary>
		/// The timer is created on the first frame, and firstProcFlag is cleared at the same point.
		/// Later frames only read it.
		/// </summary>
		TimerWait timer;
		int currentX;
		bool firstProcFlag = true;
		object effectLock = new object();

		public EffectImage()
		{
			farr = new float[][]
            {
                new float[] {1,0,0,0,0},
                new float[] {0,1,0,0,0},
                new float[] {0,0,1,0,0},
                new float[] {0,0,0,1,0},
                new float[] {0,0,0,0,1}
            };
			blLine = 10;
			effectMode = EffectModes.Null;
			effectFlag = false;
		}

		/// <summary>
		/// エフェクトの1コマを行う
		/// </summary>
		/// <returns>true: 成功 false: エフェクト終了</returns>

		public bool DoEffect()
		{
			bool result;

			// EffectModes.Null draws nothing and returns true.
			switch (effectMode)
			{
				case EffectModes.Fade:
					result = Fade();
					break;
				case EffectModes.Blinds:
					result = Blinds();
					break;
				case EffectModes.Cover:
					result = Cover();
					break;
				default:
					result = true;
					break;
			}
			return result;
		}

		private bool Fade()
		{
			double alpha = 0;

			// Any direction other than In or Out clears EffectFlag, and the frame ends with false.
			switch (direction)
			{
				case Directions.In:
					if (firstProcFlag)
					{
						timer = new TimerWait();
						timer.WaitTick = (int)(duration * 1000);
						firstProcFlag = false;

					}
					if (!timer.IsWaitting())
					{
						effectFlag = false;
						return false;

					}
					effectFlag = true;
					//色種設定
					alpha = (double)(timer.CurrentTick - timer.StartTick) / timer.WaitTick;
					farr = new float[][]
						{
							new float[] {1,0,0,0,0},
							new float[] {0,1,0,0,0},
							new float[] {0,0,1,0,0},
							new float[] {0,0,0,(float)alpha,0},
							new float[] {0,0,0,0,1}
						};
					break;
				case Directions.Out:
					if (firstProcFlag)
					{
						// The first Out frame uses the identity matrix and starts the timer, so it
						// shows the start image fully opaque before any elapsed time is read.
						farr = new float[][]
						{
							new float[] {1,0,0,0,0},
							new float[] {0,1,0,0,0},
							new float[] {0,0,1,0,0},
							new float[] {0,0,0,1,0},
							new float[] {0,0,0,0,1}
						};
						firstProcFlag = false;
						effectFlag = true;
						timer = new TimerWait();
						timer.WaitTick = (int)(duration * 1000);
					}
					else
					{
						if (!timer.IsWaitting())
						{
							effectFlag = false;
							return false;

						}

						effectFlag = true;
						//色種設定
						alpha = 1 - (float)((double)(timer.CurrentTick - timer.StartTick) / timer.WaitTick);
						farr = new float[][]
							{
								new float[] {1,0,0,0,0},
								new float[] {0,1,0,0,0},
								new float[] {0,0,1,0,0},
								new float[] {0,0,0,(float)alpha,0},
								new float[] {0,0,0,0,1}
							};

					}
					break;
				default:
					effectFlag = false;
					break;
			}
			if (effectFlag)
			{
				if (currentImage != null) currentImage.Dispose();
				// The under image is stretched to destRect's size. The top image is copied into a
				// new Bitmap and drawn through ImageAttributes carrying farr, so only its alpha
				// changes.
				currentImage = new Bitmap(destRect.Width, destRect.Height);
				Graphics g = Graphics.FromImage(currentImage);

				//以前の画像の描画
				g.DrawImage(imageUnder, new Rectangle(Point.Empty, destRect.Size));

				//新しい画像の描画
				Bitmap newImage = new Bitmap(imageAbove);
				ImageAttributes ia = new ImageAttributes();
				ColorMatrix cm = new ColorMatrix(farr);
				ia.SetColorMatrix(cm);
				g.DrawImage(
					newImage,
					new Rectangle(Point.Empty, destRect.Size),
					0, 0, newImage.Width, newImage.Height,
					GraphicsUnit.Pixel,
					ia);

				g.Dispose();
				ia.Dispose();
				newImage.Dispose();
				return true;
			}
			else
			{
				// After a false return, CurrntImage still refers to this disposed bitmap.
				if (currentImage != null) currentImage.Dispose();
				return false;
			}
		}


		private bool Blinds()
		{
			// With fewer than one band the effect ends at once, which keeps the division below
			// from using zero.
			if (blLine < 1)
			{
				effectFlag = false;
				return false;

			}
			int width = destRect.Width;
			int height = destRect.Height;

			// Example: height 600 with 10 lines gives bands of 60 px. Max keeps the band height at
			// least 1 when there are more lines than pixels.
			int lineHeight = Math.Max(1, height / blLine);
			int drawImageHeight;

			Rectangle rectangle;
			// A new Region is infinite. Excluding the still-uncovered part of every band leaves a
			// clip that covers only where the new image is shown.
			Region oldImageClipRegion = new Region(); //画像の外側

			if (firstProcFlag)
			{
				timer = new TimerWait();
				timer.WaitTick = (int)(duration * 1000);
				firstProcFlag = false;
			}
			if (!timer.IsWaitting())
			{
				effectFlag = false;
				oldImageClipRegion.Dispose();
				return false;
			}

			// Grows from 0 to lineHeight over WaitTick. Example: halfway through 60 px bands it is
			// 30.
			drawImageHeight = (int)((double)lineHeight * (timer.CurrentTick - timer.StartTick) / timer.WaitTick);

			switch (direction)
			{
				case Directions.Down:
					// Down uncovers each band from its top edge. At 30 of 60, rows h+30 to h+60
					// are excluded, so the new image shows in rows h to h+30.
					for (int h = 0; h < height; h += lineHeight)
					{
						rectangle = new Rectangle(
							0,
							h + drawImageHeight,
							width,
							lineHeight - drawImageHeight);

						oldImageClipRegion.Exclude(rectangle);
					}
					effectFlag = true;
					break;
				case Directions.Up:
					// Up uncovers each band from its bottom edge. At 30 of 60, rows h to h+30 are
					// excluded, so the new image shows in rows h+30 to h+60.
					for (int h = 0; h < height; h += lineHeight)
					{
						rectangle = new Rectangle(
							0,
							h,
							width,
							lineHeight - drawImageHeight);

						oldImageClipRegion.Exclude(rectangle);
					}
					effectFlag = true;
					break;
				default:
					break;
			}

			if (effectFlag)
			{
				if (currentImage != null) currentImage.Dispose();
				currentImage = new Bitmap(destRect.Width, destRect.Height);
				Graphics g = Graphics.FromImage(currentImage);

				//以前の画像の描画
				g.DrawImage(imageUnder, new Rectangle(Point.Empty, destRect.Size));

				//2枚目を上書きで描画する
				Bitmap newImage = new Bitmap(imageAbove);
				// Replace drops any earlier clip, so imageAbove is painted only inside the
				// uncovered band parts.
				g.SetClip(oldImageClipRegion, CombineMode.Replace);
				g.DrawImage(newImage, new Rectangle(Point.Empty, destRect.Size));

				g.Dispose();
				newImage.Dispose();
				oldImageClipRegion.Dispose();
				return true;
			}
			else
			{
				oldImageClipRegion.Dispose();
				if (currentImage != null) currentImage.Dispose();
				return false;
			}
		}

		private bool Cover()
		{
			// Progress is elapsed ticks over Duration in milliseconds. It is clamped so the cover
			// edge never passes the right border.
			long effectTime = (long)(duration * 1000);
			//値の初期化
			if (firstProcFlag)
			{
				currentX = 0;
				effectFlag = true;
				firstProcFlag = false;
				timer = new TimerWait();
				timer.WaitTick = (int)(duration * 1000);
			}
			//終わり?
			if (!timer.IsWaitting())
			{
				effectFlag = false;
				return false;
			}
			double pastTime = (double)(timer.CurrentTick - timer.StartTick) / effectTime;
			currentX = (int)(destRect.Width * pastTime);
			currentX = (currentX < destRect.Width) ? currentX : destRect.Width;

			if (currentImage != null) currentImage.Dispose();
			currentImage = new Bitmap(destRect.Width, destRect.Height);
			Graphics g = Graphics.FromImage(currentImage);

			//1枚目を描画
			g.DrawImage(imageUnder, new Rectangle(Point.Empty, destRect.Size));
			Rectangle coverRect = new Rectangle(0, 0, destRect.Width, destRect.Height);

			coverRect.X = currentX;
			Region oldImageClipRegion = new Region();
			coverRect.Width = 2;

			// Cuts nine 2 px slits starting at currentX, with steps of 6,6,5,4,4,3,2,2,1 px
			// (i*2/1.5 truncated). imageEnd therefore shows in gaps of 4,4,3,2,2,1,0,0 px, a 33 px
			// edge that thins toward the right.
			for (float i = 5; i >= 1; i -= 0.5F)
			{
				oldImageClipRegion.Exclude(coverRect);
				coverRect.X += (int)((i * coverRect.Width) / 1.5F);
			}

			// Everything right of the last slit is excluded, so imageEnd appears only left of
			// currentX and in the gaps.
			coverRect.Width = destRect.Width - coverRect.X;
			oldImageClipRegion.Exclude(coverRect);

			g.SetClip(oldImageClipRegion, CombineMode.Replace);
			// Cover draws imageEnd itself rather than imageAbove.
			g.DrawImage(imageEnd, new Rectangle(Point.Empty, destRect.Size));

			g.Dispose();
			oldImageClipRegion.Dispose();
			return true;
		}


		#region IDisposable メンバ

		public void Dispose()
		{
			// Disposes and nulls the four image fields. After Duration is set, imageUnder and
			// imageAbove hold the same objects as ImageStart and ImageEnd.
			if (imageAbove != null)
			{
				imageAbove.Dispose();
				imageAbove = null;
			}
			if (imageEnd != null)
			{
				imageEnd.Dispose();
				imageEnd = null;
			}
			if (imageStart != null)
			{
				imageStart.Dispose();
				imageStart = null;
			}
			if (imageUnder != null)
			{
				imageUnder.Dispose();
				imageUnder = null;
			}
		}

		#endregion
	}



}
