/*
 * Loads telop text and its styling from a file. GetFromFile either sets a single block of plain
 * text with fixed styling (when the file is missing, ends in .txt or has no extension), or opens
 * XML, finds the NextScreen element, reads wait and step from its telopinfo child, and leaves a
 * navigator on telopinfo's first child. MoveToNext then loads one text element per call into the
 * public fields until none are left. The navigator and nextFlag are the state the two methods
 * share.
 */
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
    public class TelopObject
    {
        public float fontsize;
        public string text;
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
        /// <summary>
		/// 再生方向
		/// </summary>
		public Direction.Directions playingDirections;
		/// <summary>
		/// 表示位置Xオフセット
		/// </summary>
		public int left;
		/// <summary>
		/// 表示位置Yオフセット
		/// </summary>
		public int top;
        /// <summary>
        /// 表示時間
        /// </summary>
        public double playingDuration;
		/// <summary>
		/// ファイルバックアップ
		/// </summary>
		public string fileName;
        /// <summary>
        /// Cursor shared by GetFromFile and MoveToNext; between calls it sits on the next candidate
        /// child of telopinfo.
        /// </summary>
        private XPathNavigator nav;
        /// <summary>
        /// Set to true only when an XML load succeeds. The plain-text path never sets it, so after
        /// that path MoveToNext returns false straight away.
        /// </summary>
        private bool nextFlag;
		/// <summary>
		/// 文字列のみ表現であるかの判定フラグ
		/// </summary>
		public bool textOnlyFlag;
        /// <summary>
        /// ウェイト文字列
        /// </summary>
        public bool waitAuto = true;
        public TelopObject()
        {
            transparent = false;
			textOnlyFlag = false;
            antialias = true;
        }
        /// <summary>
        /// Returns false when NextScreen or telopinfo is missing, or when wait or step cannot be
        /// parsed. Errors from loading malformed XML are not caught and reach the caller.
        /// </summary>
        public bool GetFromFile(string fileName)
        {
            string extName = Path.GetExtension(fileName);
            
			// The existence test comes first, so a missing file with any extension, such as an
			// absent .xml, also lands here and returns true with the placeholder text.
			if(!File.Exists(fileName) || string.Compare(extName, ".txt", true)==0 || extName == string.Empty)
            {
                string text = "文字を入力してください。";
                if (string.Compare(extName, ".txt", true) == 0 || extName == string.Empty)
				{
					// Reading is best effort: any failure keeps the placeholder. If the
					// StreamReader constructor throws, sr is still null, and the exception from
					// Close is absorbed by the inner catch.
					StreamReader sr = null;
					try
					{
						sr = new StreamReader(fileName);
						text = sr.ReadToEnd();
					}
					catch { }
					finally
					{
						try
						{
							sr.Close();
						}
						catch { }
					}
				}
                this.fontsize = 32f;
                this.fontname = "MS UI Gothic";
                this.text = text;
                this.fgcolor = "#FFFFFF";
                this.bgcolor = "#000000";
                this.wait = 20;
                this.step = 3;
                this.waitAuto = false;
                this.bold = false;
                this.italic = false;
                this.antialias = true;
                return true;
            }
            this.fileName = fileName;
            bool existFlag = false;
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.Load(fileName);
            nav = xmldoc.CreateNavigator();
            // Moves to the first top-level node, which may be a declaration or a comment, then
            // checks siblings by name.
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
                return false;
            }
            existFlag = false;
            nav.MoveToFirstChild();
            do
            {
				if (nav.Name == "telopinfo")
				{
					try
					{
						// GetAttribute returns an empty string for a missing attribute, so
						// int.Parse throws and the load fails unless textOnlyFlag is set. If only
						// step fails, wait has already been assigned.
						this.wait = int.Parse(nav.GetAttribute("wait", ""));
						this.step = int.Parse(nav.GetAttribute("step", ""));
					}
					catch
					{
						if (this.textOnlyFlag == false)
						{
							return false;
						}
					}
                    existFlag = true;
                    break;
                }
            }
			while (nav.MoveToNext());
			if (existFlag == false)
            {
                return false;
            }
            nav.MoveToFirstChild();
            this.nextFlag = true;
            return true;
        }
        public bool MoveToNext()
        {
            if (this.nextFlag == false)
            {
                return false;
            }
            bool getFlag = false;
            do
            {
                // Skips siblings that are not text. With children [text, image, text], the first
                // call reads the first text and stops on image. The second call reads the last
                // text and clears nextFlag, and a third call returns false.
                if (nav.Name == "text")
                {
					try
					{
						this.fontname = nav.GetAttribute("fontname", "");
                        this.fontname = string.IsNullOrEmpty(this.fontname) ? "MS UI Gothic" : this.fontname;
						// fontsize, left and top are required, because an empty value throws.
						// Fields assigned before the failing attribute keep their new values.
						this.fontsize = float.Parse(nav.GetAttribute("fontsize", ""));
						this.fgcolor = nav.GetAttribute("fgcolor", "");
						this.bgcolor = nav.GetAttribute("bgcolor", "");
                        // bold, italic and transparent need exactly lowercase true, so True gives
                        // false. Only false in any case, such as FALSE, turns antialias off; an
                        // absent value leaves it on.
                        this.bold = nav.GetAttribute("bold", "") == "true" ? true : false;
                        this.italic = nav.GetAttribute("italic", "") == "true" ? true : false;
                        this.transparent = nav.GetAttribute("transparent", "") == "true" ? true : false;
                        this.image = nav.GetAttribute("image", "");
                        this.antialias = string.Compare(nav.GetAttribute("antialias", ""), "false", true) == 0 ? false : true;
						string playingDirectionStr = nav.GetAttribute("playingDirection", "");
						// If playingDirection is absent, the field keeps the value from the
						// previous text element.
						if (string.IsNullOrEmpty(playingDirectionStr) == false)
						{
							this.playingDirections = Direction.GetDirection(playingDirectionStr);
						}
						this.left = int.Parse(nav.GetAttribute("left", ""));
						this.top = int.Parse(nav.GetAttribute("top", ""));
						string playingDurationStr = nav.GetAttribute("playingDuration", "");
						this.playingDuration = string.IsNullOrEmpty(playingDurationStr) == true ? 0 : double.Parse(playingDurationStr);
					}
					catch
					{
						if (this.textOnlyFlag == false)
						{
							return false;
						}
					}
                    // The Value of an element navigator is all of its descendant text joined
                    // together, so markup nested inside text is flattened.
                    this.text = nav.Value;
                    getFlag = true;
                    this.nextFlag = nav.MoveToNext();
                    break;
                }
            }
            while (nav.MoveToNext());
            return getFlag;
        }
    }
}
