/*
 * Reads the application settings file next to the executable and prepares the data folder tree,
 * and separately walks the upload destinations in the same file. AppConfig starts with seven
 * default subfolder names; GetConfig finds the NextScreen root and its data element, resolves the
 * data folder, then creates any missing subfolder, reporting each failure in a message box and
 * returning false. UploadInfo works in two steps: GetFromXml positions a navigator inside the
 * upload element, then each MoveToNext call reads one destination element into the properties and
 * advances that shared navigator.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
	#region AppConfig
	/// <summary>
	/// アプリ全体に関する設定情報（Application.xml）の情報を取得してメンバ変数に格納する
	/// </summary>
	public class AppConfig
	{
		/// <summary>
		/// データフォルダ
		/// </summary>
		public string dataDir;
		/// <summary>
		/// メディアファイル格納フォルダ（ディフォルト=movie）
		/// </summary>
		public string movieDir;
		/// <summary>
		/// メディアファイル格納フォルダ（ディフォルト=image）
		/// </summary>
		public string imageDir;
		/// <summary>
		/// メディアファイル格納フォルダ（ディフォルト=flash）
		/// </summary>
		public string flashDir;
		/// <summary>
		/// メディアファイル格納フォルダ（ディフォルト=telop）
		/// </summary>
		public string telopDir;
		/// <summary>
		/// メディアファイル格納フォルダ（ディフォルト=web）
		/// </summary>
		public string webDir;
		/// <summary>
		/// メディアファイル格納フォルダ（ディフォルト=channel）
		/// </summary>
		public string channelDir;
		/// <summary>
		/// メディアファイル格納フォルダ（ディフォルト=stage）
		/// </summary>
		public string stageDir;

		/// <summary>
		/// Subfolder names are relative to dataDir and GetConfig joins them with a backslash, so a
		/// caller that changes these public fields must do so before calling it.
		/// </summary>
		public AppConfig()
		{

			movieDir = "movie";
			imageDir = "image";
			flashDir = "flash";
			telopDir = "telop";
			webDir = "web";
			stageDir = "stage";
			channelDir = "channel";

		}

		public bool GetConfig()
		{
			bool locFind = false;

			XmlDocument xDoc = new XmlDocument();
			try
			{
				// XMLファイルをロードする
				xDoc.Load(Application.StartupPath + "\\Application.xml");
			}
			catch
			{
				MessageBox.Show("初期設定ファイルを読めません。", "エラー",
				 MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			XPathNavigator nav = xDoc.CreateNavigator();
			// Moves from the document node to its first top-level child; the loop then scans
			// siblings, so declarations or comments before the root element are passed over.
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "NextScreen")
				{
					locFind = true;
					break;
				}
			} while (nav.MoveToNext());
			if (!locFind)
			{
				MessageBox.Show("初期設定ファイルが不正です。(001)", "エラー",
				 MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			locFind = false;
			// Searches among the children of NextScreen; code 002 in the message tells this
			// failure apart from the missing root (001).
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "data")
				{
					locFind = true;
					break;
				}
			} while (nav.MoveToNext());
			if (!locFind)
			{
				MessageBox.Show("初期設定ファイルが不正です。(002)", "エラー",
				 MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// GetAttribute returns an empty string when dir is absent, and Directory.Exists on an
			// empty string is false, so a missing attribute falls back to the data folder under
			// the startup path just as a nonexistent path does.
			dataDir = nav.GetAttribute("dir", "");
			if (!Directory.Exists(dataDir))
			{
				if (Directory.Exists(Application.StartupPath + @"\data"))
				{
					dataDir = Application.StartupPath + @"\data";
				}
				else
				{
					MessageBox.Show("データフォルダが存在しません。", "エラー",
					 MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			// Each subfolder is created only when absent, so repeated calls leave existing content
			// alone; any exception during creation ends in ShowError and a false result.
			try
			{
				if (!Directory.Exists(dataDir + "\\" + movieDir))
				{
					Directory.CreateDirectory(dataDir + "\\" + movieDir);
				}
				if (!Directory.Exists(dataDir + "\\" + imageDir))
				{
					Directory.CreateDirectory(dataDir + "\\" + imageDir);
				}
				if (!Directory.Exists(dataDir + "\\" + flashDir))
				{
					Directory.CreateDirectory(dataDir + "\\" + flashDir);
				}
				if (!Directory.Exists(dataDir + "\\" + telopDir))
				{
					Directory.CreateDirectory(dataDir + "\\" + telopDir);
				}
				if (!Directory.Exists(dataDir + "\\" + webDir))
				{
					Directory.CreateDirectory(dataDir + "\\" + webDir);
				}
				if (!Directory.Exists(dataDir + "\\" + channelDir))
				{
					Directory.CreateDirectory(dataDir + "\\" + channelDir);
				}
				if (!Directory.Exists(dataDir + "\\" + stageDir))
				{
					Directory.CreateDirectory(dataDir + "\\" + stageDir);
				}
			}
			catch
			{
				ShowError();
				return false;
			}
			return true;
		}
		private bool ShowError()
		{
			MessageBox.Show("データフォルダの構成が間違っています。", "エラー",
			 MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}
	}
	#endregion

	#region UploadInfo
	public class UploadInfo
	{
		private string name;
		private string address;
		private string user;
		private string password;
		private string dir;
		private string port;
		private bool useoldupload;
		private bool nextFlag;
		private XPathNavigator nav;

		/// <summary>
		/// アップロード先の名称。Application.xmlにおいてdestination/@nameの値。
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		/// <summary>
		/// アップロード先のアドレス。
		/// Application.xmlにおいてdestination/addressの値。
		/// </summary>
		public string Address
		{
			get
			{
				return address;
			}
			set
			{
				address = value;
			}
		}
		/// <summary>
		/// ユーザ名。Application.xmlにおいてdestination/userの値。
		/// </summary>
		public string User
		{
			get
			{
				return user;
			}
			set
			{
				user = value;
			}
		}
		/// <summary>
		/// パスワード。Application.xmlにおいてdestination/passwordの値。
		/// </summary>
		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}
		public string Dir
		{
			get
			{
				return dir;
			}
			set
			{
				dir = value;
			}
		}
		public string Port
		{
			get
			{
				return port;
			}
			set
			{
				port = value;
			}
		}
		public bool UseOldUpload
		{
			get
			{
				return useoldupload;
			}
			set
			{
				useoldupload = value;
			}
		}
		public UploadInfo()
		{
			// port starts empty because the port child is optional; the four required children are
			// checked by MoveToNext instead.
			port = "";
			nextFlag = false;
		}
		public bool GetFromXml()
		{
			// A missing file is not an error here: the method returns true with nextFlag still
			// false, so the first MoveToNext returns false at once.
			string fileName = Application.StartupPath + @"\Application.xml";
			// なかったら、何もしない
			if ( !File.Exists(fileName))
				return true;
			// XMLからコンフィグ情報を取得
			bool locFind = false;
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
			} while( nav.MoveToNext()) ;
			// ここまできた時点でカレントノードは/NextScreen

			if (!locFind)
				return false;

			locFind = false;

			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "upload")
				{
					locFind = true;
					break;
				}
			} while( nav.MoveToNext());
			if (!locFind)
				return false;

			// /NextScreen/upload の最初の子要素に移動しておく
			nav.MoveToFirstChild();
			// Reading is enabled only after both NextScreen and upload have been found; either
			// failure returns false with nextFlag unchanged.
			nextFlag = true;
			return true;
		}

		/// <summary>
		/// 次のdestination情報を取得し移動を試みる
		/// </summary>
		/// <returns>true:関係設定情報があった</returns>
		public bool MoveToNext()
		{
			if (!nextFlag)
				return false;

			bool retV = false;

			do {
				// Non-destination siblings are skipped; continue in a do-while jumps to the
				// condition, which advances to the next sibling.
				if (nav.Name != "destination")
					continue;

				name = nav.GetAttribute("name", "");
				nav.MoveToFirstChild();
				// Bit mask of required children seen: address 0x08, dir 0x04, user 0x02, password
				// 0x01. Only all four together give 0x0f and a true result; a destination with
				// address, user and password but no dir gives 0x0b and false.
				int checkIn = 0;

				do {
					if (nav.Name == "address")
					{
						address = nav.Value;
						checkIn |= 0x08;
					}
					else if (nav.Name == "dir")
					{
						dir = nav.Value;
						checkIn |= 0x04;
					}
					else if (nav.Name == "user")
					{
						user = nav.Value;
						checkIn |= 0x02;
					}
					else if (nav.Name == "password")
					{
						password = nav.Value;
						checkIn |= 0x01;
					}
					else if (nav.Name == "port")
					{
						port = nav.Value;
					}
					else if (String.Compare(nav.Name, "useoldupload", true) == 0)
					{
						if (String.Compare(nav.Value, "true", true) == 0)
						{
							useoldupload = true;
						}
						else
						{
							useoldupload = false;
						}
					}
				} while(nav.MoveToNext());

				if (checkIn == 0x0f)
					retV = true;

				// Returns from the children to the destination element so the next call continues
				// with the following destination; nextFlag records whether one exists.
				nav.MoveToParent();
				nextFlag = nav.MoveToNext();

				break;

			} while(nav.MoveToNext());

			// False can mean either that no destination was found or that the one just read lacked
			// a required child; nextFlag, not this result, decides whether later calls can still
			// read.
			return retV;
		}
	}
	#endregion
}
