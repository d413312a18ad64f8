/*
 * Validates license keys for one application against built-in tables of regular and trial keys,
 * keeps the keys it finds in a per-application XML key file, and tracks a 30-day trial through a
 * date stored in the current user's registry. A caller builds an instance for an app, calls
 * GetUserKey to load the stored list, and then calls CheckKey to classify the main key as trial or
 * regular. For trial keys, ReadFromRegistry and IsValidTerm decide whether the key has expired. In
 * the key list, index 0 is the main key and later entries are add-on keys, which a second instance
 * (exKey) built for the add-on's application checks. CreateUserKeyFile writes the list back with
 * the given key first.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml;
using System.Text;
using Microsoft.Win32;

namespace Ralvanex.NextScreen
{
    /// <summary>
    /// ライセンスキーを処理するクラス
    /// </summary>
    public class LicenseKey
    {
        /// <summary>
        /// ライセンスキー文字数
        /// </summary>
        public const int Length = 29;

        /// <summary>
        /// データディレクトリのパスを取得或いは設定する
        /// </summary>
        private string baseDir;

        /// <summary>
        /// ライセンスキーファイルのパスを取得する
        /// </summary>
        private string keyFilePath;

        /// <summary>
        /// 正規キーかどうかを取得する
        /// </summary>
        private bool auth;

        /// <summary>
        /// お試しライセンスキーかどうかを取得する
        /// </summary>
        private bool trial;

        /// <summary>
        /// 有効キーかどうかを取得する
        /// </summary>
        private bool isExpiration;

        /// <summary>
        /// ライセンスキー
        /// </summary>
        private string key;

        /// <summary>
        /// 有効なキーのコレクションを取得する
        /// </summary>
        private Dictionary<string, NextScreenDefine.Grades> validKeys;

        /// <summary>
        /// 試用キーのコレクションを取得する
        /// </summary>
        private Dictionary<string, NextScreenDefine.Grades> trialKeys;

        /// <summary>
        /// アプリケーション名
        /// </summary>
        public enum NextScreenApp { Editor, Viewer, Server, EmgTelop, Express }; //2007/12/25

        /// <summary>
        /// アプリケーション名を取得或いは設定する
        /// </summary>
        private NextScreenApp nsApp;

        /// <summary>
        /// アプリケーションの保存ディレクトリのパスを取得する
        /// </summary>
        private string appDir;

        /// <summary>
        /// エラーメッセージを設定或いは取得する
        /// </summary>
        private string errorMessage;

        /// <summary>
        /// 追加ライセンスを処理するクラスを取得或いは設定する
        /// </summary>
        private LicenseKey exKey;

        /// <summary>
        /// 取得した正規キーの資格
        /// </summary>
        private NextScreenDefine.Grades grade;

        /// <summary>
        /// 正規キーかどうかを取得する
        /// </summary>
        public bool Auth
        {
            get { return auth; }
        }

        /// <summary>
        /// 試用キーかどうかを取得する
        /// </summary>
        public bool Trial
        {
            get { return trial; }
        }

        /// <summary>
        /// 入力された有効なライセンスキーを取得する
        /// </summary>
        public string Key
        {
            get { return key; }
        }

        /// <summary>
        /// キーファイルに記録されていたライセンスキーのリストを取得する
        /// </summary>
        public List<string> Keys
        {
            get { return keys; }
            set { keys = value; }
        }

        /// <summary>
        /// マスク文字に置き換えたライセンスキーを取得する
        /// </summary>
        public string MaskKey
        {
            get { return GetMaskKey(key); }
        }

        /// <summary>
        /// エラーメッセージを設定或いは取得する
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
        }

        /// <summary>
        /// アプリケーション名を取得或いは設定する
        /// </summary>
        public NextScreenApp NsApp
        {
            get { return nsApp; }
        }

        /// <summary>
        /// 追加キーの件数を取得する
        /// </summary>
        public int ExKeyAmount
        {
            get
            {
                if (exKey != null)
                {
                    // This counts exKey's own key list, not the add-on keys held in this
                    // instance's keys; exKey's list fills only if GetUserKey is called on exKey
                    // itself.
                    return exKey.keys.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// 読み込んだキーの件数を取得する
        /// </summary>
        public int KeyAmount
        {
            get
            {
                if (keys != null)
                {
                    return keys.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// 取得した正規キーの資格
        /// </summary>
        public NextScreenDefine.Grades Grade
        {
            get
            {
                return grade;
            }
        }

        /// <summary>
        /// キーファイルに記録されていたライセンスキーを格納するリスト
        /// </summary>
        private List<string> keys = new List<string>();

        /// <summary>
        /// NextSceen.LicenseKey クラス の新しいインスタンスを初期化する
        /// ライセンスキーを管理するクラスを新規に作る
        /// </summary>
        /// <param name="app">アプリケーション名</param>
        public LicenseKey(NextScreenApp app)
        {
            // nsApp fixes the data folder, the registry location and which key tables load, and
            // nothing changes it after construction.
            nsApp = app;
            //2007/12/25
            baseDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // CommonApplicationData is the machine-wide data folder, so the key file is shared by
            // all users of the machine, while the trial date lives under HKEY_CURRENT_USER; each
            // app gets a subfolder named by its enum value.
            appDir = baseDir + @"\Ralvanex\NextScreen\" + nsApp.ToString();
            keyFilePath = appDir + @"\UserKey.x"; //2007/12/25
            if (app == NextScreenApp.Editor)
            {
                // The Viewer instance creates no exKey of its own, so construction nests only one
                // level deep.
                exKey = new LicenseKey(NextScreenApp.Viewer);
            }

            //有効キーの登録
            SetValidateKeys();
        }

        /// <summary>
        /// 取得したユーザーキーを設定する
        /// </summary>
        /// <returns>読み込みに成功した場合true、それ以外false</returns>
        public bool GetUserKey()
        {
            // Returns false when the file is missing or not valid XML, when no top-level element
            // is named NextScreen, or when that element has no key child; each call appends to
            // keys without clearing it.
            bool rv = false;
            XmlDocument doc = new XmlDocument();
            try
            {
                //2007/12/25
                doc.Load(keyFilePath);
            }
            catch
            {
                return false;
            }

            System.Xml.XPath.XPathNavigator nav = doc.CreateNavigator();
            // From the document root, MoveToFirstChild reaches the first top-level node (possibly
            // the XML declaration), and the loop walks its siblings until it finds the NextScreen
            // element.
            nav.MoveToFirstChild();
            do
            {
                if (nav.Name == "NextScreen")
                {
                    rv = true;
                    break;
                }
            } while (nav.MoveToNext());

            if (!rv) return false;
            rv = false;
            // Now inside NextScreen, every key child is collected in file order and any other
            // sibling is skipped.
            nav.MoveToFirstChild();
            do
            {
                if (nav.Name == "key")
                {
                    keys.Add(nav.Value);
                    rv = true;
                }
            } while (nav.MoveToNext());
            if (!rv) return false;
            // The first key in the file becomes the main key; CreateUserKeyFile always writes the
            // main key first, which preserves this order.
            key = keys[0];
            return true;
        }

        /// <summary>
        /// ユーザー入力されたライセンスキーの認証
        /// </summary>
        /// <param name="key">ライセンスキー</param>
        /// <returns>認証に成功した場合true、それ以外false</returns>
        public bool AuthKey(string key)
        {
            return AuthKey(key, true, true);
        }

        /// <summary>
        /// ライセンスキーの認証
        /// ビューアで追加キーを有効キーとして推移する処理追加20100616
        /// </summary>
        /// <param name="key">ライセンスキー</param>
        /// <param name="isStored">判定結果を格納するかどうか</param>
        /// <returns>認証に成功した場合true、それ以外false</returns>
        public bool AuthKey(string key, bool addAuth, bool isStored)
        {
            bool pass = false;
            //正規キー
            if (validKeys.ContainsKey(key))
            {
                pass = true;
                // The lookup is exact and case-sensitive. On a match, grade is overwritten even
                // when isStored is false.
                validKeys.TryGetValue(key, out grade);
            }
            if (nsApp == NextScreenApp.Editor)
            {
                // For the Editor, add-on keys at keys[1] onward are rechecked as Viewer keys and
                // dropped when invalid, whether or not the main key passed.
                if (addAuth) ExceptUnAuthAdditionalKeys(NextScreenApp.Viewer);
            }

            // When isStored is false the call only tests the key and leaves auth and key
            // unchanged; a failed stored check clears auth but keeps the previous key.
            if (isStored)
            {
                auth = pass;
                if (pass)
                {
                    this.key = key;
                }
            }
            return pass;
        }

        /// <summary>
        /// 認証外の連携キーを除外する
        /// </summary>
        private void ExceptUnAuthAdditionalKeys(NextScreenApp app)
        {
            // Index 0 is the main key and is never checked or removed here, so a list with fewer
            // than two entries needs no work.
            if (keys.Count < 2) return;
            if (exKey == null || exKey.nsApp != app) exKey = new LicenseKey(app);
            List<string> remove = new List<string>();
            // The one-argument AuthKey also stores its result into exKey's own auth and key
            // fields.
            for (int i = 1; i < keys.Count; i++)
            {
                if (!exKey.AuthKey(keys[i]))
                {
                    remove.Add(keys[i]);
                }
            }
            // Removal runs after the scan, because removing inside the indexed loop would shift
            // the list and skip the entry that follows.
            foreach (string r in remove)
            {
                keys.Remove(r);
            }
            // 重複は除外する
            {
                // Keeps the first copy of each key, in order, using exact comparison: [A, B, A, C]
                // becomes [A, B, C]. A later copy of the main key is dropped, so index 0 stays the
                // main key.
                List<string> temp = new List<string>();
                foreach (string src in keys)
                {
                    bool dup = false;
                    foreach (string dst in temp)
                    {
                        if (src == dst) { dup = true; break; }
                    }
                    if (!dup) temp.Add(src);
                }
                keys = temp;
            }
        }

        /// <summary>
        /// 認証した連携キーのグループインデックスを計算する
        /// </summary>
        private void SetKeyGroupIndex()
        {

        }

        /// <summary>
        /// ユーザー入力されたライセンスキーの試用キーとして認証
        /// </summary>
        /// <param name="key">ライセンスキー</param>
        /// <returns>認証に成功した場合true、それ以外false</returns>
        public bool AuthTrialKey(string key)
        {
            return AuthTrialKey(key, true);
        }

        /// <summary>
        /// ライセンスキーの試用キーとして認証
        /// </summary>
        /// <param name="key">ライセンスキー</param>
        /// <param name="isStored">判定結果を格納するかどうか</param>
        /// <returns>認証に成功した場合true、それ以外false</returns>
        public bool AuthTrialKey(string key, bool isStored)
        {
            // Same lookup as AuthKey but against trialKeys and with no add-on pass. A stored
            // success sets trial and replaces key, while auth keeps its previous value.
            bool pass = false;
            //試用キー
            if (trialKeys.ContainsKey(key))
            {
                pass = true;
                trialKeys.TryGetValue(key, out grade);
            }
            if (isStored)
            {
                trial = pass;
                if (pass)
                {
                    this.key = key;
                }
            }
            return pass;
        }

        /// <summary>
        /// ライセンスキーファイルを作成する
        /// </summary>
        /// <param name="key">ライセンスキー</param>
        /// <returns>成功した場合true、それ以外false</returns>
        public bool CreateUserKeyFile(string key)
        {
            // Any I/O or XML error is caught, its message is kept in errorMessage, and the method
            // returns false.
            try
            {
                //2007/12/25
                if (!Directory.Exists(appDir)) Directory.CreateDirectory(appDir);

                //保存ファイルが読み込み専用になっていたらそれを解除する
                if (File.Exists(keyFilePath))
                {
                    FileAttributes att = File.GetAttributes(keyFilePath);
                    // XOR clears only the ReadOnly bit and keeps the other attributes; the test
                    // before it stops XOR from setting the bit on a file that lacked it.
                    if ((att & FileAttributes.ReadOnly) > 0)
                    {
                        //読み取り専用属性を削除。
                        File.SetAttributes(keyFilePath, att ^ FileAttributes.ReadOnly);
                    }
                }
                using (XmlTextWriter textWriter = new XmlTextWriter(keyFilePath, System.Text.Encoding.UTF8))
                {
                    textWriter.Formatting = Formatting.Indented;
                    textWriter.WriteStartDocument(true);
                    textWriter.WriteStartElement("NextScreen");

                    //今認証したキーを書き出す
                    textWriter.WriteElementString("key", key);

                    //取得したキーを書き出す
                    foreach (string item in keys)
                    {
                        // A case-insensitive match skips entries equal to the given key, so that
                        // key is written once at the top. For example, keys [a, B] with key A
                        // write A then B.
                        if (string.Compare(item, key, true) != 0)
                        {
                            textWriter.WriteElementString("key", item);
                        }
                    }

                    textWriter.WriteEndElement();
                    textWriter.WriteEndDocument();
                    textWriter.Flush();
                    textWriter.Close();
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// レジストリに現在日付を書き込む
        /// </summary>
        /// <returns>成功した場合true、それ以外false</returns>
        public bool WriteToRegistry()
        {
            // Only Editor and Viewer have a trial-date location; other apps return false without
            // writing anything.
            string regPath = string.Empty;
            switch (nsApp)
            {
                case NextScreenApp.Editor:
                    regPath = @"SOFTWARE\Ralvanex\NextScreen\Editor\Init";
                    break;
                case NextScreenApp.Viewer:
                    regPath = @"SOFTWARE\Ralvanex\NextScreen\Viewer\Init";
                    break;
                default:
                    return false;
            }

            try
            {
                //現在日付を取得する
                DateTime dt = DateTime.Now;

                //レジストリに現在日付を書き込む
                string dtString = dt.ToString("yyyy-MM-dd");
                // Each character of yyyy-MM-dd becomes one byte through Convert.ToByte(char),
                // which is exact for digits and hyphens. The ten bytes then Base64-encode to a
                // 16-character string.
                char[] chars = dtString.ToCharArray();
                byte[] bytes = new byte[chars.Length];
                for (int i = 0; i < chars.Length; i++)
                {
                    bytes[i] = Convert.ToByte(chars[i]);
                }
                string intString = Convert.ToBase64String(bytes);

                // CreateSubKey opens the key if it already exists, so every call replaces the
                // stored date with today.
                RegistryKey rkParent = Registry.CurrentUser.CreateSubKey(regPath);
                rkParent.SetValue("iKey", intString);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// レジストリから日付を読み込む
        /// </summary>
        /// <returns>成功した場合読み込んだ日付を、それ以外string.Emptyを</returns>
        public string ReadFromRegistry()
        {
            string regPath = string.Empty;
            switch (nsApp)
            {
                case NextScreenApp.Editor:
                    regPath = @"SOFTWARE\Ralvanex\NextScreen\Editor\Init";
                    break;
                case NextScreenApp.Viewer:
                    regPath = @"SOFTWARE\Ralvanex\NextScreen\Viewer\Init";
                    break;
                default:
                    return string.Empty;
            }

            string ret = string.Empty;
            try
            {
                // Reverses WriteToRegistry by Base64-decoding iKey and mapping each byte back to
                // one character. A missing key or value ends in the catch, which returns
                // string.Empty with errorMessage set; CheckKey treats that empty result as a trial
                // not yet started.
                RegistryKey rkParent = Registry.CurrentUser.OpenSubKey(regPath);
                object iKey = rkParent.GetValue("iKey");

                byte[] buffer = Convert.FromBase64String(iKey.ToString());
                ret = string.Empty;
                for (int i = 0; i < buffer.Length; i++)
                {
                    ret += Convert.ToChar(buffer[i]).ToString();
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return string.Empty;

            }
            return ret;
        }

        /// <summary>
        /// 日付文字列の30日後が今日より未来ならtrueを返す
        /// </summary>
        /// <returns>日付文字列の30日後が今日より未来ならtrue</returns>
        public bool IsValidTerm(string dateStr)
        {
            // Expects yyyy-MM-dd as WriteToRegistry writes it. A non-numeric part returns false,
            // and an impossible date such as month 13 makes the DateTime constructor throw, which
            // also returns false.
            string[] tokens = dateStr.Split('-');
            int year, month, day;

            if (!int.TryParse(tokens[0], out year)) return false;
            if (!int.TryParse(tokens[1], out month)) return false;
            if (!int.TryParse(tokens[2], out day)) return false;

            DateTime dt;
            DateTime cdt;
            try
            {
                dt = new DateTime(year, month, day);
                cdt = dt.AddDays(30);
            }
            catch
            {
                return false;
            }
            // The limit is midnight of the stored day plus 30 days, compared with the current
            // time. A trial starting on day 1 is valid until just before midnight that begins day
            // 31.
            return cdt.CompareTo(DateTime.Now) > 0;
        }

        /// <summary>
        /// 残り日数返す
        /// </summary>
        /// <returns>残り日数</returns>
        public int GetRemnantsOfDays(string dateStr)
        {
            string[] tokens = dateStr.Split('-');
            int year, month, day;

            if (!int.TryParse(tokens[0], out year)) return -1;
            if (!int.TryParse(tokens[1], out month)) return -1;
            if (!int.TryParse(tokens[2], out day)) return -1;

            DateTime dt;
            DateTime cdt;
            try
            {
                dt = new DateTime(year, month, day);
                cdt = dt.AddDays(30);
            }
            catch
            {
                return -1;
            }
            // TimeSpan.Days truncates toward zero, so 29.5 days left gives 29, and half a day past
            // the limit gives 0, not -1.
            TimeSpan ts = cdt - DateTime.Now;
            return ts.Days;
        }

        /// <summary>
        /// 正規ライセンスキーを有効キーのコレクションに取り込む
        /// </summary>
        protected virtual void SetValidateKeys()
        {
            //添付の上級ライセンスキーの取り込み
            switch (nsApp)
            {
                // Only Editor and Viewer load key tables; for Server, EmgTelop and Express,
                // trialKeys and validKeys are not filled.
                case NextScreenApp.Editor:
                    SetAuthorKeys();
                    break;
                case NextScreenApp.Viewer:
                    SetViewerKeys();
                    break;
            }

        }

        //もとから入っているのは試用キーのみ 20100610
        private void SetAuthorKeys()
        {
            // The trial keys and their grades are set inline here, and whatever AuthorKeys.GetKeys
            // returns through its out parameter becomes validKeys.
            trialKeys = new Dictionary<string, NextScreenDefine.Grades>();
            trialKeys["NSETR-37U7F-37U7F-37U7F-37U7F"] = NextScreenDefine.Grades.Standard; //オーサー Oct.2010
            trialKeys["NSETR-47U7F-47U7F-47U7F-47U7F"] = NextScreenDefine.Grades.MultiChannel; //オーサー・連携 Oct.2010
            AuthorKeys.GetKeys(out validKeys);
        }

        private void SetViewerKeys() //2007/12/25
        {
            trialKeys = new Dictionary<string, NextScreenDefine.Grades>();
            trialKeys["NSVTR-39U40-39U40-39U40-39U40"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U41-39U41-39U41-39U41"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U42-39U42-39U42-39U42"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U43-39U43-39U43-39U43"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U44-39U44-39U44-39U44"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U45-39U45-39U45-39U45"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U46-39U46-39U46-39U46"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U47-39U47-39U47-39U47"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U48-39U48-39U48-39U48"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U49-39U49-39U49-39U49"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U4A-39U4A-39U4A-39U4A"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U4B-39U4B-39U4B-39U4B"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U4C-39U4C-39U4C-39U4C"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U4D-39U4D-39U4D-39U4D"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U4E-39U4E-39U4E-39U4E"] = NextScreenDefine.Grades.Standard;
            trialKeys["NSVTR-39U4F-39U4F-39U4F-39U4F"] = NextScreenDefine.Grades.Standard;
            ViewerKeys.GetKeys(out validKeys);
        }

        /// <summary>
        /// マスク文字に置き換えたライセンスキーを取得する
        /// </summary>
        public static string GetMaskKey(string keyString)
        {
            string ret = string.Empty;

            // A null or empty string, or one with fewer than five hyphen-separated groups, gives
            // an empty string.
            if (string.IsNullOrEmpty(keyString)) return ret;
            string[] tokens = keyString.Split(new char[] { '-' });
            if (tokens.Length < 5) return ret;

            // Only the first and fifth groups are kept: AAAAA-BBBBB-CCCCC-DDDDD-EEEEE becomes
            // AAAAA-*****-*****-*****-EEEEE, and any groups after the fifth are dropped.
            ret = string.Format("{0}-*****-*****-*****-{1}", tokens[0], tokens[4]);

            return ret;
        }

        /// <summary>
        /// Trial keys are tried first and regular keys second. isUpdate is passed as isStored, so
        /// false only tests the key. errorMessage is cleared on entry and holds a user-facing
        /// message on failure.
        /// </summary>
        public bool CheckKey(string keyString, bool isUpdate)
        {
            errorMessage = string.Empty;
            bool ret = false;
            if (AuthTrialKey(keyString, isUpdate))
            {
                string tempDate = ReadFromRegistry();
                // No stored date means the trial has not started, so the key is accepted;
                // otherwise the key is accepted only within 30 days of the stored date. This
                // method never writes the date.
                if (string.IsNullOrEmpty(tempDate))
                {
                    //トライアル期間開始
                    ret = true;
                }
                else
                {
                    ret = IsValidTerm(tempDate);
                }
                //期限切れ判定
                if (!ret) errorMessage = "このライセンスキーは有効期限切れです。";
            }
            else
            {
                // addAuth is false, so add-on keys are not pruned during this check.
                ret = AuthKey(keyString, false, isUpdate);
                if (!ret) errorMessage = "このライセンスキーは正しくありません。";
            }
            return ret;
        }

        /// <summary>
        /// 追加キーを確認する
        /// </summary>
        /// <param name="keyString">キー文字列</param>
        /// <param name="app">アプリケーション名</param>
        /// <param name="isAdd">リストに追加するかどうか</param>
        /// <returns>キーが有効かどうか</returns>
        public bool CheckAddKey(string keyString, NextScreenApp app, bool isAdd)
        {
            errorMessage = string.Empty;

            // exKey is rebuilt when the requested app differs, so the key is checked against that
            // app's tables.
            if (exKey == null || exKey.nsApp != app) exKey = new LicenseKey(app);

            bool ret = false;
            // A trial add-on key counts only when this instance's main key was stored as a trial
            // key, and the one-argument call stores its result into exKey.
            if (Trial)
            {
                ret = exKey.AuthTrialKey(keyString);
            }
            ret = ret || exKey.AuthKey(keyString, false, false);


            if (!ret)
            {
                errorMessage = "このライセンスキーは正しくありません。";
                return false;
            }

            // The duplicate check is exact and case-sensitive and includes the main key at index
            // 0.
            foreach (string key in keys)
            {
                if (key == keyString)
                {
                    errorMessage = "このライセンスキーは登録済です。";
                    return false;
                }
            }
            // When isAdd is false, a valid key is reported as valid but not added.
            if (isAdd)
            {
                keys.Add(keyString);
            }
            SetKeyGroupIndex();

            return true;
        }

        /// <summary>
        /// 追加キーを削除する
        /// </summary>
        public bool RemoveAddedKey(int index)
        {
            // index counts add-on keys only, so 0 removes keys[1]. With three keys, the valid
            // indexes are 0 and 1, and the main key at keys[0] cannot be removed this way.
            if (index < 0) return false;
            if (keys.Count < 2) return false;
            if (index > keys.Count - 2) return false;

            int removeIndex = index + 1;
            try
            {
                keys.RemoveAt(removeIndex);
            }
            catch
            {
                return false;
            }
            SetKeyGroupIndex();
            return true;
        }

        /// <summary>
        /// 先頭キーが入っていたら取り除く
        /// </summary>
        public void RemoveMainKey()
        {
            // Removes entries equal to any known trial or regular key, wherever they sit, not only
            // at index 0. List.Remove drops only the first match, so a key stored twice keeps one
            // copy.
            foreach (string key in trialKeys.Keys)
            {
                keys.Remove(key);
            }
            foreach (string key in validKeys.Keys)
            {
                keys.Remove(key);
            }
        }
    }
}
