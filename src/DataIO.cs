/*
 * Provides the data folder layout and a base XML reader built on it. DataDirectory names nine
 * subfolders, and CheckDataDir checks dataDir and each subfolder, creating them on request.
 * NsXmlReader loads a whole file into an XmlDocument, walks a slash-separated element path with an
 * XPathNavigator, and leaves the navigator on the matched element. GetFromXml must succeed before
 * MoveToNext does anything. The first call to MoveToNext then descends to that element's first
 * child, which derived readers step through.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Ralvanex.NextScreen.NextScreenAuthor;

namespace Ralvanex.NextScreen {
    /// <summary>
    /// The properties return the constant folder names. CheckDataDir uses matching literals rather
    /// than these constants, so renaming a constant alone does not change which folders are
    /// checked.
    /// </summary>
    public class DataDirectory {
		protected const string movieDir = "movie";
		public string MovieDir { get { return movieDir; } }
		protected const string imageDir = "image";
		public string ImageDir { get { return imageDir; } }
		protected const string flashDir = "flash";
		public string FlashDir { get { return flashDir; } }
		protected const string telopDir = "telop";
		public string TelopDir { get { return telopDir; } }
		protected const string webDir = "web";
		public string WebDir { get { return webDir; } }
		protected const string stageDir = "stage";
		public string StageDir { get { return stageDir; } }
		protected const string channelDir = "channel";
		public string ChannelDir { get { return channelDir; } }
		protected const string emgtelopDir = "emgtelop";
		public string EmgtelopDir { get { return emgtelopDir; } }
		protected const string soundDir = "sound";
		public string SoundDir { get { return soundDir; } }

		protected string dataDir;
		protected string errorMessage;
		
		public DataDirectory() {
		}

		//データディレクトリにある画像ディレクトリや動画ディレクトリにアクセスできるか
        public bool CheckDataDir(bool create) {
			// With create false, any missing folder leaves result false for good. With create
			// true, each missing folder is created and result is set back to true, so the method
			// reports true unless a creation throws. In that case errorMessage receives the
			// exception text, false is returned, and folders created so far stay in place.
			bool result = true;
			try {
				if ( ! Directory.Exists( dataDir ) ) {
					result = false;
					if ( create ) {
						Directory.CreateDirectory( dataDir );
						result = true;
					}
				}
				if ( ! Directory.Exists( dataDir + "\\movie" ) ) {
					result = false;
					if ( create ) {
						Directory.CreateDirectory( dataDir + "\\movie" );
						result = true;
					}
				}
				if ( ! Directory.Exists( dataDir + "\\image" ) ) {
					result = false;
					if ( create ) {
						Directory.CreateDirectory( dataDir + "\\image" );
						result = true;
					}
				}
				if ( ! Directory.Exists( dataDir + "\\flash" ) ) {
					result = false;
					if ( create ) {
						Directory.CreateDirectory( dataDir + "\\flash" );
						result = true;
					}
				}
				if ( ! Directory.Exists( dataDir + "\\telop" ) ) {
					result = false;
					if ( create ) {
						Directory.CreateDirectory( dataDir + "\\telop" );
						result = true;
					}
				}
				if ( ! Directory.Exists( dataDir + "\\web" ) ) {
					result = false;
					if ( create ) {
						Directory.CreateDirectory( dataDir + "\\web" );
						result = true;
					}
				}
				if ( ! Directory.Exists( dataDir + "\\channel" ) ) {
					result = false;
					if ( create ) {
						Directory.CreateDirectory( dataDir + "\\channel" );
						result = true;
					}
				}
				if ( ! Directory.Exists( dataDir + "\\stage" ) ) {
					result = false;
					if ( create ) {
						Directory.CreateDirectory( dataDir + "\\stage" );
						result = true;
					}
				}
				if ( ! Directory.Exists( dataDir + "\\emgtelop" ) ) {
					result = false;
					if ( create ) {
						Directory.CreateDirectory( dataDir + "\\emgtelop" );
						result = true;
					}
				}
				if ( ! Directory.Exists( dataDir + "\\sound" ) ) {
					result = false;
					if ( create ) {
						Directory.CreateDirectory( dataDir + "\\sound" );
						result = true;
					}
				}
			}
			catch ( Exception e ) {
				errorMessage = e.Message;
				return false;
			}
            return result;
        }
    }

    //XMLリーダのベースクラス
    public class NsXmlReader : DataDirectory {
        public string Version {
            get { return this.version; }
            set { this.version = value; }
        }
		protected string version = string.Empty;

        public virtual string NodePath {
            get { return this.nodePath; }
            set { this.nodePath = value; }
        }
		protected string nodePath = @"";

        public string FileName {
            get { return this.fileName; }
        }
		protected string fileName = @"";

		/// <summary>
		/// nextFlag records that GetFromXml found the path, and moveToNextFirstFlag makes the first
		/// MoveToNext descend into children once. GetFromXml resets both at the start of each call.
		/// </summary>
		protected bool   moveToNextFirstFlag = true;
        protected bool   nextFlag;
        protected System.Xml.XPath.XPathNavigator nav;

		public NsXmlReader() {
			// The default file is Application.xml in the application's startup folder.
			this.fileName = Application.StartupPath + "\\Application.xml";
		}

		public NsXmlReader( string fileName ) {
			this.fileName = fileName;
		}

		// nodePathを設定して読み込む
		public virtual bool GetFromXml( string nodePath ) {
            this.nodePath = nodePath;
            return this.GetFromXml();
        }

		// XMLを開き、nodePathが示す要素までナビゲータを移動する
		// nodePathの要素が見つからない場合は false を返す
        public virtual bool GetFromXml() {
            // Resetting both flags first means that after a failed call MoveToNext returns false,
            // even if an earlier call succeeded.
            this.moveToNextFirstFlag = true;
            this.nextFlag = false;

            if ( this.nodePath == "" ) {
                return false;
            }
            if ( !( File.Exists( this.fileName ) ) ) {
                return false;
            }

            //NextScreen/channel/schedule/ → NextScreen channel schedule に分解する
			string[] strPath = this.nodePath.Split( '/' );

			bool found = false;

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
            // Load errors are not caught here, so an unreadable or malformed file throws to the
            // caller instead of returning false.
            doc.Load( fileName );
            nav = doc.CreateNavigator();

			// Each segment goes one level deeper: the navigator moves to the first child, then
			// scans siblings for an equal LocalName and stops at the first match. Empty segments
			// from leading, trailing or doubled slashes are skipped. Example:
			// "NextScreen/channel/schedule/" matches the NextScreen element, then its first
			// channel child, then that channel's first schedule; a schedule that exists only under
			// a later channel is not found.
			foreach( string l_item in strPath ) {
				// 空文字
				if ( l_item == "" ) {
					continue;
				}

				nav.MoveToFirstChild();

				do {
					// version is taken from any NextScreen node met while scanning siblings.
					if ( nav.LocalName == "NextScreen" ) {
						this.version = nav.GetAttribute( "version", "" );
					}

					if ( nav.LocalName == l_item ) {
						// 一致
						found = true;
						break;
					}
				} while( nav.MoveToNext() );

				if ( ! found ) {
					return false;
				}

				// クリア
				found = false;
			}

            // From here MoveToNext is allowed to descend into the matched element's children.
            this.nextFlag = true;
            return true;
        }

		// サブクラスが実装する前提
		public virtual bool GetAttributes() {
			return true;
        }

		// サブクラスが実装する前提
        public virtual bool MoveToNext() {
            // The first call after a successful GetFromXml moves to the first child; later calls
            // return true without moving, so an override must advance the navigator itself. The
            // result of MoveToFirstChild is not checked, so an element without children still gets
            // true.
            if (!this.nextFlag) {
                return false;
            }

            if (this.moveToNextFirstFlag) {
                this.nav.MoveToFirstChild();
                this.moveToNextFirstFlag = false;
            }

            return true;
        }
    }
}
