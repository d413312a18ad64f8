/*
 * Checks a product key stored in an XML file in the Windows folder against a fixed list of
 * accepted keys. GetKey loads the file, finds the key element under NextScreen, compares its text
 * with every entry of validKeys and records the outcome in auth, which the Auth property reports;
 * before GetKey runs, or after any failure, Auth is false.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
	/// <summary>
	/// 製品キーの管理用。
	/// C:\\Windows\\NextScreen.xの格納を確認する。
	/// </summary>
	public class KeyInfo
	{
		private string windir;
		private bool auth;
		private string key;
		private string[] validKeys;

		#region 構築・破棄
		public KeyInfo()
		{
			// The windir environment variable gives the Windows folder from which GetKey loads the
			// key file.
			windir = Environment.GetEnvironmentVariable("windir");
			auth = false;
			validKeys = new string[] {"YOUR_PRODUCT_KEY"};
		}
		#endregion

		#region 公開メソッド
		/// <summary>
		/// NextScreen.x を読み込んで製品キーを確認する。
		/// </summary>
		/// <returns>キーが認可された場合はtrue
		/// が返る</returns>
		public bool GetKey()
		{
			// XMLから情報取得
			bool locFind = false;
			XmlDocument xDoc = new XmlDocument();

			try
			{
				xDoc.Load(windir + @"\NextScreen.x");
			}
			catch
			{
				MessageBox.Show("必要なファイルを読めません。",
				 "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			XPathNavigator nav = xDoc.CreateNavigator();
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "NextScreen")
				{
					locFind = true;
					break;
				}
			} while (nav.MoveToNext());

			// ここまででカレントノードは/NextScreen
			if (!locFind)
			{
				MessageBox.Show("必要なファイルが不正です。(001)", "エラー",
				 MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			locFind = false;

			nav.MoveToFirstChild();
			do
			{
				// /NextScreen/key
				if (nav.Name == "key")
				{
					locFind = true;
					break;
				}
			} while (nav.MoveToNext());

			// ここまででカレントノードは/NextScreen/key
			if (!locFind)
			{
				MessageBox.Show("必要なファイルが不正です。(001)", "エラー",
				 MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Value returns the element's text; the comparison is exact and case-sensitive, and
			// auth is only ever set to true, never reset.
			key = nav.Value;

			//認可
			for (int i = 0; i < validKeys.Length; i++)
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
		/// 認可されているかを示す情報を取得する
		/// </summary>
		public bool Auth
		{
			get { return auth; }
		}
		#endregion
	}
}
