/*
 * Holds the settings that the signage viewer reads from its XML files: screen and content layout,
 * telop (scrolling caption) text, the stage, the licence key, the time schedule, application
 * folders and add-on switches. Each loader in this file finds the root element named NextScreen by
 * walking sibling nodes from the first child. It then descends one level to a named section and
 * reads attributes or text from there. TelopInfo and ScheduleInfo keep their XPathNavigator
 * between calls, so GetFromFile or GetFromXml must succeed before MoveToNext yields entries.
 * StageInfo.BgImage builds a fresh AppConfig and calls GetConfig, so setting it depends on
 * Application.xml and the data folder.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

namespace Ralvanex.NextScreen.NextScreenViewer
{
	/// <summary>
	/// 画面表示単位毎のコンテンツ情報保存用クラス
	/// </summary>
	public class Screen
	{
		/// <summary>
		/// Plain public fields with no locking; only the five properties below are guarded.
		/// </summary>
		public string id;
		public string type;
		public int x;
		public int y;
		public int z;
		public int width;
		public int height;
		public Contents[] contents = null;
        /// <summary>
        /// Each guarded property has its own lock object. A single get or set is therefore
        /// serialised against other access to that same property, but no lock spans two properties,
        /// so reading Hwnd and then NvHandle together is not one atomic step.
        /// </summary>
        object _lockUse = new Object();
        private bool _use = false;
        object _lockIsFdseScreen = new Object();
        private bool _isFdseScreen = false;
        object _lockHwnd = new Object();
        private IntPtr _hwnd = IntPtr.Zero;
        object _lockNvHandle = new Object();
        private FnSys.NsScreen _nvHandle = null;
        object _lockFdseStarted = new Object();
        private bool _fdseStarted = false;
        /// <summary>
        /// Each of these properties copies the field inside the lock and returns the copy after
        /// releasing it, so the lock is held only for the read itself.
        /// </summary>
        public bool Use
        {
            get
            {
                bool retValue;
                lock (_lockUse)
                {
                    retValue = _use;
                }
                return retValue;
            }
            set
            {
                lock (_lockUse)
                {
                    _use = value;
                }
            }
        }
        public bool IsFdseScreen
        {
            get
            {
                bool retValue;
                lock (_lockIsFdseScreen)
                {
                    retValue = _isFdseScreen;
                }
                return retValue;
            }
            set
            {
                lock (_lockIsFdseScreen)
                {
                    _isFdseScreen = value;
                }
            }
        }
        public IntPtr Hwnd
        {
            get
            {
                IntPtr retValue;
                lock (_lockHwnd)
                {
                    retValue = _hwnd;
                }
                return retValue;
            }
            set
            {
                lock (_lockHwnd)
                {
                    _hwnd = value;
                }
            }
        }
        public FnSys.NsScreen NvHandle
        {
            get
            {
                FnSys.NsScreen retValue;
                lock (_lockNvHandle)
                {
                    retValue = _nvHandle;
                }
                return retValue;
            }
            set
            {
                lock (_lockNvHandle)
                {
                    _nvHandle = value;
                }
            }
        }
        public bool FdseStarted
        {
            get
            {
                bool retValue;
                lock (_lockFdseStarted)
                {
                    retValue = _fdseStarted;
                }
                return retValue;
            }
            set
            {
                lock (_lockFdseStarted)
                {
                    _fdseStarted = value;
                }
            }
        }
	}
	/// <summary>
	/// コンテンツ情報保存用クラス
	/// </summary>
	public class Contents
	{
		public string id;
		public string uri;
		public string type;
		public bool sync;
		public string transInType;
		public string transOutType;
		public double transInTime;
		public double transOutTime;
		public double showTime;
		public bool detectPlaying;
		public int offsetX;
		public int offsetY;
		public float fontsize;
		public string bgcolor;
		public string fgcolor;
		public bool transparent;
		public int wait;
		public int step;
		public string image;
		public string fontname;
		public bool bold;
		public bool italic;
		public bool antialias;

		/// <summary>
		/// Gives a new entry no transitions, a show time of 10, zero offsets and antialiasing on.
		/// Every other field keeps its type default (null, false or 0) until the loader fills it.
		/// </summary>
		public Contents()
		{
			transInType = "";
			transOutType = "";
			transInTime = 0;
			transOutTime = 0;
			showTime = 10;
			offsetX=0;
			offsetY=0;
			antialias = true;
		}
	}
	/// <summary>
	/// テロップ表示情報保存用クラス
	/// </summary>
	public class TelopInfo
	{
		/// <summary>
		/// Current telop settings; each successful MoveToNext overwrites them with the next text
		/// element's attributes.
		/// </summary>
		public float fontsize;
		public string text;
		public string fgcolor;
		public string bgcolor;
		public bool transparent = false;
		public int wait;
		public int step;
		public string image;
		public string fontname;
		public bool bold;
		public bool italic;
		public string fileName;
		/// <summary>
		/// When true, a parse failure in wait/step or in a text element's attributes is ignored
		/// instead of failing the load, and the text is still taken.
		/// </summary>
		public bool textOnlyFlag = false;
		public bool antialias = true;
		public string uri;
		/// <summary>
		/// Navigator left positioned by GetFromFile and advanced by MoveToNext, so the two calls
		/// share state and must run in that order.
		/// </summary>
		XPathNavigator nav;
		/// <summary>
		/// True while another sibling may hold a text element. It is set by GetFromFile and cleared
		/// when MoveToNext runs past the last sibling.
		/// </summary>
		bool nextFlag;
		/// <summary>
		/// ファイルから読込
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <returns>読込種類（false：失敗／true：成功）</returns>
		public bool GetFromFile(string fileName)
		{
			// A missing file is not an error: default caption settings are filled in and true is
			// returned. nav and nextFlag stay untouched, so on a fresh instance MoveToNext then
			// returns false.
			if (!File.Exists(fileName))
			{
				fontsize = 32;
				fontname = "MS UI Gothic";
				text = "文字を入力してください。";
				fgcolor = "#FFFFFF";
				bgcolor = "#000000";
				wait = 60;
				step = 10;
				bold = false;
				italic = false;
				return true;
			}
			this.fileName = fileName;
			//XML読込
			bool flag = false;
			XmlDocument doc = new XmlDocument();
			// Load is not wrapped in a try, so malformed XML throws to the caller instead of
			// returning false.
			doc.Load(fileName);
			nav = doc.CreateNavigator();
			//ルート
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "NextScreen")
				{
					flag = true;
					break;
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				return false;
			}
			flag = false;
			//telop情報
			nav.MoveToFirstChild();
			// Scans children of the root for telopinfo; the first match wins and later duplicates
			// are never read.
			do
			{
				if (nav.Name == "telopinfo")
				{	//属性取得
					try
					{
						// int.Parse throws on a missing attribute (empty string) or on non-numeric
						// text; wait may already be updated when step fails.
						wait = int.Parse(nav.GetAttribute("wait", ""));
						step = int.Parse(nav.GetAttribute("step", ""));
					}
					catch
					{
						if(textOnlyFlag == false)
						{
							return false;
						}
					}
					flag = true;
					break;
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				return false;
			}
			// Leaves the navigator on the first child of telopinfo, which is where MoveToNext
			// begins scanning.
			nav.MoveToFirstChild();
			nextFlag = true;
			return true;
		}
		/// <summary>
		/// 次のコンテンツを取得
		/// </summary>
		/// <returns>コンテンツ情報（false：取得失敗／true：取得成功）</returns>
		public bool MoveToNext()
		{
			// Once the previous call consumed the last sibling, further calls return false without
			// touching the fields.
			if (!nextFlag)
			{
				return false;
			}
			bool flag = false;
			// Skips sibling nodes that are not text elements. If none remain, the loop ends with
			// flag false and nextFlag still true, and the navigator stays on the last sibling.
			do
			{
				//ノード判定
				if (nav.Name == "text")
				{	//属性取得
					try
					{
						fontname = nav.GetAttribute("fontname", "");
						// An absent or empty fontname falls back to the same default font used
						// when the file is missing.
						fontname = string.IsNullOrEmpty(fontname) ? "MS UI Gothic" : fontname;
						// fontsize is required: an empty attribute makes float.Parse throw, which
						// lands in the catch below.
						fontsize = float.Parse(nav.GetAttribute("fontsize", ""));
						fgcolor = nav.GetAttribute("fgcolor", "");
						bgcolor = nav.GetAttribute("bgcolor", "");
						// bold, italic and transparent are on only for the exact lowercase string
						// true; True or 1 reads as false.
						bold = nav.GetAttribute("bold", "") == "true" ? true : false;
						italic = nav.GetAttribute("italic", "") == "true" ? true : false;
						transparent = nav.GetAttribute("transparent", "") == "true" ? true : false;
						image = nav.GetAttribute("image", "");
						// antialias works the other way: it is off only for a case-insensitive
						// false, so a missing attribute leaves it on.
						antialias = string.Compare(nav.GetAttribute("antialias", ""), "false", true) == 0 ? false : true;
					}
					catch
					{
						// On failure without textOnlyFlag, false is returned with some fields
						// already overwritten by this element and the navigator not advanced.
						if(textOnlyFlag == false)
						{
							return false;
						}
					}
					// Value of an element is the concatenated text of all its descendants.
					text = nav.Value;
					flag = true;
					// Moves past this element now, so the next call starts on the following
					// sibling. If there is none, nextFlag becomes false and the following call
					// returns false.
					nextFlag = nav.MoveToNext();
					break;
				}
			}
			while (nav.MoveToNext());
			return flag;
		}
	}
	/// <summary>
	/// ステージ情報保存用クラス
	/// </summary>
	public class StageInfo
	{
		/// <summary>
		/// Values read from the stage element; x and y stay 0 unless the file supplies parseable
		/// positions.
		/// </summary>
		private string bgColor;
		private string bgImage;
		private Image image;
		private int width;
		private int height;
		private int x;
		private int y;
		private bool zoomToDesktop;

		public StageInfo()
		{
		}
		/// <summary>
		/// ファイルから読込
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		public void GetFromXml(string fileName)
		{
			// Failures here are reported through message boxes and a plain return, so callers
			// cannot tell a failed load from a good one except by the values left unset.
			bool flag = false;
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(fileName);
			}
			catch
			{
				MessageBox.Show("ステージファイルを読めません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			XPathNavigator nav = doc.CreateNavigator();
			//ルートディレクトリ
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "NextScreen")
				{
					flag = true;
					break;
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				MessageBox.Show("ステージファイルが不正です。(001)", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			//Stage情報取得
			flag = false;
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "stage")
				{
					flag = true;
					break;
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				MessageBox.Show("ステージファイルが不正です。(001)", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// BgColor is assigned before BgImage, whose setter does file I/O and may clear the
			// name.
			BgColor = nav.GetAttribute("bgcolor", "");
			BgImage = nav.GetAttribute("bgimage", "");
			// width and height use int.Parse outside any try, so a missing or non-numeric value
			// throws out of this method; x and y below use TryParse and keep their previous value
			// instead.
			Width = int.Parse(nav.GetAttribute("width", ""));
			Height = int.Parse(nav.GetAttribute("height", ""));
			{
				int wkInt;
				if(int.TryParse(nav.GetAttribute("x-position", ""), out wkInt))
				{
					X = wkInt;
				}
			}
			{
				int wkInt;
				if(int.TryParse(nav.GetAttribute("y-position", ""), out wkInt))
				{
					Y = wkInt;
				}
			}
			// Only the exact lowercase true turns zoom on.
			ZoomToDesktop = nav.GetAttribute("zoom-to-desktop", "") == "true" ? true : false;
		}
		/// <summary>
		/// 背景色
		/// </summary>
		public string BgColor
		{
			get
			{
				return bgColor;
			}
			set
			{
				bgColor = value;
			}
		}
		/// <summary>
		/// 背景画像
		/// </summary>
		public string BgImage
		{
			get
			{
				return bgImage;
			}
			set
			{
				bgImage = value;
				// An empty name loads nothing and leaves any earlier image in place.
				if (bgImage != "")
				{
					// A new AppConfig is read on every non-empty assignment to find the data
					// folder; GetConfig may show its own error dialogs. Its return value is not
					// checked.
					AppConfig config = new AppConfig();
					config.GetConfig();
					// The name is treated as relative to the data folder, for example data folder
					// plus \ plus bg.jpg.
					string fileName = config.dataDir + "\\" + bgImage;
					if (File.Exists(fileName))
					{
						// The image is copied, so it no longer needs the stream once that is closed.
						using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
						using (Image loaded = Image.FromStream(fs))
						{
							image = new Bitmap(loaded);
							fs.Close();
						}
					}
					else
					{
						// If the file does not exist the stored name is cleared, so BgImage reads
						// back as empty; the image field is not reset.
						bgImage = "";
					}
				}
			}
		}
		public Image Image
		{
			get
			{
				return image;
			}
		}
		/// <summary>
		/// 幅
		/// </summary>
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}
		/// <summary>
		/// 高さ
		/// </summary>
		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}
		/// <summary>
		/// デスクトップで
		/// </summary>
		public bool ZoomToDesktop
		{
			get
			{
				return zoomToDesktop;
			}
			set
			{
				zoomToDesktop = value;
			}
		}
		/// <summary>
		/// x-position
		/// </summary>
		public int X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}
		/// <summary>
		/// y-position
		/// </summary>
		public int Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}
	}
	/// <summary>
	/// 認証キー保存用クラス
	/// </summary>
	public class KeyInfo
	{
		/// <summary>
		/// The Windows directory, taken from the windir environment variable, where the key file is
		/// looked for.
		/// </summary>
		string windir;
		bool auth;
		string key;
		/// <summary>
		/// Accepted key strings; the read key must equal one entry exactly, with case and
		/// whitespace counted.
		/// </summary>
		string[] validKeys = new string[] {"YOUR_LICENSE_KEY"};

		public KeyInfo()
		{
			windir = System.Environment.GetEnvironmentVariable("windir");
			auth = false;
		}
		/// <summary>
		/// キー読込
		/// </summary>
		/// <returns>（false：失敗／true：成功）</returns>
		public bool GetKey()
		{
			//XML読込
			bool flag = false;
			XmlDocument doc = new XmlDocument();
			try
			{
				// The key file lives directly in the Windows directory rather than under the
				// application folder.
				doc.Load(windir + "\\NextScreen.x");
			}
			catch
			{
				MessageBox.Show("必要なファイルを読めません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			XPathNavigator nav = doc.CreateNavigator();
			//ルート
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "NextScreen")
				{
					flag = true;
					break;
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				MessageBox.Show("必要なファイルが不正です。(001)", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			//key
			flag = false;
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "key")
				{
					flag = true;
					break;
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				MessageBox.Show("必要なファイルが不正です。(001)", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			// Value includes all descendant text, so whitespace around the key inside the element
			// would make the comparison fail.
			key = nav.Value;
			// auth is only ever set to true here, so once one call succeeds Auth stays true even
			// if a later call fails.
			for (int i=0; i<validKeys.Length; i++)
			{
				if (key == validKeys[i])
				{
					auth = true;
					break;
				}
			}
			return auth;
		}
		/// <summary>
		/// 認証
		/// </summary>
		public bool Auth
		{
			get
			{
				return auth;
			}
		}
	}
	/// <summary>
	/// スケジュール情報保存用クラス
	/// </summary>
	public class ScheduleInfo
	{
		/// <summary>
		/// Each time is kept both as hour/minute and as minutes since midnight. The hour/minute
		/// setters recompute the long form and the long-form setters split it back, so either side
		/// stays in step whichever is written.
		/// </summary>
		private int startHour;
		private int startMin;
		private int endHour;
		private int endMin;
		private string stageName;
		private string command;
		private int startLongMin;
		private int endLongMin;
		string fileName;
		string scheduleType;
		string defaultStage = "";
		XPathNavigator nav;
		bool nextFlag;

		public ScheduleInfo()
		{
		}
		/// <summary>
		/// The range is half-open, start included and end excluded. For 09:30–10:00 (570 to 600),
		/// InTime(570) is true, InTime(599) is true and InTime(600) is false; an entry crossing
		/// midnight, with end below start, never matches.
		/// </summary>
		public bool InTime(int longMin)
		{
			if (longMin < startLongMin)
			{
				return false;
			}
			if (longMin >= endLongMin)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// XMLファイル読込
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <returns>（false：失敗／true：成功）</returns>
		public bool GetFromXml(string fileName, string scheduleType)
		{
			// An empty type selects the schedule element whose type attribute is default.
			if (scheduleType == "")
			{
				this.scheduleType = "default";
			}
			else
			{
				this.scheduleType = scheduleType;
			}
			// If the given file is missing, the file name kept from an earlier successful call is
			// reused. On a first call it is null, File.Exists reports false, and false is
			// returned.
			if (!File.Exists(fileName))
			{
				if (!File.Exists(this.fileName))
				{
					return false;
				}
			}
			else
			{
				this.fileName = fileName;
			}
			//処理
			bool flag = false;
			//XML読込
			XmlDocument doc = new XmlDocument();
			// Load is outside any try, so a malformed file throws to the caller.
			doc.Load(this.fileName);
			nav = doc.CreateNavigator();
			//ルート
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "NextScreen")
				{
					flag = true;
					break;
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				return false;
			}
			//チャンネル
			flag = false;
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "channel")
				{
					flag = true;
					break;
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				return false;
			}
			//スケジュール
			flag = false;
			nav.MoveToFirstChild();
			do
			{
				// Picks the first schedule under channel whose type attribute matches. Its
				// defaultstage is stored, or empty if the attribute is absent.
				if (nav.Name == "schedule" && nav.GetAttribute("type", "") == this.scheduleType)
				{
					defaultStage = nav.GetAttribute("defaultstage", "");
					flag = true;
					break;
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				return false;
			}
			// Positions the shared navigator on the first child of the chosen schedule for
			// MoveToNext.
			nav.MoveToFirstChild();
			nextFlag = true;
			return true;
		}
		/// <summary>
		/// 次のスケジュールを取得
		/// </summary>
		/// <returns>スケジュール情報（false：取得失敗／true：取得成功）</returns>
		public bool MoveToNext()
		{
			if (!nextFlag)
			{
				return false;
			}
			bool flag = false;
			// Times are expected as H:MM or HH:MM.
			char[] delimiter = { ':' };
			do
			{
				//ノード判定
				if (nav.Name == "time")
				{
					stageName = nav.GetAttribute("stage", "");
					string startStr = nav.GetAttribute("start", "");
					string endStr = nav.GetAttribute("end", "");
					// A value without a colon gives a one-element array, so reading index 1 throws
					// IndexOutOfRangeException. A non-number makes int.Parse throw. Neither is
					// caught here.
					string[] sList = startStr.Split(delimiter);
					string[] eList = endStr.Split(delimiter);
					// The hour is written to the field first, then the minute through the
					// property, so the minute setter computes the long form with the new hour. For
					// 09:30, startHour is 9, then StartMin(30) gives 9*60+30 = 570.
					startHour = int.Parse(sList[0]);
					this.StartMin = int.Parse(sList[1]);
					endHour = int.Parse(eList[0]);
					this.EndMin = int.Parse(eList[1]);
					flag = true;
					// Advances past the consumed time element. nextFlag turns false after the last
					// sibling, so the following call returns false at once.
					nextFlag = nav.MoveToNext();
					break;
				}
			}
			while (nav.MoveToNext());
			return flag;
		}
		/// <summary>
		/// 開始時
		/// </summary>
		public int StartHour
		{
			get
			{
				return startHour;
			}
			set
			{
				startHour = value;
				// The stored minute may still belong to the previous entry when only the hour is
				// set, so set minutes after hours if both change.
				startLongMin = startHour*60 + startMin;
			}
		}
		/// <summary>
		/// 開始分
		/// </summary>
		public int StartMin
		{
			get
			{
				return startMin;
			}
			set
			{
				startMin = value;
				startLongMin = startHour*60 + startMin;
			}
		}
		/// <summary>
		/// 終了時
		/// </summary>
		public int EndHour
		{
			get
			{
				return endHour;
			}
			set
			{
				endHour = value;
				endLongMin = endHour*60 + endMin;
			}
		}
		/// <summary>
		/// 終了分
		/// </summary>
		public int EndMin
		{
			get
			{
				return endMin;
			}
			set
			{
				endMin = value;
				endLongMin = endHour*60 + endMin;
			}
		}
		/// <summary>
		/// 開始分(経過分数)
		/// </summary>
		public int StartLongMin
		{
			get
			{
				return startLongMin;
			}
			set
			{
				startLongMin = value;
				// Splits back into parts, for example 615 gives hour 10 and minute 15. Negative
				// values give negative parts.
				startHour = startLongMin/60;
				startMin = startLongMin%60;
			}
		}
		/// <summary>
		/// 終了分(経過分数)
		/// </summary>
		public int EndLongMin
		{
			get
			{
				return endLongMin;
			}
			set
			{
				endLongMin = value;
				endHour = endLongMin/60;
				endMin = endLongMin%60;
			}
		}
		public string StageName
		{
			get
			{
				return stageName;
			}
			set
			{
				stageName = value;
			}
		}
		public string Command
		{
			get
			{
				return command;
			}
			set
			{
				command = value;
			}
		}
		public string ScheduleType
		{
			get
			{
				return scheduleType;
			}
			set
			{
				scheduleType = value;
			}
		}
		public string DefaultStage
		{
			get
			{
				return defaultStage;
			}
			set
			{
				defaultStage = value;
			}
		}
	}
	/// <summary>
	/// アプリケーション初期設定取得用クラス
	/// </summary>
	public class AppConfig
	{
		/// <summary>
		/// Read from the data element's dir attribute; left null if that attribute is absent, which
		/// Directory.Exists treats as not existing.
		/// </summary>
		public string dataDir;
		public string movieDir;
		public string imageDir;
		public string flashDir;
		public string soundDir;
		public string telopDir;
		public string webDir;
		public string channelDir;
		public string stageDir;
		public string uploadDir;
		public bool debug = false;
		public int port;
        public bool useOldDrawOnTelop = false;
        /// <summary>
        /// Defaults to true from its initializer; the constructor does not reset it, and only a
        /// UseNewMultiScreen element in the file changes it.
        /// </summary>
        public bool useNewMultiScreen = true;

		public AppConfig()
		{
			movieDir = "movie";
			imageDir = "image";
			flashDir = "flash";
			soundDir = "sound";
			telopDir = "telop";
			webDir = "web";
			channelDir = "channel";
			stageDir = "stage";
			uploadDir = "";
			debug = false;
            useOldDrawOnTelop = false;
		}
		/// <summary>
		/// 読込
		/// </summary>
		/// <returns>（false：失敗／true：成功）</returns>
		public bool GetConfig()
		{
			//処理
			bool flag = false;
			// Application.xml is read from the folder of the running executable.
			string startUpPath = Application.StartupPath;
			//XML読込
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(startUpPath + @"\Application.xml");
			}
			catch
			{
				MessageBox.Show("初期設定ファイルを読めません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			XPathNavigator nav = doc.CreateNavigator();
			//ルート
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "NextScreen")
				{
					flag = true;
					break;
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				MessageBox.Show("初期設定ファイルが不正です。(001)", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			flag = false;
			//コンテンツ
			nav.MoveToFirstChild();
			// Every child of the root is visited and matched by name, so order does not matter and
			// a later duplicate overrides an earlier one. Only data is required.
			do
			{
				//data
				if (nav.Name == "data")
				{
					flag = true;
					// Marks the data element as present, even if its dir attribute is empty.
					dataDir = nav.GetAttribute("dir", "");
				}
				//debug
				if (nav.Name == "debug")
				{
					debug = nav.Value == "true" ? true : false;
				}
                //UseOldDrawOnTelop
                if (string.Compare(nav.Name, "UseOldDrawOnTelop", true) == 0)
                {
                    // These two element names and values are compared case-insensitively, unlike
                    // debug, which needs exactly true.
                    this.useOldDrawOnTelop = string.Compare(nav.Value, "true", true) == 0 ? true : false;
                }
                //UseNewMultiScreen
                if (string.Compare(nav.Name, "UseNewMultiScreen", true) == 0)
                {
                    this.useNewMultiScreen = string.Compare(nav.Value, "true", true) == 0 ? true : false;
                }
				//port
				if (nav.Name == "port")
				{
					try
					{
						// A port that is not an integer, or is empty, becomes 0 without an error
						// dialog.
						port = int.Parse(nav.Value);
					}
					catch
					{
						port = 0;
					}
				}
				//upload
				if (nav.Name == "upload")
				{
					uploadDir = nav.GetAttribute("dir", "");
				}
			}
			while (nav.MoveToNext());
			if (!flag)
			{
				MessageBox.Show("初期設定ファイルが不正です。(002)", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			//data フォルダ確認
			if (!Directory.Exists(dataDir))
			{
				// A data folder that does not exist falls back to the data folder next to the
				// executable; if that is also absent the load fails.
				if (Directory.Exists(Application.StartupPath + @"\data"))
				{
					dataDir = Application.StartupPath + @"\data";
				}
				else
				{
					MessageBox.Show("データフォルダが存在しません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
			}
			//data フォルダ整備
			try
			{
				// Creates any missing subfolder named in the constructor under the data folder.
				// The first failure stops the rest, shows the data error and returns false.
				if (!Directory.Exists(dataDir + @"\" + movieDir))
				{
					Directory.CreateDirectory(dataDir + @"\" + movieDir);
				}
				if (!Directory.Exists(dataDir + @"\" + imageDir))
				{
					Directory.CreateDirectory(dataDir + @"\" + imageDir);
				}
				if (!Directory.Exists(dataDir + @"\" + flashDir))
				{
					Directory.CreateDirectory(dataDir + @"\" + flashDir);
				}
				if (!Directory.Exists(dataDir + @"\" + telopDir))
				{
					Directory.CreateDirectory(dataDir + @"\" + telopDir);
				}
				if (!Directory.Exists(dataDir + @"\" + webDir))
				{
					Directory.CreateDirectory(dataDir + @"\" + webDir);
				}
				if (!Directory.Exists(dataDir + @"\" + channelDir))
				{
					Directory.CreateDirectory(dataDir + @"\" + channelDir);
				}
				if (!Directory.Exists(dataDir + @"\" + stageDir))
				{
					Directory.CreateDirectory(dataDir + @"\" + stageDir);
				}
			}
			catch
			{
				this.ShowError("data");
				return false;
			}
			//upload フォルダ確認
			uploadDir = uploadDir == "" ? dataDir + "upload" : uploadDir;
			// The result of GetConfig is the result of this check, so a bad upload folder fails
			// the whole load after the data folder was already set up.
			return this.CheckUploadDir();
		}
		/// <summary>
		/// アプロードフォルダ確認
		/// </summary>
		private bool CheckUploadDir()
		{
			//フォルダが作れるか？
			if (!Directory.Exists(uploadDir))
			{
				// Any configured upload folder that does not exist is replaced by the upload
				// folder inside the data folder, which is created if needed.
				uploadDir = dataDir + "\\upload";
				if (!Directory.Exists(uploadDir))
				{
					try
					{
						Directory.CreateDirectory(uploadDir);
					}
					catch
					{
						MessageBox.Show("アップロードフォルダを作成できません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return false;
					}
				}
			}
			//フォルダ整備
			try
			{
				// Mirrors the data-folder subfolders under the upload folder; a failure anywhere
				// returns false after one error dialog.
				if (!Directory.Exists(uploadDir + @"\" + movieDir))
				{
					Directory.CreateDirectory(uploadDir + @"\" + movieDir);
				}
				if (!Directory.Exists(uploadDir + @"\" + imageDir))
				{
					Directory.CreateDirectory(uploadDir + @"\" + imageDir);
				}
				if (!Directory.Exists(uploadDir + @"\" + flashDir))
				{
					Directory.CreateDirectory(uploadDir + @"\" + flashDir);
				}
				if (!Directory.Exists(uploadDir + @"\" + telopDir))
				{
					Directory.CreateDirectory(uploadDir + @"\" + telopDir);
				}
				if (!Directory.Exists(uploadDir + @"\" + channelDir))
				{
					Directory.CreateDirectory(uploadDir + @"\" + channelDir);
				}
				if (!Directory.Exists(uploadDir + @"\" + stageDir))
				{
					Directory.CreateDirectory(uploadDir + @"\" + stageDir);
				}
			}
			catch
			{
				this.ShowError("upload");
				return false;
			}
			return true;
		}
		/// <summary>
		/// フォルダ構成エラー
		/// </summary>
		private bool ShowError(string kind)
		{
			// Only data and upload have messages; any other kind shows nothing. The result is
			// always false.
			switch (kind)
			{
				case "data":
					MessageBox.Show("データフォルダの構成が間違っています。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					break;
				case "upload":
					MessageBox.Show("アップロードフォルダの構成が間違っています。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					break;
			}
			return false;
		}
	}

	/// <summary>
	/// Add-On情報保存用クラス
	/// </summary>
	public class AddOnInfo
	{
		/// <summary>
		/// Both switches are read once, when the object is constructed, and have no setters; only
		/// the process handle can be changed afterwards.
		/// </summary>
		bool emgTelop;
		Process emgTelopProc;
		bool zanseki;

		public AddOnInfo()
		{
			this.Constractor("");
		}
		public AddOnInfo(string configFile)
		{
			this.Constractor(configFile);
		}
		private void Constractor(string configFile)
		{
			// A missing or empty path falls back to Application.xml next to the executable.
			if (!File.Exists(configFile))
			{
				configFile = Application.StartupPath + "\\Application.xml";
			}
			// If loading fails, the document stays empty, so both lookups below find no node and
			// end up false.
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(configFile);
			}
			catch
			{
				emgTelop = false;
				zanseki = false;
			}
			//emgtelop 取得
			try
			{
				// SelectSingleNode returns null when the element is absent, so CreateNavigator
				// throws and the catch sets the switch to false. Only the exact lowercase true
				// enables it.
				XmlNode sNode = doc.SelectSingleNode("/NextScreen/emgtelop");
				XPathNavigator nav = sNode.CreateNavigator();
				emgTelop = nav.Value == "true" ? true : false;
			}
			catch
			{
				emgTelop = false;
			}
			//zanseki 取得
			try
			{
				XmlNode sNode = doc.SelectSingleNode("/NextScreen/zanseki");
				XPathNavigator nav = sNode.CreateNavigator();
				zanseki = nav.Value == "true" ? true : false;
			}
			catch
			{
				zanseki = false;
			}
		}
		/// <summary>
		/// emgTelop
		/// </summary>
		public bool EmgTelop
		{
			get
			{
				return emgTelop;
			}
		}
		/// <summary>
		/// emgTelopProc
		/// </summary>
		public Process EmgTelopProc
		{
			get
			{
				return emgTelopProc;
			}
			set
			{
				emgTelopProc = value;
			}
		}
		/// <summary>
		/// zanseki
		/// </summary>
		public bool Zanseki
		{
			get
			{
				return zanseki;
			}
		}
	}
}
