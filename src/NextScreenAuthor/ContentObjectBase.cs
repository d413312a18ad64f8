/*
 * Holds the settings for one piece of content as public, serializable fields: where it comes from,
 * which screen owns it, its entry and exit transitions and their durations, its display and
 * playback timing, its offsets and position, its media parameters and its text styling. The
 * constructor fills in defaults, such as a 10-second show time and 32-point white-on-black text in
 * MS UI Gothic with preload on. CopyBaseObject builds an independent copy in which the media
 * parameters are duplicated instead of shared.
 */
using System;
using System.Collections.Generic;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
	/// <summary>
	/// 実行時のコンテンツオブジェクトのベースとなるクラス
	/// </summary>
    [Serializable]
	public class ContentObjectBase
	{
		/// <summary>
		/// 表現の格納フォルダバスを含めた相対URL
		/// </summary>
        public string uri;

		/// <summary>
		/// 表現を持つ表示オブジェクトのIDを示す
		/// </summary>
        public string screenID;

        /// <summary>
		/// メディアタイプ（拡張子）
		/// </summary>
		public string mediaType;
		/// <summary>
		/// ファイルバックアップ
		/// </summary>
		public string fileName;
		/// <summary>
		/// 入場効果
		/// </summary>
		public string transInType;
		/// <summary>
		/// 退場効果
		/// </summary>
		public string transOutType;
		/// <summary>
		/// 入場効果時間
		/// </summary>
		public double transInTime;
		/// <summary>
		/// 退場効果時間
		/// </summary>
		public double transOutTime;
        /// <summary>
        /// 表示時間
        /// </summary>
        public double showTime;
		/// <summary>
		/// 再生時間
		/// </summary>
		public double playingDuration;
		/// <summary>
		/// 表示位置Xオフセット
		/// </summary>
		public int offsetX;
		/// <summary>
		/// 表示位置Yオフセット
		/// </summary>
		public int offsetY;
        /// <summary>
        /// 遅延表示のフラグ
        /// </summary>
        public bool detectPlaying;
		/// <summary>
		/// Mediaのパラメータ
		/// </summary>
        public MediaParameters parameters;
		/// <summary>
		/// デザインの縦横比
		/// </summary>
		public double zoomFactor = 1.0;
		/// <summary>
		/// 再生方向
		/// </summary>
		public Direction.Directions playingDirection;
		/// <summary>
		/// 表示位置Xオフセット
		/// </summary>
		public int left;
		/// <summary>
		/// 表示位置Yオフセット
		/// </summary>
		public int top;
		/// <summary>
		/// プリロードの有無
		/// </summary>
        public bool preload;
        /// <summary>
        /// 文字列情報
        /// </summary>
        public float fontsize;
        /// <summary>
        /// Colours are kept as strings; the constructor writes them in hex form, such as #FFFFFF.
        /// </summary>
        public string fgcolor;
        public string bgcolor;
        public bool transparent;
        public string image;
        public int wait;
        public int step;
        /// <summary>
        /// The constructor runs after this initializer and sets the flag to false, so every new
        /// instance starts with waitAuto off.
        /// </summary>
        public bool waitAuto = true;
        public string fontname;
        public bool bold;
        public bool italic;
        public bool antialias;
		/// <summary>
		/// Sets the transition, timing, text-style and position defaults. uri, screenID, mediaType,
		/// fileName, the offsets and parameters are left null or zero for the caller to fill.
		/// </summary>
		public ContentObjectBase()
        {
			this.transInType = "";
			this.transOutType = "";
            this.transInTime = 0;
            this.transOutTime = 0;
			this.showTime = 10.0d;
            this.fontsize = 32f;
            this.fgcolor = "#FFFFFF";
            this.bgcolor = "#000000";
            this.transparent = false;
            image = string.Empty;
            wait = 16;
            step = 2;
            waitAuto = false;
            fontname = "MS UI Gothic";
            bold = false;
            italic = false;
            antialias = true;

            preload = true;
            left = 0;
            top = 0;
        }
		/// <summary>
		/// 自身をコピーし返す
		/// </summary>
		/// <returns></returns>
		public virtual ContentObjectBase CopyBaseObject()
		{
			// Always builds a plain ContentObjectBase and copies each field by assignment. The
			// strings end up shared, which does no harm because strings are immutable.
			ContentObjectBase c = new ContentObjectBase();
			c.uri = this.uri;
			c.screenID = this.screenID;
			c.mediaType = this.mediaType;
			c.fileName = this.fileName;
			c.transInType = this.transInType;
			c.transOutType = this.transOutType;
			c.transInTime = this.transInTime;
			c.transOutTime = this.transOutTime;
			c.showTime = this.showTime;
			c.playingDuration = this.playingDuration;
			c.offsetX = this.offsetX;
			c.offsetY = this.offsetY;
			c.detectPlaying = this.detectPlaying;
			// parameters is the only field that gets duplicated. CopyTo fills a fresh instance,
			// and if CopyTo returns false the copy keeps parameters null instead of pointing at
			// the original.
			if (this.parameters != null)
			{
				MediaParameters mediaParams = new MediaParameters();
				if (this.parameters.CopyTo(mediaParams))
				{
					c.parameters = mediaParams;
				}
			}
			c.zoomFactor = this.zoomFactor;
			c.playingDirection = this.playingDirection;
			c.preload = this.preload;
            c.fontsize = this.fontsize;
            c.fgcolor = this.fgcolor;
            c.bgcolor = this.bgcolor;
            c.transparent = this.transparent;
            c.image = this.image;
            c.wait = this.wait;
            c.step = this.step;
            c.waitAuto = this.waitAuto;
            c.fontname = this.fontname;
            c.bold = this.bold;
            c.italic = this.italic;
            c.antialias = this.antialias;
			c.left = this.left;
			c.top = this.top;
			return c;
	
		}
	}
}
