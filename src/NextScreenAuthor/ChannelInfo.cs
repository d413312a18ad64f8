/*
 * Loads a channel's schedule XML into a tree of ChannelInfo objects and compares such trees.
 * GetFromXml sets the top-level object's id, name and index from the channel element. It then adds
 * one child ChannelInfo per schedule element to the channel list, each with type and default stage
 * in Info and time slots as ScheduleInfo items in its schedule list. CompareTo orders those
 * children by schedule type, and CompareById orders top-level channels by index and id. scdX,
 * scdWidth and scdOffsetY are copied onto every ScheduleInfo built while loading.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Xml.XPath;
using System.Xml;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
    public class ChannelInfo : IComparable
    {
        /// <summary>
        /// Set from the channel element's index attribute; a missing or non-numeric value gives 0.
        /// </summary>
        public int Index = 0;
        public string channelId = "";
        public string channelName = "";
        public string channelFile = "";
        public string channelFilePath = "";

        /// <summary>
        /// Created as an Info in the constructor; CompareTo and IsMatch cast it to Info, so any
        /// other type makes them throw InvalidCastException.
        /// </summary>
        public object info = null;
        public PictureBox pictBox = null;
        public Label label = null;
        public Panel headerPanel = null;

        // mainPanelに描かれる物体
        public Panel mainPanel = null;
        public ArrayList schedule = null;
        public ArrayList channel = null;

        // xmlから取得したinfo(属性情報)をChannelInfoに代入するときに一時的に使用する
        private XPathNavigator nav = null;

        /// <summary>
        /// Age in days beyond which a schedule whose type parses as a date is skipped during
        /// loading. With 7 and now at noon on day 10, the cutoff is noon on day 3, so a schedule
        /// for day 3 (parsed as midnight) is dropped and one for day 4 is kept.
        /// </summary>
        public int removingDuration = 7;        // 何日前のスケジュール情報から削除するか

        public float scdX = 0;
        public float scdWidth = 0;
        public float scdOffsetY = 0;

        /// <summary>
        /// Puts "default" (case-insensitive) before any other type. When a is a weekday, the two
        /// numbers from Weekday.GetDay are compared; when only b is, a sorts after it; when neither
        /// is, plain string comparison decides. A non-ChannelInfo or null argument throws
        /// ArgumentException, since "is" is false for null.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ChannelInfo)
            {
                ChannelInfo target = (ChannelInfo)obj;
                string a = ((Info)info).dateType;
                string b = ((Info)target.info).dateType;
                if (string.Compare(a, "default", true) == 0)
                {
                    if (string.Compare(b, "default", true) == 0)
                    {
                        //a = default, b = default となる
                        return 0;
                    }
                    //a = default, b = not defult となり、b の方が日付型の曜日に近い
                    return -1;
                }

                if (string.Compare(b, "default", true) == 0)
                {
                    //a = not default, b = default となり、a の方が日付型の曜日に近い
                    return 1;
                }

                // wa は a が何曜日なのかを int 型で
                // wb は b が何曜日なのかを int 型で表す
                int wa = (int)Weekday.GetDay(a);
                int wb = (int)Weekday.GetDay(b);

                if (wa >= (int)Weekday.Days.Monday && wa <= (int)Weekday.Days.Sunday)
                {
                    // a が曜日を表す
                    if (wa < wb)
                    {
                        return -1;
                    }
                    else if (wa == wb)
                    {
                        return 0;
                    }
                    return 1;
                }
                else if (wb >= (int)Weekday.Days.Monday && wb <= (int)Weekday.Days.Sunday)
                {
                    // a は曜日を表さないが b は曜日を表す
                    return 1;
                }

                // a, b ともに曜日を表さず、正式な日付形式を表す
                return a.CompareTo(b);
            }
            throw new ArgumentException("object is not a Temperature");
        }

        /// <summary>
        /// Orders by Index, then by channelId length, then by culture-sensitive comparison, so at
        /// equal Index "9" comes before "10" because shorter ids sort first. The signature fits
        /// Comparison&lt;ChannelInfo&gt;; null arguments throw.
        /// </summary>
        public static int CompareById(ChannelInfo a, ChannelInfo b)
        {
            if (a.Index < b.Index)
            {
                return -1;
            }
            else if (a.Index == b.Index)
            {
                if (a.channelId.Length < b.channelId.Length)
                {
                    return -1;
                }
                else if (a.channelId.Length == b.channelId.Length)
                {
                    return string.Compare(a.channelId, b.channelId);
                }
                return 1;
            }
            return 1;
        }

        public ChannelInfo()
        {
            info = new Info();
            schedule = new ArrayList();
            channel = new ArrayList();
            scdX = 0;
            scdWidth = 0;
            scdOffsetY = 0;
        }

        // XMLファイルからinfo(属性情報)、schedule(時刻情報)、channel(子要素情報)を取得する
        public bool GetFromXml(string fileName)
        {
            // ファイル存在確認
            if (File.Exists(fileName) == false)
            {
                return false;
            }

            // About Channel XML をファイルから XmlDocument に読み込む
            channelFilePath = fileName;
            FileInfo fi = new FileInfo(fileName);
            channelFile = fi.Name;
            bool check = false;
            XmlDocument xml = new XmlDocument();
            xml.Load(fileName);
            nav = xml.CreateNavigator();

            // ROOT ノード取得
            nav.MoveToFirstChild();
            // Scans siblings from the document's first child for NextScreen; the two loops after
            // it step down to the channel and then the schedule elements the same way, and a
            // missing level returns false.
            do
            {
                if (nav.Name == "NextScreen")
                {
                    check = true;
                    break;
                }
            } while (nav.MoveToNext() == true);

            if (check == false)
            {
                return false;
            }

            // channel ノード取得
            // スケジュール情報を ChannelInfo に入れていく
            check = false;
            nav.MoveToFirstChild();
            do
            {
                if (nav.Name == "channel")
                {
                    channelId = nav.GetAttribute("id", "");
                    channelName = nav.GetAttribute("name", "");

                    string indexString = nav.GetAttribute("index", "");
                    int indexInt;
                    if (int.TryParse(indexString, out indexInt))
                    {
                        Index = indexInt;
                    }
                    else
                    {
                        Index = 0;
                    }
                    check = true;
                    break;
                }
            } while (nav.MoveToNext() == true);
            if (check == false)
            {
                return false;
            }

            // ***** ここからスケジュール情報を時刻順で Xml から取得する *****
            check = false;
            nav.MoveToFirstChild();
            do
            {
                if (nav.Name == "schedule")
                {
                    string dateTypeString = nav.GetAttribute("type", "");
                    DateTime scheduleDate;
                    DateTime currentDate;
                    TimeSpan subDays;
                    try
                    {
                        // A type that is not a date, such as "default" or a weekday name, makes
                        // Parse throw and the entry is kept.
                        scheduleDate = DateTime.Parse(dateTypeString);
                        currentDate = DateTime.Now;
                        subDays = new TimeSpan(removingDuration, 0, 0, 0, 0);
                        if ((currentDate - subDays) > scheduleDate)
                        {
                            // In a do-while, continue jumps to the condition, so MoveToNext still
                            // advances to the next sibling.
                            continue;
                        }
                    }
                    catch
                    {
                        // 日時の書式ではない場合そのまま保持する
                    }
                    ChannelInfo cnlInfo = new ChannelInfo();
                    ((Info)cnlInfo.info).dateType = nav.GetAttribute("type", "");
                    ((Info)cnlInfo.info).defaultStage = nav.GetAttribute("defaultstage", "");
                    ScheduleInfo scdInfo = new ScheduleInfo();
                    // scdInfo is given the navigator on the schedule's first child, and MoveToNext
                    // is called on it until it returns false. After each call its stage and time
                    // values go into a new ScheduleInfo, so the list holds separate objects.
                    if (nav.MoveToFirstChild() == true)
                    {
                        scdInfo.Nav = nav;
                        while (scdInfo.MoveToNext() == true)
                        {
                            ScheduleInfo si = new ScheduleInfo();
                            si.X = scdX;
                            si.Width = scdWidth;
                            si.OffsetY = scdOffsetY;
                            si.StageName = scdInfo.StageName;
                            si.StageFile = scdInfo.StageFile;
                            si.StartHour = scdInfo.StartHour;
                            si.StartMin = scdInfo.StartMin;
                            si.EndHour = scdInfo.EndHour;
                            si.EndMin = scdInfo.EndMin;
                            si.ChangeRectangleByTime();

                            cnlInfo.schedule.Add(si);
                        }
                        // Taking the navigator back from scdInfo and moving to its parent returns
                        // to the schedule element, where the outer loop's MoveToNext continues.
                        nav = scdInfo.Nav;
                        nav.MoveToParent();
                    }

                    channel.Add(cnlInfo);
                    check = true;
                }
            } while (nav.MoveToNext() == true);

            // No schedule element, or every one dropped as too old, makes the load return false
            // even though id, name and index are already set.
            if (check == false)
            {
                return false;
            }
            //***** ここまでスケジュール情報を時刻順で Xml から取得する *****

            return true;
        }

        // 自身を他と比較し、すべてのデータが同一の場合 true を返す
        public bool IsMatch(ChannelInfo target)
        {
            if (channelFile != target.channelFile)
            {
                return false;
            }

            if (channelFilePath != target.channelFilePath)
            {
                return false;
            }

            if (channelId != target.channelId)
            {
                return false;
            }

            if (channelName != target.channelName)
            {
                return false;
            }

            if (Index != target.Index)
            {
                return false;
            }

            if (info != null && target.info != null)
            {
                if (((Info)info).IsMatch((Info)target.info) == false)
                {
                    return false;
                }
            }
            else if (info == null && target.info != null)
            {
                return false;
            }
            else if (info != null && target.info == null)
            {
                return false;
            }

            if (schedule != null && target.schedule != null)
            {
                if (schedule.Count != target.schedule.Count)
                {
                    return false;
                }

                for (int i = 0; i < schedule.Count; i++)
                {
                    if (((ScheduleInfo)schedule[i]).IsMatch(((ScheduleInfo)target.schedule[i])) == false)
                    {
                        return false;
                    }
                }
            }
            else if (schedule == null && target.schedule != null)
            {
                return false;
            }
            else if (schedule != null && target.schedule == null)
            {
                return false;
            }

            if (channel != null && target.channel != null)
            {
                if (channel.Count != target.channel.Count)
                {
                    return false;
                }

                for (int i = 0; i < channel.Count; i++)
                {
                    if (((ChannelInfo)channel[i]).IsMatch(((ChannelInfo)target.channel[i])) == false)
                    {
                        return false;
                    }
                }
            }
            else if (channel == null && target.channel != null)
            {
                return false;
            }
            else if (channel != null && target.channel == null)
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            return channelName;
        }

        public class Info
        {
            public string dateType;
            public string defaultStage;

            public Info()
            {
            }

            /// <summary>
            /// Shallow copy; both fields are strings, so the copy holds the same values and
            /// reassigning one side leaves the other unchanged.
            /// </summary>
            public Info Clone()
            {
                return (Info)this.MemberwiseClone();
            }

            public bool IsMatch(Info target)
            {
                if (dateType != target.dateType)
                {
                    return false;
                }

                if (defaultStage != target.defaultStage)
                {
                    return false;
                }

                return true;
            }
        }
    }

    /// <summary>
    /// Serializable form of one schedule entry: type, default stage, slots as an array, and
    /// blankSchedule and copyType, which start false and Normal.
    /// </summary>
    [Serializable()]
    public class ChannelInfoSerializable
    {
        public string dateType;
        public string defaultStage;
        public ScheduleInfo[] schedule;
        public bool blankSchedule;

        public CopyType copyType;

        public ChannelInfoSerializable()
        {
            blankSchedule = false;
            copyType = CopyType.Normal;
        }
    }
}
