/*
 * Loads, edits and saves an XML settings file that holds a data folder, channel entries, upload
 * destinations, basic display and timing options, and add-on switches. The constructors pick the
 * file path and seed in-memory defaults, and Create decides whether to write a fresh file, asking
 * the user first when ShowDialog is on. GetConfigAll reads each section by setting nodePath to one
 * of the path constants and calling GetFromXml, then GetAttributes or MoveToNext, which use the
 * navigator nav to fill the matching fields. SaveConfigFile writes the same fields back under
 * matching element names, so reader and writer must stay in step when a setting is added.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
    /// <summary>
    /// ‹Ç«İ‚İİ’èƒZƒbƒVƒ‡ƒ“‚Ìƒf[ƒ^‚ğ ‘€‚·‚é‚½‚ß‚Ìƒ‰ƒbƒpƒNƒ‰ƒX
    /// </summary>
    public class Config : NsXmlReader
    {
        /// <summary>
        /// Fallback used as the dialog caption prefix when Application.ProductName is empty or
        /// null.
        /// </summary>
        private const string productName = "NextScreen Editor";

        #region ÀÚ•W’è”
        /// <summary>
        /// These paths are also the case labels in GetAttributes and MoveToNext, so nodePath must
        /// be set to exactly one of these constants for a section to be read.
        /// </summary>
        private const string ConfigDataPath = "/NextScreen/data";
        private const string ConfigChannelinfoChannelPath = "/NextScreen/channelinfo/channel";
        private const string ConfigUploadPath = "/NextScreen/upload";
        private const string ConfigUploadDestinationPath = "/NextScreen/upload/destination";
        private const string ConfigBasicspecPath = "/NextScreen/basicspec";
        private const string ConfigAddonPath = "/NextScreen/addon";
        #endregion

        /// <summary>
        /// Owner window for the confirmation dialogs in Create; it stays null unless the Control
        /// constructor was used.
        /// </summary>
        private Control controlHandle;
        /// <summary>
        /// Prefix for dialog captions; only the Control constructor sets it, so with the other
        /// constructors the caption is just the message title, because concatenating a null string
        /// adds nothing.
        /// </summary>
        private string appName;
        private bool showDialog = true; // yesEƒmかのメッセージを出す。
        private ArrayList channel;              // チャンネル情報
        private ArrayList upload;               // アップロード先情報
        /// <summary>
        /// Saved as the allinone attribute of the upload element; reading sets it true only when
        /// the attribute is exactly "true".
        /// </summary>
        private bool allInOne = true;
        private BasicSpecInfo basicSpec;        // 基本仕様情報
        private AddOnInfo addOn;                // アドオン情報

        // プロパティ群 //

        #region 公開プロパティ
        /// <summary>
        /// ファイルが存在しない場合に、ユーザに作成するか聞くメッセージを表示するかどうかを示すプロパティ
        /// </summary>
        /// <value>true:表示する false:表示しない</value>
        public bool ShowDialog
        {
            get { return showDialog; }
            set { showDialog = value; }
        }
        /// <summary>
        /// データフォルダへのパス プロパティ
        /// </summary>
        public string DataDir
        {
            // Exposes dataDir, which GetConfigData fills from the dir attribute and
            // SetDefaultValue derives from the startup folder.
            get { return dataDir; }
            set { dataDir = value; }
        }
        /// <summary>
        /// 放送局データ プロパティ
        /// </summary>
        public ArrayList Channel
        {
            get { return channel; }
            set { channel = value; }
        }
        /// <summary>
        /// アップロード先情報 プロパティ
        /// </summary>
        public ArrayList Upload
        {
            get { return upload; }
            set { upload = value; }
        }
        /// <summary>
        /// 番組名フォルダ指定 プロパティ
        /// </summary>
        public bool AllInOne
        {
            get { return allInOne; }
            set { allInOne = value; }
        }
        /// <summary>
        /// 基本仕様情報 プロパティ
        /// </summary>
        public BasicSpecInfo BasicSpec
        {
            get { return basicSpec; }
            set { basicSpec = value; }
        }
        /// <summary>
        /// アドオン情報 プロパティ
        /// </summary>
        public AddOnInfo AddOn
        {
            get { return addOn; }
            set { addOn = value; }
        }
        /// <summary>
        /// 一般プロパティ エラーメッセージ プロパティ
        /// </summary>
        /// <returns>エラーメッセージ文</returns>
        public string ErrorMessage
        {
            // Holds the exception message from the last failed SaveConfigFile; there is no setter,
            // and nothing here clears it after a later success.
            get { return errorMessage; }
        }
        #endregion

        /// <summary>
        /// 放送局データの構造体
        /// </summary>
        public struct ChannelInfo
        {
            /// <summary>
            /// ChannelInfo is a struct, so the copy that foreach gives in SaveConfigFile is
            /// read-only, and changing an entry means replacing it in the list.
            /// </summary>
            public string ChannelId;		// 放送局ID
            public string ChannelName;		// 放送局名
            /// <summary>
            /// Holds destination ID strings that refer to UploadInfo.DestinationId values; each is
            /// written as a destination child element.
            /// </summary>
            public ArrayList DestinationId;	// 出力先ID
        }

        /// <summary>
        /// アップロード先情報のクラス
        /// </summary>
        public class UploadInfo : IComparable
        {
            /// <summary>
            /// Used when a destination has no port element or its text is not an integer, and for
            /// new entries from SetDefaultValue and Empty.
            /// </summary>
            public const int DefaultPort = 11929;

            public string DestinationName;	// 出力先名
            public string DestinationId;	// 出力先ID
            public string Address;			// ホストアドレス
            public string Dir;				// アップロード先フォルダ
            public string User;				// ユーザ名
            public string Password;			// パスワード
            public int Port;				// ポート番号
            /// <summary>
            /// Neither written nor read from the file, so every loaded entry has Selected set to
            /// true by the constructor.
            /// </summary>
            public bool Selected;
            public bool UseOldUpload;       // NextScreen.Load.exeを使用して転送を行うか

            public UploadInfo()
            {
                Selected = true;
            }

            /// <summary>
            /// Builds a new object on every call, so a lookup miss can't be detected by reference
            /// equality; check for an empty DestinationId or use IsMatch against Empty instead.
            /// </summary>
            public static UploadInfo Empty
            {
                get
                {
                    UploadInfo u = new UploadInfo();
                    u.DestinationName = "";
                    u.DestinationId = "";
                    u.Address = "";
                    u.Dir = "";
                    u.User = "";
                    u.Password = "";
                    u.Selected = false;
                    u.Port = DefaultPort;
                    u.UseOldUpload = false;
                    return u;
                }
            }
            /// <summary>
            /// Compares every field, including Password and Selected, so two entries with the same
            /// ID but a different Selected flag do not match.
            /// </summary>
            public static bool IsMatch(UploadInfo A, UploadInfo B)
            {
                if (A.DestinationId == B.DestinationId
                    && A.DestinationName == B.DestinationName
                    && A.Address == B.Address
                    && A.Dir == B.Dir
                    && A.User == B.User
                    && A.Password == B.Password
                    && A.Selected == B.Selected
                    && A.Port == B.Port
                    && A.UseOldUpload == B.UseOldUpload)
                    return true;
                return false;
            }

            #region IComparable メンバ

            /// <summary>
            /// Orders by DestinationId as a string, not a number, so "10" sorts before "2". A null
            /// or non-UploadInfo argument throws ArgumentException.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj is UploadInfo)
                {
                    UploadInfo b = (UploadInfo)obj;
                    return DestinationId.CompareTo(b.DestinationId);
                }
                throw new ArgumentException("object is not a Config.UploadInfo");
            }

            #endregion
        }

        /// <summary>
        /// 基本仕様情報の構造体
        /// </summary>
        public struct BasicSpecInfo
        {
            public bool Calendar;				        // カレンダーを使用したスケジュール表示形式か
            public bool DefaultScheduleUsedFirst;		// デフォルトのスケジュールを使用するのが優先か
            /// <summary>
            /// Count of minutes or units is not stated by the code; the constructor starts it at 7,
            /// and reading clamps it to at least 1.
            /// </summary>
            public int RemovingDuration;        		// 番組終了後の消去までの時間
            public int UploadWait;				        // コピー後のアップロードまで待機する時間
            public bool UseOldDrawOnTelop;		        // テロップの画像合成にデバイスコンテキストを使用するか?
            public bool UseNewMultiScreen;              // 一窓画面を使用するか
            public bool OpenGLEnabledOnMultiScreen;     // 一窓画面でOpenGLを有効にするか
            public bool OpenGLEnabledOnTelopScreen;     // テロップ画面でOpenGLを有効にするか
            public bool NotHideTaskBar;                 // タスクバーを隠さないか
            public bool UseThumbnail;                   // サムネイルを使用するか
            public bool CheckThumbnail;                 // サムネイルを妖しく場合に再作成するか
            public bool UsePlatformPlayer;              // プラットフォーム固有のプレイヤーを使用する
            public bool UsePreviousEditor;              // NextScreen.Editor.Main.exeを使用するかどうか
            /// <summary>
            /// Assigned to UploadWait before each basicspec read, so a missing or non-numeric
            /// uploadwait element falls back to 100.
            /// </summary>
            public const int DefaultUploadWait = 100;	        // 通常のアップロード時の待機時間(ms)
            public const bool DefaultUseOldDrawOnTelop = false;      // デフォルトで旧バージョンのテロップ合成機能を使用するか
        }

        /// <summary>
        /// アドオンの構造体
        /// </summary>
        public struct AddOnInfo
        {
            /// <summary>
            /// All three flags start false and are set on read only when the element text is
            /// exactly "true".
            /// </summary>
            public bool EmgTelop;           // 緊急テロップ (4.0.0 created)
            public bool Zanseki;            // 残席
            public bool StageExtension;     // 舞台機構
        }


        /// <summary>
        /// Joined with Application.StartupPath when no file name was given, so the default file
        /// sits beside the executable.
        /// </summary>
        const string ConfigFileName = "Application.xml";

        #region メソッド
        /// <summary>
        /// コンストラクタ 指定した親コントロールを使用して、Config構造体を初期化する
        /// </summary>
        /// <param name="control">親コントロール</param>
        public Config(Control control)
        {
            // Empty and null are treated alike, so the dialog caption always has a non-empty name
            // in this constructor.
            this.appName = Application.ProductName;
            if (this.appName == "" || this.appName == null)
            {
                this.appName = productName;
            }
            controlHandle = control;
            CommonConstractor();
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Config()
        {
            // Does not set appName or controlHandle, so dialogs shown by Create have no owner
            // window and no name prefix in the caption.
            CommonConstractor();
        }
        /// <summary>
        /// コンストラクタ 指定したファイル名を使用して、Config構造体を初期化する
        /// </summary>
        /// <param name="file">ファイル名</param>
        public Config(string file)
        {
            this.fileName = file;
            CommonConstractor();
        }

        /// <summary>
        /// Constructorの統合
        /// </summary>
        private void CommonConstractor()
        {
            // Only an empty name triggers the default path; a null fileName is not equal to "" and
            // is left as it is.
            if (this.fileName == "")
            {
                GetDefaultConfigFilePath();
            }
            // Seeds values that later reads only override when the matching element is present, so
            // an older file that lacks an element keeps these. For example, with no
            // RemovingDuration element the value stays 7.
            this.basicSpec = new BasicSpecInfo();
            this.basicSpec.UseNewMultiScreen = true;
            this.basicSpec.UsePlatformPlayer = true;
            this.basicSpec.OpenGLEnabledOnMultiScreen = false;
            this.basicSpec.OpenGLEnabledOnTelopScreen = false;
            this.basicSpec.NotHideTaskBar = false;
            this.basicSpec.UseThumbnail = true;
            this.basicSpec.CheckThumbnail = true;
            this.basicSpec.RemovingDuration = 7;
            this.addOn = new AddOnInfo();
        }

        /// <summary>
        /// 変更保存用のデフォルトのファイル名を取得する
        /// </summary>
        private void GetDefaultConfigFilePath()
        {
            // 設定ファイルの格納場所は実行ファイルの場所を基とする
            fileName = Path.Combine(Application.StartupPath, ConfigFileName);
        }

        /// <summary>
        /// 設定ファイルが存在する場合は作成しない、存在しない場合は指定によって作成する
        /// </summary>
        /// <param name="force">強制作成モード</param>
        public bool Create(bool force)
        {
            // Three outcomes: the file exists and force is false, so nothing is written and the
            // result is true; the file exists and force is true, so it is overwritten after an
            // optional Yes; or the file is missing, so it is created after an optional Yes.
            if (IsExist())
            {
                if (force)
                {
                    if (showDialog)
                    {
                        string caption = appName + "設定ファイルの作成";
                        string text = "設定ファイルは存在しています。設定ファイルを上書きしますか？";
                        DialogResult ret = MessageBox.Show(controlHandle, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        // Any answer other than Yes returns false without touching the file, so
                        // the caller can't tell "declined" apart from "write failed".
                        if (ret != DialogResult.Yes)
                        {
                            return false;
                        }
                    }
                    return CreateConfigFile();
                }
                // An existing file counts as success without checking that it can be parsed.
                return true;
            }
            else
            {
                if (showDialog)
                {
                    string caption = appName + "設定ファイルの作成";
                    string text = "設定ファイルが見つかりません。設定ファイルを作成しますか？";
                    DialogResult ret = MessageBox.Show(controlHandle, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (ret != DialogResult.Yes)
                    {
                        return false;
                    }
                }
                return CreateConfigFile();
            }
        }
        private bool CreateConfigFile()
        {
            // SetDefaultValue replaces the channel and upload lists and most basic settings, so
            // any values loaded earlier are lost before writing.
            SetDefaultValue();
            return this.SaveConfigFile();
        }

        /// <summary>
        /// 設定ファイルの存在を確認する
        /// </summary>
        /// <returns>ファイルが存在してるならtrue、そうでないならfalse</returns>
        public bool IsExist()
        {
            if (File.Exists(fileName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 設定ファイルに現在の値を書き込む
        /// </summary>
        /// <returns>成功したならtrue、そうでないならfalse</returns>
        public bool SaveConfigFile()
        {
            // A read-only file would make the writer fail to open. The flag is cleared by XOR,
            // which is safe here because the check just above proves the bit is set.
            if (File.Exists(fileName))
            {
                FileAttributes fa = File.GetAttributes(fileName);
                if ((fa & FileAttributes.ReadOnly) > 0)
                {
                    File.SetAttributes(fileName, fa ^ FileAttributes.ReadOnly);
                }
            }

            XmlTextWriter writer = null;
            try
            {
                // Opening the writer truncates an existing file, so a failure later in this block
                // leaves a partly written file behind.
                writer = new System.Xml.XmlTextWriter(fileName, System.Text.Encoding.UTF8);
                writer.Formatting = Formatting.Indented;

                writer.WriteStartDocument(true);

                writer.WriteStartElement("NextScreen");
                // version is written as-is; SetDefaultValue sets it to "1.0", and nothing in this
                // class reads it back.
                writer.WriteAttributeString("version", version);

                writer.WriteStartElement("data");
                writer.WriteAttributeString("dir", dataDir);
                writer.WriteEndElement();

                writer.WriteStartElement("channelinfo");
                // channel and upload must be non-null here; a null list throws inside the try, so
                // the method records the message and returns false.
                foreach (ChannelInfo c in channel)
                {
                    writer.WriteStartElement("channel");
                    writer.WriteAttributeString("id", c.ChannelId);
                    writer.WriteAttributeString("name", c.ChannelName);
                    foreach (string o in c.DestinationId)
                    {
                        writer.WriteElementString("destination", o);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteStartElement("upload");
                // Booleans are lowercased because bool.ToString gives "True", and several readers
                // compare with the exact string "true". Without ToLower, allinone, calendar and
                // the add-on flags would read back as false.
                writer.WriteAttributeString("allinone", allInOne.ToString().ToLower());
                foreach (UploadInfo u in upload)
                {
                    writer.WriteStartElement("destination");
                    writer.WriteAttributeString("id", u.DestinationId);
                    writer.WriteAttributeString("name", u.DestinationName);
                    writer.WriteElementString("address", u.Address);
                    writer.WriteElementString("dir", u.Dir);
                    writer.WriteElementString("user", u.User);
                    writer.WriteElementString("password", u.Password);
                    writer.WriteElementString("port", u.Port.ToString());
                    writer.WriteElementString("useoldupload", u.UseOldUpload.ToString().ToLower());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteStartElement("basicspec");
                writer.WriteElementString("calendar", basicSpec.Calendar.ToString().ToLower());
                writer.WriteElementString("defaultscheduleusedfirst", basicSpec.DefaultScheduleUsedFirst.ToString().ToLower());
                // Element names mix case on purpose to match the reader: RemovingDuration and the
                // later PascalCase names are compared case-insensitively when read, while
                // calendar, uploadwait and similar names are matched exactly.
                writer.WriteElementString("RemovingDuration", basicSpec.RemovingDuration.ToString());
                writer.WriteElementString("uploadwait", basicSpec.UploadWait.ToString());
                writer.WriteElementString("UseOldDrawOnTelop", basicSpec.UseOldDrawOnTelop.ToString().ToLower());
                writer.WriteElementString("UseNewMultiScreen", basicSpec.UseNewMultiScreen.ToString().ToLower());
                writer.WriteElementString("UsePlatformPlayer", basicSpec.UsePlatformPlayer.ToString().ToLower());
                writer.WriteElementString("OpenGLEnabledOnMultiScreen", basicSpec.OpenGLEnabledOnMultiScreen.ToString().ToLower());
                writer.WriteElementString("OpenGLEnabledOnTelopScreen", basicSpec.OpenGLEnabledOnTelopScreen.ToString().ToLower());
                writer.WriteElementString("NotHideTaskBar", basicSpec.NotHideTaskBar.ToString().ToLower());
                writer.WriteElementString("UseThumbnail", basicSpec.UseThumbnail.ToString().ToLower());
                writer.WriteElementString("CheckThumbnail", basicSpec.CheckThumbnail.ToString().ToLower());
                writer.WriteElementString("UsePreviousEditor", basicSpec.UsePreviousEditor.ToString().ToLower());
                writer.WriteEndElement();

                writer.WriteStartElement("addon");
                writer.WriteElementString("emgtelop", addOn.EmgTelop.ToString().ToLower());
                writer.WriteElementString("zanseki", addOn.Zanseki.ToString().ToLower());
                // Written in lowercase, while the reader compares against "stageExtension"
                // ignoring case, so the two still match.
                writer.WriteElementString("stageextension", addOn.StageExtension.ToString().ToLower());
                writer.WriteEndElement();
                
                writer.WriteEndElement();

                writer.WriteEndDocument();

                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                // Close is attempted in its own try so that a second failure while closing can't
                // replace the first error message.
                this.errorMessage = ex.Message;
                try
                {
                    if (writer != null) writer.Close();
                }
                catch { }
                return false;   // 失敗
            }
            return true;    // 成功
        }
        private void SetConfigToDefaultValue()
        {
        }

        /// <summary>
        /// XML から得られたノードのパスごとに値を取得する（２）
        /// </summary>
        /// <returns>取得したならtrue、違うならfalse</returns>
        protected virtual bool GetAttributes()
        {
            bool ret = false;
            try
            {
                // Only the data and upload paths carry attributes that are read here; any other
                // nodePath returns false.
                switch (nodePath)
                {
                    case ConfigDataPath:
                        try
                        {
                            // GetAttribute returns an empty string when the attribute is absent,
                            // so a missing dir gives an empty data folder while ret is still true.
                            dataDir = nav.GetAttribute("dir", "");
                            ret = true;
                        }
                        catch
                        {
                            ret = false;
                        }
                        break;
                    case ConfigUploadPath:
                        try
                        {
                            string allinone = nav.GetAttribute("allinone", "");
                            allInOne = (allinone == "true");
                            ret = true;
                        }
                        catch
                        {
                            ret = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                return false;
            }
            return ret;
        }

        /// <summary>
        /// XML から得られたノードのパスごとに値を取得する（２）
        /// </summary>
        /// <returns></returns>
        protected virtual bool MoveToNext()
        {
            // nextFlag is checked first; when it is false, no section is parsed and the result is
            // false.
            if (nextFlag == false)
            {
                return false;
            }
            bool ret = false;
            switch (nodePath)
            {
                #region チャネル名
                // Called once per channel element; GetConfigChannel moves nav across sibling
                // channels itself, so this case must leave nav back on the channel element, which
                // the MoveToParent below does.
                case ConfigChannelinfoChannelPath:
                    if (this.channel == null)
                    {
                        this.channel = new ArrayList();
                    }
                    ChannelInfo c = new ChannelInfo();
                    c.ChannelId = nav.GetAttribute("id", "");
                    c.ChannelName = nav.GetAttribute("name", "");
                    c.DestinationId = new ArrayList();
                    if (nav.MoveToFirstChild())
                    {
                        do
                        {
                            if (nav.LocalName == "destination")
                            {
                                // nav.Value of an element is its text content, so each destination
                                // child adds its text, for example "0".
                                c.DestinationId.Add(nav.Value);
                            }
                        } while (nav.MoveToNext());
                        nav.MoveToParent();
                    }
                    // Channels with a missing id or name are dropped; ret then stays false, but
                    // GetConfigChannel ignores the result anyway.
                    if (c.ChannelId != string.Empty && c.ChannelName != string.Empty)
                    {
                        ret = true;
                        this.channel.Add(c);
                    }
                    break;
                #endregion

                #region アップロードデータ
                case ConfigUploadDestinationPath:
                    if (this.upload == null)
                    {
                        this.upload = new ArrayList();
                    }
                    // Unlike channels, this case walks all sibling destination elements itself, so
                    // a single call reads the whole upload list.
                    bool isDestination = false;
                    do
                    {
                        UploadInfo up = new Config.UploadInfo();
                        up.DestinationId = nav.GetAttribute("id", "");
                        up.DestinationName = nav.GetAttribute("name", "");
                        nav.MoveToFirstChild();
                        // The default is set before the child loop so that a missing or unparsable
                        // port, for example "abc", leaves 11929.
                        up.Port = UploadInfo.DefaultPort;
                        do
                        {
                            if (nav.LocalName == "address")
                            {
                                up.Address = nav.Value;
                            }
                            if (nav.LocalName == "dir")
                            {
                                up.Dir = nav.Value;
                            }
                            if (nav.LocalName == "user")
                            {
                                up.User = nav.Value;
                            }
                            if (nav.LocalName == "password")
                            {
                                up.Password = nav.Value;
                            }
                            if (nav.LocalName == "port")
                            {
                                int port;
                                if (int.TryParse(nav.Value, out port))
                                {
                                    up.Port = port;
                                }
                            }
                            if (string.Compare(nav.LocalName, "useoldupload", true) == 0)
                            {
                                if (string.Compare(nav.Value, "true", true) == 0)
                                {
                                    up.UseOldUpload = true;
                                }
                            }
                        } while (nav.MoveToNext());
                        // Returns nav to the destination element so that the sibling test below
                        // can step to the next destination.
                        nav.MoveToParent();
                        if (up.DestinationId != string.Empty && up.DestinationName != string.Empty)
                        {
                            ret = true;
                            this.upload.Add(up);
                        }
                        // The loop continues only while the next sibling is named destination,
                        // ignoring case; any other sibling, or none at all, ends it.
                        if (nav.MoveToNext())
                        {
                            if (string.Compare(nav.LocalName, "destination", true) == 0)
                            {
                                isDestination = true;
                            }
                            else
                            {
                                isDestination = false;
                            }
                        }
                        else
                        {
                            isDestination = false;
                        }
                    }
                    while (isDestination);
                    break;
                #endregion

                #region 基本仕様
                case ConfigBasicspecPath:
                    // Resetting here makes the default apply on every read instead of keeping a
                    // value from an earlier load.
                    basicSpec.UploadWait = BasicSpecInfo.DefaultUploadWait;
                    basicSpec.UseOldDrawOnTelop = false;
                    nav.MoveToFirstChild();
                    do
                    {
                        if (nav.LocalName == "calendar")
                        {
                            // An exact match is required: "True" reads as false. The same holds
                            // for defaultscheduleusedfirst.
                            basicSpec.Calendar = (nav.Value == "true");
                            ret = true;
                        }
                        if (nav.LocalName == "defaultscheduleusedfirst")
                        {
                            basicSpec.DefaultScheduleUsedFirst = (nav.Value == "true");
                            ret = true;
                        }
                        if (nav.LocalName == "uploadwait")
                        {
                            int uploadwait;
                            // A non-numeric value keeps the 100 set above, and this element does
                            // not change ret.
                            if (int.TryParse(nav.Value, out uploadwait))
                            {
                                basicSpec.UploadWait = uploadwait;
                            }
                        }
                        if (string.Compare(nav.LocalName, "UseOldDrawOnTelop", true) == 0)
                        {
                            basicSpec.UseOldDrawOnTelop = (string.Compare(nav.Value, "true", true) == 0) ? true : false;
                            basicSpec.UseOldDrawOnTelop = false;
                            ret = true;
                        }
                        if (string.Compare(nav.LocalName, "UseNewMultiScreen", true) == 0)
                        {
                            basicSpec.UseNewMultiScreen = (string.Compare(nav.Value, "true", true) == 0) ? true : false;
                            ret = true;
                        }
                        if (string.Compare(nav.LocalName, "OpenGLEnabledOnMultiScreen", true) == 0)
                        {
                            basicSpec.OpenGLEnabledOnMultiScreen = (string.Compare(nav.Value, "true", true) == 0) ? true : false;
                            ret = true;
                        }
                        if (string.Compare(nav.LocalName, "OpenGLEnabledOnTelopScreen", true) == 0)
                        {
                            basicSpec.OpenGLEnabledOnTelopScreen = (string.Compare(nav.Value, "true", true) == 0) ? true : false;
                            ret = true;
                        }
                        if (string.Compare(nav.LocalName, "NotHideTaskBar", true) == 0)
                        {
                            basicSpec.NotHideTaskBar = (string.Compare(nav.Value, "true", true) == 0) ? true : false;
                            ret = true;
                        }
                        if (string.Compare(nav.LocalName, "UseThumbnail", true) == 0)
                        {
                            // These three use the opposite test: only "false", ignoring case,
                            // turns them off, so an empty or unexpected value such as "no" leaves
                            // them true.
                            basicSpec.UseThumbnail = (string.Compare(nav.Value, "false", true) == 0) ? false : true;
                            ret = true;
                        }
                        if (string.Compare(nav.LocalName, "CheckThumbnail", true) == 0)
                        {
                            basicSpec.CheckThumbnail = (string.Compare(nav.Value, "false", true) == 0) ? false : true;
                            ret = true;
                        }
                        if (string.Compare(nav.LocalName, "UsePlatformPlayer", true) == 0)
                        {
                            basicSpec.UsePlatformPlayer = (string.Compare(nav.Value, "false", true) == 0) ? false : true;
                            ret = true;
                        }
                        if (string.Compare(nav.LocalName, "RemovingDuration", true) == 0)
                        {
                            int duration;
                            if (int.TryParse(nav.Value, out duration))
                            {
                                // Clamped to at least 1: "0" or "-5" gives 1 and "12" gives 12,
                                // while unparsable text keeps the earlier value.
                                basicSpec.RemovingDuration = (duration >= 1) ? duration : 1;
                                ret = true;
                            }
                        }
                        if (string.Compare(nav.LocalName, "UsePreviousEditor", true) == 0)
                        {
                            basicSpec.UsePreviousEditor = (string.Compare(nav.Value, "true", true) == 0) ? true : false;
                            ret = true;
                        }
                    }
                    while (nav.MoveToNext());
                    break;
                #endregion

                #region addon
                case ConfigAddonPath:
                    // Flags are set only when their element appears, so an absent element keeps
                    // the value already in addOn, which is false from the constructor unless set
                    // earlier.
                    nav.MoveToFirstChild();
                    do
                    {
                        if (nav.LocalName == "emgtelop")
                        {
                            this.addOn.EmgTelop = (nav.Value == "true");
                            ret = true;
                        }
                        if (nav.LocalName == "zanseki")
                        {
                            this.addOn.Zanseki = (nav.Value == "true");
                            ret = true;
                        }
                        if (string.Compare(nav.LocalName, "stageExtension", true) == 0)
                        {
                            this.addOn.StageExtension = (nav.Value == "true");
                            ret = true;
                        }
                    }
                    while (nav.MoveToNext());
                    break;
                #endregion

                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 設定ファイルの値をすべて取得する
        /// </summary>
        /// <returns>成功したならtrue、失敗したならfalseを返す</returns>
        public bool GetConfigAll()
        {
            // &= does not short-circuit, so every section is still read after an earlier one
            // fails, and the result is true only if all five report success.
            bool ret = this.GetConfigData();
            ret &= this.GetConfigUpload();
            ret &= this.GetConfigChannel();
            ret &= this.GetConfigBasicSpec();
            ret &= this.GetConfigAddOn();
            return ret;
        }

        /// <summary>
        /// 指定されたパスの値を取得する（２）
        /// </summary>
        /// <returns>取得したならtrue、違うならfalse</returns>
        public bool GetConfigData()
        {
            nodePath = ConfigDataPath;
            if (GetFromXml() == false)
            {
                return false;
            }
            // The result depends on both steps, so a found node with an unreadable attribute still
            // returns false.
            if (GetAttributes() == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 指定されたパスの値を取得する（２）
        /// </summary>
        /// <returns></returns>
        public bool GetConfigChannel()
        {
            nodePath = ConfigChannelinfoChannelPath;
            if (GetFromXml() == false)
            {
                return false;
            }
            // チャネルはすべて読み込む
            do
            {
                MoveToNext();
            } while (nav.MoveToNext());
            // Returns true once the first channel node is found, even if every channel was dropped
            // for a missing id or name.
            return true;
        }
        /// <summary>
        /// 指定されたパスの値を取得する（２）
        /// </summary>
        /// <returns></returns>
        public bool GetConfigUpload()
        {
            // The upload element is read first for its allinone attribute, and then nodePath is
            // switched to the destination path so that GetFromXml repositions nav.
            nodePath = ConfigUploadPath;
            if (GetFromXml() == false)
            {
                return false;
            }
            if (GetAttributes() == false)
            {
                return false;
            }

            nodePath = ConfigUploadDestinationPath;
            if (GetFromXml() == false)
            {
                return false;
            }
            // The result is ignored, so the method reports success even when no valid destination
            // was read.
            MoveToNext();
            return true;
        }
        public bool GetConfigBasicSpec()
        {
            nodePath = ConfigBasicspecPath;
            if (GetFromXml() == false)
            {
                return false;
            }
            // Reports success as soon as the basicspec node exists, whatever its children
            // contained.
            MoveToNext();
            return true;
        }
        /// <summary>
        /// 指定されたパスの値を取得する（２）
        /// </summary>
        /// <returns></returns>
        public bool GetConfigAddOn()
        {
            nodePath = ConfigAddonPath;
            if (GetFromXml() == false)
            {
                return false;
            }
            MoveToNext();
            return true;
        }

        public void SetDefaultValue()
        {
            // Seeds a single default channel and a single upload destination that refer to each
            // other through ID "0". Fields that are not set here, such as RemovingDuration,
            // NotHideTaskBar, UsePlatformPlayer and UsePreviousEditor, keep their current values.
            this.version = "1.0";

            #region 出力先ディレクトリ
            //出力ディレクトリ決定
            string[] pathes = Application.StartupPath.Split("\\".ToCharArray());
            string reloadDir = "";
            for (int i = 0; i < pathes.Length - 1; i++)
            {
                reloadDir += ("\\" + pathes[i]);
            }
            this.dataDir = reloadDir.TrimStart("\\".ToCharArray()) + "\\InData";
            #endregion

            ChannelInfo c = new ChannelInfo();
            c.ChannelId = "0";
            c.ChannelName = "チャネル0";
            c.DestinationId = new ArrayList();
            c.DestinationId.Add("0");
            this.channel = new ArrayList();
            this.channel.Add(c);

            // The default destination has the same ID, "0", that the default channel lists, so the
            // two are linked right away.
            UploadInfo upload = new UploadInfo();
            upload.DestinationId = "0";
            upload.DestinationName = "アップロード先0";
            upload.Address = "Ralvanex01";
            upload.Dir = "Upload";
            upload.User = "NextScreen";
            upload.Password = "pass";
            upload.Port = UploadInfo.DefaultPort;
            upload.UseOldUpload = false;
            this.upload = new ArrayList();
            this.upload.Add(upload);


            this.basicSpec.Calendar = true;
            this.basicSpec.DefaultScheduleUsedFirst = true;
            this.basicSpec.UploadWait = BasicSpecInfo.DefaultUploadWait;
            this.basicSpec.UseNewMultiScreen = true;
            this.basicSpec.OpenGLEnabledOnMultiScreen = false;
            this.basicSpec.OpenGLEnabledOnTelopScreen = false;
            this.basicSpec.UseThumbnail = true;
            this.basicSpec.CheckThumbnail = true;

            this.addOn.EmgTelop = false;
            this.addOn.Zanseki = false;
            this.addOn.StageExtension = false;
        }

        /// <summary>
        /// 配列中の渡された名前のUploadInfoを返す
        /// </summary>
        /// <param name="name">找したいアップロード先名</param>
        /// <returns>よければそのUploadInfo、でなければUploadInfo.Empty</returns>
        public UploadInfo GetUploadInfoByName(string name)
        {
            // Returns the stored object itself, since UploadInfo is a class, so changes to the
            // result change the list entry. With duplicate names, the first match wins.
            if (this.upload == null)
            {
                return UploadInfo.Empty;
            }
            foreach (UploadInfo u in this.upload)
            {
                if (u.DestinationName == name)
                {
                    return u;
                }
            }
            return UploadInfo.Empty;
        }

        /// <summary>
        /// 配列中の渡されたIdのUploadInfoを返す
        /// </summary>
        /// <param name="id">找したいアップロード先Id</param>
        /// <returns>よければそのUploadInfo、でなければUploadInfo.Empty</returns>
        public UploadInfo GetUploadInfoById(string id)
        {
            // The match is on the exact ID string, so "01" does not find an entry with ID "1".
            if (this.upload == null)
            {
                return UploadInfo.Empty;
            }
            foreach (UploadInfo u in this.upload)
            {
                if (u.DestinationId == id)
                {
                    return u;
                }
            }
            return UploadInfo.Empty;
        }

        /// <summary>
        /// 配列中の渡されたArrayListの位置を返す
        /// </summary>
        /// <param name="name">找したいアップロード先名</param>
        /// <returns>配列の中の見つかった位置 ない場合は-1を返す</returns>
        public int GetIndexOfUploadInfoByName(string name)
        {
            // Index counterpart of GetUploadInfoByName: it gives the first matching position, or
            // -1 when the list is null or has no match.
            if (this.upload == null)
            {
                return -1;
            }
            for (int j = 0; j < this.upload.Count; j++)
            {
                if (((UploadInfo)this.upload[j]).DestinationName == name)
                {
                    return j;
                }
            }
            return -1;
        }

        /// <summary>
        /// 配列中の渡されたArrayListの位置を返す
        /// </summary>
        /// <param name="id">找したいアップロード先ID</param>
        /// <returns>配列の中の見つかった位置 ない場合は-1を返す</returns>
        public int GetIndexOfUploadInfoById(string id)
        {
            // Used by GetNewIdOfUploadInfo to test whether a numeric ID is already taken.
            if (this.upload == null)
            {
                return -1;
            }
            for (int j = 0; j < this.upload.Count; j++)
            {
                if (((UploadInfo)this.upload[j]).DestinationId == id)
                {
                    return j;
                }
            }
            return -1;
        }

        /// <summary>
        /// 新しいアップロード先のIDを返す
        /// </summary>
        /// <returns>新しいアップロード先のID</returns>
        public string GetNewIdOfUploadInfo()
        {
            // Returns an empty string when the list is null, even though "0" would be free.
            if (this.upload == null)
            {
                return string.Empty;
            }
            // Picks the smallest free number from 0 to 999: with IDs "0", "1" and "3" it returns
            // "2". When all 1000 are taken, it returns an empty string.
            for (int j = 0; j < 1000; j++)
            {
                if (GetIndexOfUploadInfoById(j.ToString()) < 0)
                {
                    return j.ToString();
                }
            }
            return string.Empty;
        }

        #endregion
    }
}
