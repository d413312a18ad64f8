/*
 * Defines two WinForms Panel subclasses for a timeline. TimeLineObject carries the same timing,
 * transition, position, media-parameter and text-style settings as a content entry, plus UI state
 * such as selection, mouse hover and an optional TelopObject. It passes that data onward three
 * ways: ShallowCopy builds another TimeLineObject, GetContentObject builds a ContentObject, and
 * CompareTo compares two instances field by field. CalculatedDuration is the only member guarded
 * by a lock. TimeLineBackGroundObject is a smaller panel that holds a screen ID, a type string and
 * its own selection flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.XPath;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
	/// <summary>
	/// Timeline用コントロール継承クラス
	/// </summary>
	public class TimeLineObject : Panel
	{
		/// <summary>
		/// 表現ファイルの名称
		/// </summary>
		public string fileName;
		/// <summary>
		/// 表現ファイルの名称（ローカルファイルのみ）
		/// </summary>
		public string localName;
		/// <summary>
		/// 選択フラグ
		/// </summary>
		public bool selected;
        /// <summary>
        /// スクリーン種別
        /// </summary>
        public string screenType;
		/// <summary>
		/// メディアタイプ
		/// </summary>
		public string mediaType;
		/// <summary>
		/// スクリーンID
		/// </summary>
		public string screenID;
		/// <summary>
		/// Input接続の種類
		/// </summary>
		public string transInType;
		/// <summary>
		/// Output接続の種類
		/// </summary>
		public string transOutType;
		/// <summary>
		/// Input接続の時間
		/// </summary>
		public double transInTime;
		/// <summary>
		/// Output接続の時間
		/// </summary>
		public double transOutTime;
        /// <summary>
        /// 選択グリッド内現在表示時間
        /// </summary>
        public double showTime;
        /// <summary>
        /// 再生表示時間
        /// </summary>
        public double playingDuration;
		/// <summary>
		/// 実計算された再生表示時間を取得・設置する
		/// </summary>
		public double CalculatedDuration
		{
			// Reads the value under the lock. Reads and writes of a double are not guaranteed
			// atomic in .NET, so without the lock a reader could see half of a concurrent write.
			// Until a value is stored, this returns the field's initial -1.0.
			get
			{
				double result;
				lock (_calculatedLock)
				{
					result = this._calculatedDuration;
				}
				return result;
			}
			// Uses the same lock object as the getter, so this assignment never overlaps a read.
			set
			{
				lock (_calculatedLock)
				{
					this._calculatedDuration = value;
				}
			}
		}
		/// <summary>
		/// デザイン縦横比
		/// </summary>
		public double zoomFactor = 1.0;
		/// <summary>
		/// 文字列表示オブジェクト
		/// </summary>
		public TelopObject telop;
        /// <summary>
        /// 再生のみ表現かの判定を表す
        /// </summary>
        public bool detectPlaying;
        /// <summary>
		/// 表示位置Xオフセット
		/// </summary>
		public int offsetX;
		/// <summary>
		/// 表示位置Yオフセット
		/// </summary>
		public int offsetY;
        /// <summary>
        /// マウスが表示オブジェクトの上にあるかのフラグ
        /// </summary>
        public bool isMouseEnter;
		/// <summary>
		/// メディア再生パラメータ
		/// </summary>
        public MediaParameters parameters;
        /// <summary>
        /// 再生方向
        /// </summary>
        public Direction.Directions playingDirection;
        /// <summary>
        /// 文字列情報
        /// </summary>
        public float fontsize;
        /// <summary>
        /// These styling fields match the ones in TelopObject and ContentObjectBase. Each is copied
        /// by hand in ShallowCopy and GetContentObject and checked in CompareTo, so a new field has
        /// to be added in all three places.
        /// </summary>
        public string fgcolor;
        public string bgcolor; 
        public bool transparent;
        public string image;
        public int wait;
        public int step;
        public string fontname;
        public bool bold;
        public bool italic;
        public bool antialias;
        public int left;
        public int top;
		/// <summary>
		/// 実行計算された再生表示時間
		/// </summary>
		private double _calculatedDuration = -1.0;
		/// <summary>
		/// 実行計算された再生表示時間のLock
		/// </summary>
		private object _calculatedLock = new object();

		/// <summary>
		/// プリロードする表示であるかの判定
		/// </summary>
		public bool preload = true;
        /// <summary>
        /// ウェイト文字列情報
        /// </summary>
        public bool waitAuto = true;
        
		/// <summary>
		/// TimeLineObjectのコンストラクタ
		/// </summary>
		public TimeLineObject()
		{
			// Only the selection flag is set here; the other fields keep C# defaults or their
			// initializers, for example preload and waitAuto true and zoomFactor 1.0.
			this.selected = false;
		}
		/// <summary>
		/// 選択フラグを入れ替える
		/// </summary>
		public void toggleFlag()
		{
			// CompareTo counts selected, so toggling one of two equal panels makes them compare
			// unequal.
			this.selected = !this.selected;
		}
		/// <summary>
		/// 自身の簡易コピーを作る
		/// </summary>
		/// <returns></returns>
		public TimeLineObject ShallowCopy()
		{
			// parameters is duplicated through CopyTo, not shared. The copy does not get telop
			// (left null), CalculatedDuration (back to -1.0), isMouseEnter or any Panel property
			// such as size or location, so it duplicates the data but not the on-screen control.
			TimeLineObject t = new TimeLineObject();
			t.screenID = this.screenID;
			t.fileName = this.fileName;
			t.localName = this.localName;
			t.selected = this.selected;
			t.screenType = this.screenType;
			t.mediaType = this.mediaType;
            t.transInTime = this.transInTime;
            t.transInType = this.transInType;
            t.transOutTime = this.transOutTime;
            t.transOutType = this.transOutType;
            t.transparent = this.transparent;
            t.showTime = this.showTime;
            t.detectPlaying = this.detectPlaying;

            t.fontname = this.fontname;
            t.fontsize = this.fontsize;
            t.antialias = this.antialias;
            t.fgcolor = this.fgcolor;
            t.bgcolor = this.bgcolor;
            t.image = this.image;
            t.wait = this.wait;
            t.step = this.step;
            t.waitAuto = this.waitAuto;
            t.bold = this.bold;
            t.italic = this.italic;
            t.offsetX = this.offsetX;
            t.offsetY = this.offsetY;
            t.playingDirection = this.playingDirection;
            t.preload = this.preload;
            t.left = this.left;
            t.top = this.top;
            t.playingDuration = this.playingDuration;
			// If CopyTo fails, the copy keeps parameters null, and CompareTo then reports it as
			// different from its non-null source.
			if (this.parameters != null)
			{
				MediaParameters mediaParams = new MediaParameters();
				if (this.parameters.CopyTo(mediaParams))
				{
					t.parameters = mediaParams;
				}
			}
			t.zoomFactor = this.zoomFactor;
			return t;
		}
		/// <summary>
		/// 自身からコンテンツオブジェクトへの変換
		/// </summary>
		/// <returns></returns>
		public ContentObject GetContentObject()
		{
			// fileName becomes the result's uri, and the result's own fileName is not set.
			// localName, screenType, selected, image, telop and CalculatedDuration are not carried
			// across.
			ContentObject c = new ContentObject();
			c.screenID = this.screenID;
			c.uri = this.fileName;
			c.mediaType = this.mediaType;
			c.transInType = this.transInType;
			c.transOutType = this.transOutType;
			c.showTime = this.showTime;
			c.transInTime = this.transInTime;
			c.transOutTime = this.transOutTime;
            c.detectPlaying = this.detectPlaying;
		    c.offsetX = this.offsetX;
		    c.offsetY = this.offsetY;
            c.fontsize = this.fontsize;
            c.fgcolor = this.fgcolor;
            c.bgcolor = this.bgcolor;
            c.transparent = this.transparent;
            c.wait = this.wait;
            c.step = this.step;
            c.waitAuto = this.waitAuto;
            c.fontname = this.fontname;
            c.bold = this.bold;
            c.italic = this.italic;
            c.antialias = this.antialias;
            c.playingDirection = this.playingDirection;
            c.preload = this.preload;
            c.left = this.left;
            c.top = this.top;
            c.playingDuration = this.playingDuration;
			// As in ShallowCopy, the result never shares a MediaParameters instance with this
			// panel, and a failed CopyTo leaves its parameters null.
			if (this.parameters != null)
			{
				MediaParameters mediaParams = new MediaParameters();
				if (this.parameters.CopyTo(mediaParams))
				{
					c.parameters = mediaParams;
				}
			}
			c.zoomFactor = this.zoomFactor;
			return c;
		}
		/// <summary>
		/// 自身と指定オブジェクトの等価を判定する
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public bool CompareTo(TimeLineObject obj)
		{
			// Tests equality, not ordering. It returns false at the first field that differs and
			// true only if every checked field matches. A null obj throws on this first access.
			// Strings are compared by value, while doubles and the float must match exactly, so
			// 0.1 + 0.2 and 0.3 count as different.
			if (obj.screenID != this.screenID)
			{
				return false;
			}
			if (obj.fileName != this.fileName)
			{
				return false;
			}
			if (obj.localName != this.localName)
			{
				return false;
			}
			if (obj.selected != this.selected)
			{
				return false;
			}
			if (obj.screenType != this.screenType)
			{
				return false;
			}
			if (obj.mediaType != this.mediaType)
			{
				return false;
			}
			if (obj.transInTime != this.transInTime)
			{
				return false;
			}
			if (obj.transInType != this.transInType)
			{
				return false;
			}
			if (obj.transOutTime != this.transOutTime)
			{
				return false;
			}
			if (obj.transOutType != this.transOutType)
			{
				return false;
			}
            if (obj.transparent != this.transparent)
            {
                return false;
            }
            if (obj.showTime != this.showTime)
            {
                return false;
            }
            if (obj.detectPlaying != this.detectPlaying)
            {
                return false;
            }
            if (obj.fontname != this.fontname)
            {
                return false;
            }
            if (obj.fontsize != this.fontsize)
            {
                return false;
            }
            if (obj.antialias != this.antialias)
            {
                return false;
            }
            if (obj.fgcolor != this.fgcolor)
            {
                return false;
            }
            if (obj.bgcolor != this.bgcolor)
            {
                return false;
            }
            if (obj.image != this.image)
            {
                return false;
            }
            if (obj.wait != this.wait)
            {
                return false;
            }
            if (obj.step != this.step)
            {
                return false;
            }
            if (obj.waitAuto != this.waitAuto)
            {
                return false;
            }
            if (obj.bold != this.bold)
            {
                return false;
            }
            if (obj.italic != this.italic)
            {
                return false;
            }
            if (obj.offsetX != this.offsetX)
            {
                return false;
            }
            if (obj.offsetY != this.offsetY)
            {
                return false;
            }
            if (obj.playingDirection != this.playingDirection)
            {
                return false;
            }
            if (obj.preload != this.preload)
            {
                return false;
            }
            if (obj.left != this.left)
            {
                return false;
            }
            if (obj.top != this.top)
            {
                return false;
            }
            if (obj.playingDuration != this.playingDuration)
            {
                return false;
            }
			// If both are present, IsMatch decides. If exactly one is null, they are unequal. If
			// both are null, the check passes and moves on to zoomFactor.
			if (obj.parameters != null && this.parameters != null)
			{
				if (obj.parameters.IsMatch(this.parameters) == false)
				{
					return false;
				}
			}
			else if ((obj.parameters == null) != (this.parameters == null))
			{
				return false;
			}
			if (obj.zoomFactor != this.zoomFactor)
			{
				return false;
			}
			// telop, isMouseEnter, CalculatedDuration and Panel state are never compared, so two
			// panels with different telops can still be equal.
			return true;
		}
	}
	/// <summary>
	/// TimeLine背景コントロール継承クラス
	/// </summary>
	public class TimeLineBackGroundObject : Panel
	{
        /// <summary>
        /// スクリーンID
        /// </summary>
        public string screenID;
        /// <summary>
        /// 種類
        /// </summary>
        public string type;
		/// <summary>
		/// 選択フラグ
		/// </summary>
		public bool selected;
		/// <summary>
		/// TimeLineBackGroundObject
		/// </summary>
		public TimeLineBackGroundObject()
		{
			// Starts unselected; within this class, only toggleFlag changes the flag afterward.
			this.selected = false;
		}
		/// <summary>
		/// 選択フラグを入れ替える
		/// </summary>
		public void toggleFlag()
		{
			this.selected = !this.selected;
		}
	}
}
