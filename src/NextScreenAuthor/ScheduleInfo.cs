/*
 * Holds one schedule block of a channel: its start and end time, the stage it plays, the rectangle
 * it occupies in the editor and its drag state. Times are kept both as hour and minute and as
 * minutes since midnight, and each property setter recomputes the other form. GetFromXml walks
 * NextScreen, channel and the first schedule element, reading its default stage and leaving the
 * navigator on the schedule's first child; each MoveToNext then reads the next time element, and
 * assigning Nav directly also enables MoveToNext. Geometry helpers test points and rectangles
 * against the block, and ChangeRectangleByTime derives its vertical extent from the times.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using System.IO;


namespace Ralvanex.NextScreen.NextScreenAuthor
{
	/// <summary>
	/// スケジュール情報の保持、チャンネルからコンテンツ群取得を行うクラス
	/// </summary>
	[Serializable]
	public class ScheduleInfo
	{
		/// <summary>
		/// スケジュールの左上
		/// </summary>
		private float x;
		/// <summary>
		/// スケジュールの左上
		/// </summary>
		private float y;
		/// <summary>
		/// スケジュールの横幅
		/// </summary>
		float width;
		/// <summary>
		/// スケジュールの縦幅
		/// </summary>
		float height;
		/// <summary>
		/// 開始時間（時）
		/// </summary>
		int startHour;
		/// <summary>
		/// 開始時間（分）
		/// </summary>
		int startMin;
		/// <summary>
		/// 終了時間（時）
		/// </summary>
		int endHour;
		/// <summary>
		/// 終了時間（分）
		/// </summary>
		int endMin;
		/// <summary>
		/// ステージ名
		/// </summary>
		string stageName;
		/// <summary>
		/// ステージファイル名
		/// </summary>
		string stageFile;
		/// <summary>
		/// 拡張コマンド
		/// </summary>
		string command;
		/// <summary>
		/// 開始時間（分）
		/// </summary>
		int startLongMin;
		/// <summary>
		/// 終了時間（分）
		/// </summary>
		int endLongMin;
		/// <summary>
		/// 移動する領域と選択された領域とのへの隔たりY
		/// </summary>
		float offsetY;
		/// <summary>
		/// マウスカーソルと移動する領域とのへの隔たりpoint
		/// </summary>
		Point cursorOffsetPoint;
		/// <summary>
		/// 隣接したスケジュール用
		/// </summary>
		int prevScheduleOffsetLongMin;
		/// <summary>
		/// 状態
		/// </summary>
		OperateStatus status;
		/// <summary>
		/// Channelのほうで指定しているデフォルトのステージ
		/// </summary>
		string defaultStage;

		/// <summary>
		/// A new block is 200 by 60 at the origin; times stay zero until set.
		/// </summary>
		public ScheduleInfo()
		{
			x = 0;
			y = 0;
			width = 200;
			height = 60;
			offsetY = 0;
		}

		public ScheduleInfo Clone()
		{
			// MemberwiseClone copies fields shallowly, so the clone refers to the same navigator
			// object as the original.
			return (ScheduleInfo)MemberwiseClone();
		}

		/// <summary>
		/// 指定した座標がスケジュールに含まれているか取得する
		/// </summary>
		/// <param name="point">座標</param>
		/// <returns>true：含まれている</returns>
		public bool InRect(Point point)
		{
			// All edges count as inside: for a block at (0,0) sized 200 by 60, the point (200,60)
			// is inside and (201,60) is not.
			if (point.X < x) return false;
			if (point.X > width + x) return false;
			if (point.Y < y) return false;
			if (point.Y > height + y) return false;
			return true;
		}

		/// <summary>
		/// 指定領域とスケジュールの領域が交わっているかを取得する
		/// </summary>
		/// <param name="rect">領域</param>
		/// <returns>true：含まれている</returns>
		public bool OverRect(Rectangle rect)
		{
			// Coordinates are truncated to int, so a position such as y 10.7 is tested as 10.
			Rectangle r = new Rectangle((int)x,(int)y,(int)width, (int)height);
			return rect.IntersectsWith(r);
		}
		/// <summary>
		/// 指定した時間がスケジュールの時間内であるか
		/// </summary>
		/// <param name="longMin">現在時刻</param>
		/// <returns></returns>
		public bool InTime(int longMin)
		{
			// Both ends are inclusive: with start 9:00 (540) and end 10:00 (600), InTime(600) is
			// true and InTime(601) is false.
			if (longMin < startLongMin) return false;
			if (longMin > endLongMin) return false;
			return true;
		}

		public bool OnUpperLine(Point point)
		{
			if (point.X < x) return false;
			if (point.X > x + width) return false;
			// Exact equality between the integer point and the float edge, so only a point exactly
			// on the top edge counts; OnLowerLine does the same for y plus height.
			if (point.Y != y) return false;
			return true;
		}

		public bool OnLowerLine(Point point)
		{
			if (point.X < x) return false;
			if (point.X > x + width) return false;
			if (point.Y != y + height) return false;
			return true;
		}

		public bool ChangeRectangleByTime()
		{
			try
			{
				// One unit per minute: start 9:30 gives startLongMin 570 and end 10:00 gives 600;
				// with offsetY 20, y becomes 590 and height 30, since offsetY cancels out of the
				// height.
				y = startLongMin + offsetY;
				height = endLongMin + offsetY - y;

			}
			catch
			{
				return false;
			}
			return true;
		}
		#region スコープ単位の処理
		/// <summary>
		/// Channel.xml を読み込んでステージ編集者ファイルを取得
		/// XMLの解釈自体は ContentObject.cs : GetFromXml と同じ。
		/// </summary>
		/// <returns>カレント的には使用していないが読み込めた場合はtrue
		/// が返る</returns>
		public bool GetFromXml(string fileName)
		{
			// XMLから情報取得
			//なかったら、エラーとしない。
			if ( !File.Exists( fileName))
				return true;

			// フィールドに代入
			this.fileName = fileName;
			// XMLから情報取得
			bool locFind = false;
			// Reached only when the file exists, as a missing file returns true without enabling
			// MoveToNext; Load is not wrapped, so a malformed file throws to the caller.
			XmlDocument xDoc = new XmlDocument();
			xDoc.Load( fileName);

			nav = xDoc.CreateNavigator();

			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "NextScreen")
				{
					locFind = true;
					break;
				}
			} while( nav.MoveToNext());
			//ここまででカレントノードは/NextScreen

			if (!locFind)
				return false;
			locFind = false;

			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "channel")
				{
					locFind = true;
					break;
				}
			} while (nav.MoveToNext());

			//ここまででカレントノードは/NextScreen/Channel
			if (!locFind)
				return false;
			locFind = false;

			nav.MoveToFirstChild();
			do
			{
				// /NextScreen/Channel/Schedule
				if (nav.Name == "schedule")
				{
					// 余裕を持たせておくためスケジュールでは最初の要素のみを見る
					defaultStage = nav.GetAttribute("defaultstage", "");
					// Only the first schedule element is used; its defaultstage attribute is
					// stored before the time children are read.
					locFind = true;
					break;
				}
			} while(nav.MoveToNext());
			//	/NextScreen/Channel/Schedule

			if (!locFind)
				return false;

			// /NextScreen/Channel/Schedule/time
			// を最初の子要素に移動しておく
			nav.MoveToFirstChild();
			nextFlag = true;
			return true;
		}

		/// <summary>
		/// 現在コンテンツ群Channelから取得したオブジェクトの位置から次のオブジェクトをオブジェクトの位
		/// 置情報として取得する
		/// </summary>
		/// <returns>
		/// <value>true</value>：次のブジェクトが取得できた
		/// <value>false</value>：次のオブジェクトがない</returns>
		public bool MoveToNext()
		{
			if (!nextFlag) return false;

			bool locFind = false;
			char[] timeDelimiters = {':'};
			string[] startSlice;
			string[] endSlice;

			do
			{
				// /NextScreen/Channel/Schedule/time
				if (nav.Name != "time")
					continue;
				// ここでオブジェクトの情報を取得
				stageName = nav.GetAttribute("stage", "");
				// stageFile starts out equal to the stage attribute.
				stageFile = stageName;
				string locStart = nav.GetAttribute("start", "");
				string locEnd = nav.GetAttribute("end", "");
				// Times are hour:minute text. Example: start "09:30" splits into "09" and "30",
				// giving startHour 9 and, through the StartMin setter, startLongMin 570. The hour
				// goes to the field first so the setter uses the new hour; text without a colon
				// throws IndexOutOfRangeException and non-digits throw FormatException.
				startSlice = locStart.Split(timeDelimiters);
				endSlice = locEnd.Split(timeDelimiters);

				startHour = int.Parse(startSlice[0]);
				StartMin = int.Parse(startSlice[1]);
				endHour  = int.Parse(endSlice[0]);
				EndMin   = int.Parse(endSlice[1]);
				locFind = true;
				nextFlag = nav.MoveToNext();
				break;
			} while(nav.MoveToNext());
			return locFind;
		}

		public bool IsMatch(ScheduleInfo target)
		{
			// Compares the time, stage and file fields only; position, size, offsets, command and
			// status are ignored, so blocks drawn in different places can still match.
			if (defaultStage != target.defaultStage) return false;
			if (endHour != target.endHour) return false;
			if (endLongMin != target.endLongMin) return false;
			if (endMin != target.endMin) return false;
			if (fileName != target.fileName) return false;
			if (stageFile != target.stageFile) return false;
			if (stageName != target.stageName) return false;
			if (startHour != target.startHour) return false;
			if (startLongMin != target.startLongMin) return false;
			if (startMin != target.startMin) return false;

			return true;
		}
		#endregion
		#region プロパティ
		public float X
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
		public float Y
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
		public float Width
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
		public float Height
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
		public int StartHour
		{
			get
			{
				return startHour;
			}
			set
			{
				startHour = value;
				// Each setter uses the current value of the other part, so setting hour and minute
				// in either order ends with the same startLongMin.
				startLongMin = startHour * 60 + startMin;
			}
		}
		public int StartMin
		{
			get
			{
				return startMin;
			}
			set
			{
				startMin = value;
				startLongMin = startHour * 60 + startMin;
			}
		}
		public int EndHour
		{
			get
			{
				return endHour;
			}
			set
			{
				endHour = value;
				endLongMin = endHour * 60 + endMin;
			}
		}
		public int EndMin
		{
			get
			{
				return endMin;
			}
			set
			{
				endMin = value;
				endLongMin = endHour * 60 + endMin;
			}
		}
		public int StartLongMin
		{
			get
			{
				return startLongMin;
			}
			set
			{
				startLongMin = value;
				// Splits minutes back into hour and minute, for example 615 gives 10 and 15.
				startHour = startLongMin / 60;
				startMin = startLongMin % 60;
			}
		}
		public int EndLongMin
		{
			get
			{
				return endLongMin;
			}
			set
			{
				endLongMin = value;
				endHour = endLongMin / 60;
				endMin = endLongMin % 60;
			}
		}
		public string StageName
		{
			get { return stageName; }
			set { stageName = value; }
		}
		public string StageFile
		{
			get { return stageFile; }
			set { stageFile = value; }
		}
		public string DefaultStage
		{
			get { return defaultStage; }
			set { defaultStage = value; }
		}
		public string Command
		{
			get { return command; }
			set { command = value; }
		}
		public OperateStatus Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}
		public float OffsetY
		{
			get { return offsetY; }
			set { offsetY = value; }
		}

		public Point CursorOffsetPoint
		{
			get { return cursorOffsetPoint; }
			set { cursorOffsetPoint = value; }
		}
		public int PrevScheduleOffsetLongMin
		{
			get { return prevScheduleOffsetLongMin; }
			set { prevScheduleOffsetLongMin = value; }
		}
		/// <summary>
		/// Excluded from serialization, so a deserialized copy has no navigator.
		/// </summary>
		[NonSerialized]
		private XPathNavigator nav;
		public XPathNavigator Nav
		{
			get { return nav; }
			set {
				nav = value;
				// Assigning a navigator lets MoveToNext read from wherever the caller positioned
				// it, without GetFromXml.
				nextFlag = true;
			}
		}
		private bool nextFlag;
		#region OperateStatus
		/// <summary>
		/// スケジュール単位 状態
		/// </summary>
		public enum OperateStatus:ushort
		{
			/// <summary>
			/// Each status is a separate bit.
			/// </summary>
			None	= 0x000, //なし
			Selected= 0x001, //選択
			SizeU	= 0x002, //上部サイズ変更
			SizeL	= 0x004, //下部サイズ変更
			DoMove	= 0x008, //移動
			DragEnter=0x010, //ドラッグエンター
			DragLeave=0x020,  //ドラッグリーブ
			DragDrop= 0x040
		}
		#endregion

		string fileName;
		#endregion
	}
}
