/*
 * Models one screen element of a layout. It converts enum values to and from the attribute strings
 * of the XML file, reads successive screen elements from that file, and keeps the raise and wait
 * event lists used between screens. GetFromXml must run first: it leaves the shared navigator on
 * the first child of the layout element. Each MoveToNext call then loads the next screen element's
 * attributes into this object's fields. Conversions to and from ScreenObjectBase copy each event
 * into a new ScreenEvent, and adding or removing wait events switches contentFinishedBehavior
 * between Wait and Unknown.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Xml;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
	/// <summary>
	/// 表示用オブジェクト継承クラス
	/// </summary>
	public class ScreenObject : ScreenObjectBase 
	{
		/// <summary>
		/// コンテンツ動作
		/// </summary>
		public enum ContentBehaviors
		{
			/// <summary>
			/// 進行待ち(壁を作る)
			/// </summary>
			Wait,
			/// <summary>
			/// 繰り返し
			/// </summary>
			Repeat,
			/// <summary>
			/// 不明
			/// </summary>
			Unknown
		}
		/// <summary>
		/// コンテンツ終了時動作のタグ名
		/// </summary>
		public const string Attr_OnFinished = "onFinished";
		/// <summary>
		/// 待ち状態になるかの文字列判定用
		/// </summary>
		public const string ContentBehavior_Wait = "wait";
		/// <summary>
		/// 繰り返し状態になるかの文字列判定用
		/// </summary>
		public const string ContentBehavior_Repeat = "repeat";
		/// <summary>
		/// Stringのコンテンツ動作への変換
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		static public ContentBehaviors StringToContentBehavior(string str)
		{
			// Matching ignores case, so "WAIT" or "Repeat" are accepted; null, empty or any other
			// text gives Unknown rather than throwing.
			if (String.Compare(str, ContentBehavior_Wait, true) == 0)
			{
				return ContentBehaviors.Wait;
			}
			else if (String.Compare(str, ContentBehavior_Repeat, true) == 0)
			{
				return ContentBehaviors.Repeat;
			}
			else
			{
				return ContentBehaviors.Unknown;
			}
		}

		/// <summary>
		/// コンテンツ動作の文字列への変換
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static string ContentBehaviorToString(ContentBehaviors type)
		{
			// Unknown, or any value outside the enum, becomes an empty string, which
			// StringToContentBehavior turns back into Unknown, so all three members survive a
			// round trip.
			switch (type)
			{
				case ContentBehaviors.Wait:
					return ContentBehavior_Wait;
				case ContentBehaviors.Repeat:
					return ContentBehavior_Repeat;
				default:
					return "";
			}
		}
		/// <summary>
		/// グラフィックス方式
		/// </summary>
		public enum GraphicsTypes
		{
			/// <summary>
			/// 未指定
			/// </summary>
			Normal,
			/// <summary>
			/// OpenGL
			/// </summary>
			OpenGL,
			/// <summary>
			/// DirextX
			/// </summary>
			DirectX
		}
		/// <summary>
		/// グラフィックス方式(OpenGL)の判定文字列
		/// </summary>
		public const string GraphicsType_OpenGL = "OpenGL";
		/// <summary>
		/// グラフィックス方式(DirectX)の判定文字列
		/// </summary>
		public const string GraphicsType_DirectX = "DirectX";
		/// <summary>
		/// グラフィックス方式(指定なし)の判定文字列
		/// </summary>
		public const string GraphicsType_Normal = "Normal";
		/// <summary>
		/// TAGグラフィックス方式情報
		/// </summary>
		public const string GraphicsType = "GraphicsType";

		/// <summary>
		/// 文字列からGraphicsTypesへ変換
		/// </summary>
		/// <param name="typeStr"></param>
		/// <returns></returns>
		static public GraphicsTypes GetGraphicsType(string typeStr)
		{
			// Normal is the fallback: only a case-insensitive "OpenGL" or "DirectX" changes it, so
			// "Normal", an empty string from a missing attribute, or null all give Normal.
			GraphicsTypes type = GraphicsTypes.Normal;
			if (String.Compare(typeStr, GraphicsType_OpenGL, true) == 0)
			{
				type = GraphicsTypes.OpenGL;
			}
			else if (String.Compare(typeStr, GraphicsType_DirectX, true) == 0)
			{
				type = GraphicsTypes.DirectX;
			}
			return type;
		}

		/// <summary>
		/// GraphicsTypesから文字列へ変換
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		static public string GetGraphicsTypeString(GraphicsTypes type)
		{
			// Normal and any value outside the enum both yield "Normal", which GetGraphicsType
			// maps back to Normal, so every member round-trips.
			string typeStr = GraphicsType_Normal;
			switch (type)
			{
				case GraphicsTypes.OpenGL:
					typeStr = GraphicsType_OpenGL;
					break;
				case GraphicsTypes.DirectX:
					typeStr = GraphicsType_DirectX;
					break;
			}
			return typeStr;
		}
		/// <summary>
		/// 再生エンジンの種類
		/// </summary>
		public enum PlayerTypes
		{
			/// <summary>
			/// 未指定
			/// </summary>
			Undefined,
			/// <summary>
			/// OS標準再生エンジン指定
			/// </summary>
			PlatformDefault,
			/// <summary>
			/// 内部再生エンジン指定
			/// </summary>
			InternalPlayer
		}

		/// <summary>
		/// 未指定判定用文字列
		/// </summary>
		public const string PlayerType_Undefined = "Undefined";
		/// <summary>
		/// OS標準再生エンジン判定用文字列
		/// </summary>
		public const string PlayerType_Default = "Default";
		/// <summary>
		/// 内部再生エンジン判定用文字列
		/// </summary>
		public const string PlayerType_Internal = "Internal";
		 
		/// <summary>
		/// PlayerTypesから文字列へ変換
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static string GetPlayerTypeString(PlayerTypes type)
		{
			// Each member has its own string; only a value outside the enum leaves the empty
			// string.
			string typeStr = string.Empty;
			switch (type)
			{
				case PlayerTypes.Undefined:
					typeStr = PlayerType_Undefined;
					break;
				case PlayerTypes.PlatformDefault:
					typeStr = PlayerType_Default;
					break;
				case PlayerTypes.InternalPlayer:
					typeStr = PlayerType_Internal;
					break;
			}
			return typeStr;
		}

		/// <summary>
		/// 文字列からPlayerTypesへ変換
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static PlayerTypes GetPlayerType(string str)
		{
			// The fallback here is PlatformDefault, not Undefined: "Default", an empty string from
			// a missing attribute, null or unknown text all give PlatformDefault, and only a
			// case-insensitive "Undefined" or "Internal" selects another member.
			PlayerTypes type = PlayerTypes.PlatformDefault;
			if (String.Compare(str, PlayerType_Undefined, true) == 0)
			{
				type = PlayerTypes.Undefined;
			}
			else if (String.Compare(str, PlayerType_Internal, true) == 0)
			{
				type = PlayerTypes.InternalPlayer;
			}
			return type;
		}
		/// <summary>
		/// 表示用エイリアス判定文字列
		/// </summary>
		public const string ScreenType_Extended = "Extended";
		/// <summary>
		/// サブタイプ: TVモード判定タグ名
		/// </summary>
		public const string Attr_SubType = "subType";

		/// <summary>
		/// サブタイプ: TVモード判定文字列
		/// </summary>
		public const string ScreenSubType_tv = "FdTvScreen";

		/// <summary>
		/// 表示用エイリアス: TVモード判定文字列
		/// </summary>
		public const string ScreenType_Extended_tv = "tv";

		/// <summary>
		/// サブタイプからスクリーン種別エイリアスへ変換し取得する。
		/// </summary>
		/// <param name="subType"></param>
		/// <returns></returns>
		public static string GetScreenTypeAliasBySubType(String subType)
		{
			// Only the TV subtype gets its own alias; every other subtype, including an empty one,
			// is shown as "Extended". For example "fdtvscreen" gives "tv", while "Foo" gives
			// "Extended".
			if (String.Compare(subType, ScreenSubType_tv, true) == 0)
			{
				return ScreenType_Extended_tv;
			}
			return ScreenType_Extended;
		}

		/// <summary>
		/// 表示用エイリアスから実サブタイプに変換する。
		/// </summary>
		/// <param name="alias"></param>
		/// <returns></returns>
		public static string GetSubTypeByTypeAlias(String alias)
		{
			// Only "tv" maps back to a real subtype; every other alias is returned as is, so
			// "Extended" stays "Extended" and the subtype it replaced is not recovered.
			if (String.Compare(alias, ScreenType_Extended_tv, true) == 0)
			{
				return ScreenSubType_tv;
			}
			return alias;
		}

		/// <summary>
		/// パラメータ判定タグ名
		/// </summary>
		public const string Attr_Params = "Params";
		/// <summary>
		/// ムービープレイヤ判定タグ名
		/// </summary>
		public const string Attr_MoviePlayer = "MoviePlayer";
		/// <summary>
		/// フラッシュプレイヤ判定タグ名
		/// </summary>
		public const string Attr_FlashPlayer = "FlashPlayer";
		/// <summary>
		/// Webブラウザ判定タグ名
		/// </summary>
		public const string Attr_WebBrowser = "WebBrowser";
		/// <summary>
		/// Xmlファイルから取得するXPathデータ
		/// </summary>
		private XPathNavigator nav;
		/// <summary>
		/// 次のスクリーン情報が存在するかを示すフラグ
		/// </summary>
		private bool nextFlag;
		/// <summary>
		/// デフォルトのコンストラクタ
		/// </summary>
		public ScreenObject()
		{
			// Defaults for a new element: rait starts at 1.0, the element is neither selected nor
			// dragged, the background is black and the foreground white; every other field keeps
			// its type default until set.
			rait = 1.0;
			selected = false;
			doDrag = false;
			backColor = "#000000";
			foreColor = "#FFFFFF";
		}
		/// <summary>
		/// 継承元のコンストラクタ
		/// </summary>
		/// <param name="obj"></param>
		public ScreenObject(ScreenObjectBase obj)
		{
			// Takes every field of obj by value or reference; the event lists are rebuilt below
			// instead of assigned, so adding or removing entries on this object later leaves obj's
			// lists untouched.
			this.screenID = obj.screenID;
			this.screenType = obj.screenType;
			this.backColor = obj.BackColor;
			this.doDrag = obj.doDrag;
			this.foreColor = obj.ForeColor;
			this.height = obj.Height;
			this.name = obj.name;
			this.rait = obj.Rait;
			this.vHeight = obj.VHeight;
			this.vWidth = obj.VWidth;
			this.vX = obj.VX;
			this.vY = obj.VY;
			this.width = obj.Width;
			this.x = obj.X;
			this.y = obj.Y;
			this.z = obj.Z;
			this.lockScreen = obj.lockScreen;
			this.graphicsType = obj.graphicsType;
			this.screenSubType = obj.screenSubType;
			this.parameters = obj.parameters;
			this.moviePlayer = obj.moviePlayer;
			this.flashPlayer = obj.flashPlayer;
			this.webBrowser = obj.webBrowser;
			this.contentFinishedBehavior = obj.contentFinishedBehavior;

			// Clearing first makes the result hold exactly obj's entries, in obj's order, each
			// copied into a fresh ScreenEvent through CopyTo.
			this.raiseEventList.Clear();
			ScreenEvent tmpScreenEvent;
			foreach (ScreenEvent se in obj.raiseEventList)
			{
				tmpScreenEvent = new ScreenEvent();
				se.CopyTo(ref tmpScreenEvent);
				this.raiseEventList.Add(tmpScreenEvent);
			}
			this.waitEventList.Clear();            
			foreach (ScreenEvent we in obj.waitEventList)
			{
				tmpScreenEvent = new ScreenEvent();
				we.CopyTo(ref tmpScreenEvent);
				this.waitEventList.Add(tmpScreenEvent);
			}
			// The new object starts unselected whatever obj.selected was.
			this.selected = false;
		}
		/// <summary>
		/// 継承元オブジェクトを取得します。
		/// </summary>
		/// <returns></returns>
		public ScreenObjectBase GetObjectBase()
		{
			// Reverse of the copy constructor: a new ScreenObjectBase with this object's field
			// values and fresh copies of both event lists. nav and nextFlag, which belong only to
			// ScreenObject, are not carried over, and selected is reset to false.
			ScreenObjectBase scb = new ScreenObjectBase();
			scb.screenID = this.screenID;
			scb.screenType = this.screenType;
			scb.BackColor = this.backColor;
			scb.ForeColor = this.foreColor;
			scb.Height = this.height;
			scb.name = this.name;
			scb.Rait = this.rait;
			scb.VHeight = this.vHeight;
			scb.VWidth = this.vWidth;
			scb.VX = this.vX;
			scb.VY = this.vY;
			scb.Width = this.width;
			scb.X = this.x;
			scb.Y = this.y;
			scb.Z = this.z;
			scb.lockScreen = this.lockScreen;
			scb.graphicsType = this.graphicsType;
			scb.screenSubType = this.screenSubType;
			scb.parameters = this.parameters;
			scb.moviePlayer = this.moviePlayer;
			scb.flashPlayer = this.flashPlayer;
			scb.webBrowser = this.webBrowser;
			scb.contentFinishedBehavior = this.contentFinishedBehavior;
			scb.doDrag = this.doDrag;

			scb.raiseEventList.Clear();
			ScreenEvent tmpScreenEvent;
			foreach (ScreenEvent se in this.raiseEventList)
			{
				tmpScreenEvent = new ScreenEvent();
				se.CopyTo(ref tmpScreenEvent);
				scb.raiseEventList.Add(tmpScreenEvent);
			}
			scb.waitEventList.Clear();            
			foreach (ScreenEvent we in this.waitEventList)
			{
				tmpScreenEvent = new ScreenEvent();
				we.CopyTo(ref tmpScreenEvent);
				scb.waitEventList.Add(tmpScreenEvent);
			}
			scb.selected = false;
			return scb;
		}
        /// <summary>
        /// Loads the file with XmlResolver set to null, so no external DTD or entity is fetched,
        /// then descends from the root through the first NextScreen, stage and layout elements.
        /// Each level scans the current node and its following siblings. If a level is not found
        /// the method returns early, nav stays on the last node scanned and nextFlag keeps its
        /// previous value, which is false on a fresh object, so MoveToNext returns false. Load
        /// throws for a missing or malformed file before nav is touched.
        /// </summary>
        public void GetFromXml(string fileName)
        {
            bool existFlag = false;
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.Load(fileName);
            nav = xmldoc.CreateNavigator();
            // The do-while tests the current node before advancing, so the first child itself can
            // match; MoveToNext returns false after the last sibling and ends the scan.
            nav.MoveToFirstChild();
            do
            {
                if (nav.Name == "NextScreen")
                {
                    existFlag = true;
                    break;
                }
            }
            while (nav.MoveToNext());
            if (existFlag == false)
            {
                return;
            }
            existFlag = false;
            // Each descent starts from the node just matched, so the path must be NextScreen, then
            // stage directly inside it, then layout directly inside that.
            nav.MoveToFirstChild();
            do
            {
                if (nav.Name == "stage")
                {
                    existFlag = true;
                    break;
                }
            }
            while (nav.MoveToNext());
            if (existFlag == false)
            {
                return;
            }
            existFlag = false;
            nav.MoveToFirstChild();
            do
            {
                if (nav.Name == "layout")
                {
                    existFlag = true;
                    break;
                }
            }
            while (nav.MoveToNext());
            if (existFlag == false)
            {
                return;
            }
            // The navigator now rests on the first child of layout, where MoveToNext starts;
            // nextFlag records that reading may begin.
            nav.MoveToFirstChild();
            this.nextFlag = true;
        }
        /// <summary>
        /// Reads one screen per call. Starting at the navigator's current node, it skips siblings
        /// until one is named "screen", copies that element's attributes into the fields and moves
        /// past it. Example with siblings [screen A, comment, screen B]: call 1 reads A and stops
        /// on the comment; call 2 skips the comment, reads B, finds no next sibling and sets
        /// nextFlag false; call 3 returns false at once. If the siblings run out with no screen, it
        /// returns false and the fields keep their old values.
        /// </summary>
        public bool MoveToNext()
        {
            if (this.nextFlag == false)
            {
                return false;
            }
            bool getFlag = false;
            do
            {
                if (nav.Name == "screen")
                {
                    // GetAttribute returns an empty string for an absent attribute, and int.Parse
                    // throws on it, so x-position, y-position, z-index, width and height must be
                    // present and numeric; if one throws, the fields set before it are already
                    // overwritten.
                    this.x = int.Parse(nav.GetAttribute("x-position", ""));
                    this.y = int.Parse(nav.GetAttribute("y-position", ""));
                    this.screenID = nav.GetAttribute("id", "");
                    this.screenType = nav.GetAttribute("type", "");
                    this.z = int.Parse(nav.GetAttribute("z-index", ""));
                    this.width = int.Parse(nav.GetAttribute("width", ""));
                    this.height = int.Parse(nav.GetAttribute("height", ""));
                    this.name = nav.GetAttribute("name", "");
                    this.backColor = nav.GetAttribute("bkcolor", "");
                    string lockScreenStr = nav.GetAttribute("lockScreen", "");
                    // Only "true" in any case sets lockScreen; "1", "yes" or a missing attribute
                    // give false.
                    this.lockScreen = string.Compare(lockScreenStr, "true", true) == 0 ? true : false;
                    // Missing optional attributes fall back through the converters: GraphicsType
                    // to Normal, the three player attributes to PlatformDefault, and subType and
                    // Params to empty strings.
                    graphicsType = GetGraphicsType(nav.GetAttribute(GraphicsType, ""));
                    screenSubType = nav.GetAttribute(Attr_SubType, "");
                    parameters = nav.GetAttribute(Attr_Params, "");
                    moviePlayer = GetPlayerType(nav.GetAttribute(Attr_MoviePlayer, ""));
                    flashPlayer = GetPlayerType(nav.GetAttribute(Attr_FlashPlayer, ""));
                    webBrowser = GetPlayerType(nav.GetAttribute(Attr_WebBrowser, ""));
                    getFlag = true;
                    
                    // Stepping past the screen just read makes the next call start at its
                    // following sibling; false here means it was the last sibling, which ends
                    // reading.
                    this.nextFlag = nav.MoveToNext();
                    break;
                }
            }
            while (nav.MoveToNext());
            // A type of "Extended" in any case is replaced by the display alias of the subtype,
            // e.g. subType "FdTvScreen" turns screenType into "tv"; other types are kept as read.
            if (string.Compare(this.screenType, ScreenObject.ScreenType_Extended, true) == 0)
            {
                this.screenType = GetScreenTypeAliasBySubType(this.screenSubType);
            }
            return getFlag;
        }
        /// <summary>
        /// Returns a new list holding the same ScreenEvent instances, not copies: removing from the
        /// result leaves raiseEventList alone, but changes to an entry show in this object. No
        /// match gives an empty list.
        /// </summary>
        public List<ScreenEvent> getRaiseEvent(ScreenEvent.EventTypes eventType)
        {
            List<ScreenEvent> gotRaiseEvent = new List<ScreenEvent>();
            foreach (ScreenEvent raiseEvent in this.raiseEventList)
            {
                if (raiseEvent.EventType == eventType)
                {
                    gotRaiseEvent.Add(raiseEvent);
                }
            }
            return gotRaiseEvent;
        }
        /// <summary>
        /// 指定したイベントタイプのエントリを全て取得する
        /// </summary>
        /// <param name="eventType">取得するイベントの種類</param>
        /// <returns></returns>
        public List<ScreenEvent> getWaitEvent(ScreenEvent.EventTypes eventType)
        {
            // Same filtering over waitEventList; the returned entries are the stored instances,
            // which the RemoveWaitEvent overloads pass back to waitEventList.Remove.
            List<ScreenEvent> gotWaitEvent = new List<ScreenEvent>();
            foreach (ScreenEvent waitEvent in this.waitEventList)
            {
                if (waitEvent.EventType == eventType)
                {
                    gotWaitEvent.Add(waitEvent);
                }
            }
            return gotWaitEvent;
        }
        /// <summary>
        /// 指定した表示IDのエントリを全て取得する
        /// </summary>
        /// <param name="screenID">取得する表示ID</param>
        /// <returns></returns>
        public List<ScreenEvent> getWaitEvent(string screenID)
        {
            int val;
            // An ID that is not a whole number, such as "A1", empty or null, matches nothing and
            // gives an empty list instead of throwing.
            if (int.TryParse(screenID, out val) == true)
            {
                return this.getWaitEvent(val);
            }
            else
            {
                return new List<ScreenEvent>();
            }
        }
        /// <summary>
        /// 指定した表示IDのエントリを全て取得する
        /// </summary>
        /// <param name="screenId">取得する表示ID</param>
        /// <returns></returns>
        public List<ScreenEvent> getWaitEvent(int screenId)
        {
            // Matches on ScreenId alone, so entries of every event type for that screen are
            // returned.
            List<ScreenEvent> gotWaitEvent = new List<ScreenEvent>();
            foreach (ScreenEvent waitEvent in this.waitEventList)
            {
                if (waitEvent.ScreenId == screenId)
                {
                    gotWaitEvent.Add(waitEvent);
                }
            }
            return gotWaitEvent;
        }
        /// <summary>
        /// 同一表示IDのWaitEventを削除する
        /// </summary>
        /// <param name="raiseEvent">対象となるイベント</param>
        /// <param name="screenID"></param>
        public void RemoveWaitEvent(ScreenEvent raiseEvent, string screenID)
        {
            // A non-numeric ID makes the call do nothing.
            int val;
            if (int.TryParse(screenID, out val) == true)
            {
                this.RemoveWaitEvent(raiseEvent, val);
            }
        }
        /// <summary>
        /// 同一表示IDのWaitEventを削除する
        /// </summary>
        /// <param name="raiseEvent">対象となるイベント</param>
        /// <param name="screenId"></param>
        public void RemoveWaitEvent(ScreenEvent raiseEvent, int screenId)
        {
            // Removes each wait entry that listens to screenId with the same event type as
            // raiseEvent; entries of other types for the same screen stay. Matches are collected
            // first, then removed from waitEventList one by one.
            List<ScreenEvent> waitEvents = this.getWaitEvent(screenId);
            if (waitEvents.Count < 1)
            {
                return;
            }

            List<ScreenEvent> removeEvents = new List<ScreenEvent>();
            foreach (ScreenEvent we in waitEvents)
            {
                if (raiseEvent.EventType == we.EventType)
                {
                    removeEvents.Add(we);
                }
            }
            foreach (ScreenEvent see in removeEvents)
            {
                this.waitEventList.Remove(see);
            }
            // When no wait entry remains for any screen, the finished behavior drops to Unknown.
            // Example: with entries {screen 3, type A} and {screen 3, type B}, removing type A for
            // screen 3 leaves one entry and the behavior unchanged; removing type B then empties
            // the list and sets Unknown.
            if (this.waitEventList.Count < 1)
            {
                this.contentFinishedBehavior = ContentBehaviors.Unknown;
            }
        }
        /// <summary>
        /// Applies the single-event removal to each event in order; the Unknown reset can happen at
        /// any step.
        /// </summary>
        public void RemoveWaitEvent(List<ScreenEvent> raiseEventList, int screenId)
        {
            foreach (ScreenEvent raiseEvent in raiseEventList)
            {
                this.RemoveWaitEvent(raiseEvent, screenId);
            }
        }
        /// <summary>
        /// A non-numeric ID ignores the whole list.
        /// </summary>
        public void RemoveWaitEvent(List<ScreenEvent> raiseEventList, string screenID)
        {
            int val;
            if (int.TryParse(screenID, out val) == true)
            {
                this.RemoveWaitEvent(raiseEventList, val);
            }
        }
        /// <summary>
        /// Adds a wait entry for each event in turn; repeated types within raiseEventList add only
        /// one entry per type, because each call checks what is already stored.
        /// </summary>
        public void InsertWaitEvent(List<ScreenEvent> raiseEventList, int screenId)
        {
            foreach (ScreenEvent raiseEvent in raiseEventList)
            {
                this.InsertWaitEvent(raiseEvent, screenId);
            }
        }
        /// <summary>
        /// A non-numeric ID makes the call do nothing.
        /// </summary>
        public void InsertWaitEvent(ScreenEvent raiseEvent, string screenID)
        {
            int val;
            if (int.TryParse(screenID, out val) == true)
            {
                this.InsertWaitEvent(raiseEvent, val);
            }
        }
        /// <summary>
        /// 同一表示IDのWaitEventを削除しリストの要素を挿入する
        /// </summary>
        /// <param name="raiseEvent"></param>
        /// <param name="screenId"></param>
        public void InsertWaitEvent(ScreenEvent raiseEvent, int screenId)
        {
            // Keeps at most one wait entry per screenId and event type: if one exists nothing is
            // added, and existing entries are never removed here. A new entry listens to screenId
            // for raiseEvent's type and holds one action, GotoNext in its string form.
            List<ScreenEvent> waitEvents = this.getWaitEvent(screenId);
            bool existFlag = false;
            foreach (ScreenEvent we in waitEvents)
            {
                if (raiseEvent.EventType == we.EventType)
                {
                    existFlag = true;
                    break;
                }
            }
            if (existFlag == false)
            {
                ScreenEvent tmpScreenEvent = new ScreenEvent();
                tmpScreenEvent.Direction = ScreenEvent.Directions.Listen;
                tmpScreenEvent.ScreenId = screenId;
                tmpScreenEvent.EventType = raiseEvent.EventType;
                tmpScreenEvent.ActionList.Add(ScreenEvent.ActionToString(ScreenEvent.EventActions.GotoNext));
                this.waitEventList.Add(tmpScreenEvent);
            }
            // At this point waitEventList holds at least the matching or new entry, so the
            // finished behavior is set to Wait on every call.
            if (this.waitEventList.Count > 0)
            {
                this.contentFinishedBehavior = ContentBehaviors.Wait;
            }
        }
		/// <summary>
		/// 指定したマウス位置が表示オブジェクト上に存在するかどうかを取得します。
		/// </summary>
		/// <param name="mouseX"></param>
		/// <param name="mouseY"></param>
		/// <returns></returns>
		public bool InRect(int mouseX, int mouseY)
		{
			// Hit-tests against vX, vY, vWidth and vHeight, not x, y, width and height. Left and
			// top edges are inside, right and bottom edges outside: with vX 10 and vWidth 100,
			// mouseX 10 and 109 hit and 110 misses.
			if(mouseX>=this.vX && mouseX<this.vX+this.vWidth)
				if(mouseY>=this.vY && mouseY<this.vY+this.vHeight)
					return true;
			return false;
		}

        
		/// <summary>
		/// 自身の簡易コピーを作成します。
		/// </summary>
		/// <returns></returns>
		public ScreenObject ShallowCopy()
		{
			// Copies every field, including selected, nextFlag and the nav reference, so both
			// objects share one navigator and reading screens through one moves the other's
			// position. Events are duplicated into new ScreenEvent entries through CopyTo.
			ScreenObject newObject = new ScreenObject();
			newObject.screenID = this.screenID;
			newObject.screenType = this.screenType;
			newObject.backColor = this.backColor;
			newObject.doDrag = this.doDrag;
			newObject.foreColor = this.foreColor;
			newObject.height = this.height;
			newObject.name = this.name;
			newObject.nav = this.nav;
			newObject.nextFlag = this.nextFlag;
			newObject.rait = this.rait;
			newObject.selected = this.selected;
			newObject.vHeight = this.vHeight;
			newObject.vWidth = this.vWidth;
			newObject.vX = this.vX;
			newObject.vY = this.vY;
			newObject.width = this.width;
			newObject.x = this.x;
			newObject.y = this.y;
			newObject.z = this.z;
            newObject.lockScreen = this.lockScreen;
            newObject.graphicsType = this.graphicsType;
            newObject.screenSubType = this.screenSubType;
            newObject.parameters = this.parameters;
            newObject.moviePlayer = this.moviePlayer;
            newObject.flashPlayer = this.flashPlayer;
            newObject.webBrowser = this.webBrowser;
            newObject.contentFinishedBehavior = this.contentFinishedBehavior;

			ScreenEvent tmpScreenEvent;
			foreach (ScreenEvent raiseEvent in this.raiseEventList)
			{
				tmpScreenEvent = new ScreenEvent();
				raiseEvent.CopyTo(ref tmpScreenEvent);
				newObject.raiseEventList.Add(tmpScreenEvent);
			}
			foreach (ScreenEvent waitEvent in this.waitEventList)
			{
				tmpScreenEvent = new ScreenEvent();
				waitEvent.CopyTo(ref tmpScreenEvent);
				newObject.waitEventList.Add(tmpScreenEvent);
			}

			return newObject;
		}
		/// <summary>
		/// 自身が指定スクリーンオブジェクトと等しいかの比較
		/// </summary>
		/// <param name="obj">比較対象スクリーンオブジェクト</param>
		/// <returns></returns>
		public bool CompareTo(ScreenObject obj)
		{
			// True only when all listed fields are equal and the events match in any order.
			// Strings compare by value, rait as an exact double and nav by reference, so objects
			// read through different navigators never match; contentFinishedBehavior is not
			// compared. obj must not be null.
			if (obj.screenID != this.screenID)
			{
				return false;
			}
			if (obj.screenType != this.screenType)
			{
				return false;
			}
			if (obj.backColor != this.backColor)
			{
				return false;
			}
			if (obj.doDrag != this.doDrag)
			{
				return false;
			}
			if (obj.foreColor != this.foreColor)
			{
				return false;
			}
			if (obj.height != this.height)
			{
				return false;
			}
			if (obj.name != this.name)
			{
				return false;
			}
			if (obj.nav != this.nav)
			{
				return false;
			}
			if (obj.nextFlag != this.nextFlag)
			{
				return false;
			}
			if (obj.rait != this.rait)
			{
				return false;
			}
			if (obj.selected != this.selected)
			{
				return false;
			}
			if (obj.vHeight != this.vHeight)
			{
				return false;
			}
			if (obj.vWidth != this.vWidth)
			{
				return false;
			}
			if (obj.vX != this.vX)
			{
				return false;
			}
			if (obj.vY != this.vY)
			{
				return false;
			}
			if (obj.width != this.width)
			{
				return false;
			}
			if (obj.x != this.x)
			{
				return false;
			}
			if (obj.y != this.y)
			{
				return false;
			}
			if (obj.z != this.z)
			{
				return false;
			}
            if(obj.lockScreen != this.lockScreen)
            {
                return false;
            }
            if (obj.graphicsType != this.graphicsType)
            {
                return false;
            }
            if (obj.screenSubType != this.screenSubType)
            {
                return false;
            }
            if (obj.parameters != this.parameters)
            {
                return false;
            }
            if (obj.moviePlayer != this.moviePlayer)
            {
                return false;
            }
            if (obj.flashPlayer != this.flashPlayer)
            {
                return false;
            }
            if (obj.webBrowser != this.webBrowser)
            {
                return false;
            }
			if (IsMatchScreenEvent(obj) == false)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// 自身が指定スクリーンオブジェクトのイベントと等しいかの比較
		/// </summary>
		/// <param name="obj">比較対象スクリーンオブジェクト</param>
		/// <returns></returns>
		public bool IsMatchScreenEvent(ScreenObject obj)
		{
			// Pairs events one to one regardless of order. For each own event, the first entry in
			// obj not yet claimed that satisfies isMatch is claimed by recording its index; if any
			// own event finds none, the claimed count falls short and the result is false.
			// Example: [A, B] against [B, A] matches, while [A, A] against [A, B] fails because
			// the second A cannot reuse index 0. The local list named raiseEventList shadows the
			// field and is cleared and reused for the wait events.
			if (this.raiseEventList.Count != obj.raiseEventList.Count || this.waitEventList.Count != obj.waitEventList.Count)
			{
				return false;
			}
			List<int> raiseEventList = new List<int>();
			for (int i = 0; i < this.raiseEventList.Count; i++)
			{
				for (int j = 0; j < obj.raiseEventList.Count; j++)
				{
					if (raiseEventList.Contains(j) == false && this.raiseEventList[i].isMatch(obj.raiseEventList[j]) == true)
					{
						raiseEventList.Add(j);
						break;
					}
				}
			}
			if (raiseEventList.Count != this.raiseEventList.Count)
			{
				return false;
			}
			raiseEventList.Clear();
			for (int i = 0; i < this.waitEventList.Count; i++)
			{
				for (int j = 0; j < obj.waitEventList.Count; j++)
				{
					if (raiseEventList.Contains(j) == false && this.waitEventList[i].isMatch(obj.waitEventList[j]) == true)
					{
						raiseEventList.Add(j);
						break;
					}
				}
			}
			if (raiseEventList.Count != this.waitEventList.Count)
			{
				return false;
			}
			return true;
		}
	}
}
