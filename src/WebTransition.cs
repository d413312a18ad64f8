/*
 * Produces a copy of an HTML page with revealTrans Page-Enter and Page-Exit meta tags inserted.
 * The constructor reads the page as UTF-8, creates a temp subfolder next to it, maps the effect
 * names to their enum numbers and keeps the rewritten markup in memory. CreateFile then writes
 * that markup to temp\<name>_trans.html, and DeleteFile removes the file. If the source is missing
 * or the folder cannot be created, the constructor returns early and IsInitialized stays false.
 */
using System;
using System.Text;
using System.IO;

namespace Ralvanex.NextScreen
{
	/// <summary>
	/// Webページに付加する WEBトランジションを生成するクラス
	/// </summary>
	public class WebTransition
	{

		/// <summary>
		/// IN エフェクトの種類
		/// </summary>
		public enum TransInTypes
		{
			/// <summary>フェード</summary>
			fade = 12,
			/// <summary>左から右へ覆い隠す</summary>
			coverLeftToRight = 6,
			/// <summary>上から下へ覆い隠す</summary>
			coverUpToDown = 5,
			/// <summary>無しの場合</summary>
			none = 9999
		}



		/// <summary>
		/// OUT エフェクトの種類
		/// </summary>
		public enum TransOutTypes
		{
			/// <summary>フェード</summary>
			fade = 12,
			/// <summary>左から右へ覆い隠す</summary>
			coverLeftToRight = 6,
			/// <summary>上から下へ覆い隠す</summary>
			coverUpToDown = 5,
			/// <summary>無しの場合</summary>
			none = 9999
		}

		/// <summary>
		/// Appended to the source name without its extension. Example: page.html becomes
		/// page_trans.html.
		/// </summary>
		const string transExtention = "_trans.html";

		FileInfo orgFile;
		string transFilePath;
		string transFileName;
		string webTempDir;

		/// <summary>
		/// 元ファイルパス
		/// </summary>
		public string OrgFilePath
		{
			get { return orgFile.FullName; }
		}

		/// <summary>
		/// 効果付きファイルパス
		/// </summary>
		public string TransFilePath
		{
			get { return transFilePath; }
		}

		string transHtml;

		/// <summary>
		/// 初期化完了していればtrue
		/// </summary>
		public bool IsInitialized
		{
			get { return isInitialized; }
		}
		bool isInitialized = false;

		/// <summary>
		/// エラーメッセージ<br />
		/// 自身の処理中でエラーしたときに取得する
		/// </summary>
		public string ErrorMessage
		{
			get { return errorMessage; }
		}
		string errorMessage;


		/// <summary>
		/// WEBトランジションクラスのコンストラクタ<br />
		/// 同じファイルを並べて使った場合、トランジションがおかしくなるので<br />
		/// エフェクト付きファイルを作るときは、インスタンスを作成するワークの前に<br />
		/// 一度、処理をスレッドに渡してウェイトする
		/// </summary>
		/// <param name="filePath">エフェクトをつけるファイルのパス</param>
		/// <param name="transInType">細かい説明は MSDN</param>
		/// <param name="transInTime">IN エフェクトの時間</param>
		/// <param name="transOutType">細かい説明は MSDN</param>
		/// <param name="transOutTime">OUT エフェクトの時間</param>
		/// <param name="screenSize">ディスプレイ表示サイズ</param>
		public WebTransition(
			string filePath,
			string transInType,
			int transInTime,
			string transOutType,
			int transOutTime,
			System.Drawing.Size screenSize
			)
		{
			//ファイルチェック
			if (!File.Exists(filePath))
			{
				// Returning here leaves orgFile, transFilePath and transHtml unset. OrgFilePath
				// and CreateFile therefore depend on IsInitialized being true.
				return;
			}
			orgFile = new FileInfo(filePath);
			//HTMLの内容を読みこむ
			StreamReader stream = new StreamReader(orgFile.FullName, Encoding.UTF8);
			string orgHtml = stream.ReadToEnd();
			stream.Close();

			//一時ページを保存するディレクトリを作る
			webTempDir = orgFile.DirectoryName + "\\temp";
			// Paths are joined with a backslash, so they follow Windows path rules.
			if (!Directory.Exists(webTempDir))
			{
				try
				{
					Directory.CreateDirectory(webTempDir);
				}
				catch (Exception e)
				{
					errorMessage = e.Message;
					return;
				}
			}

			//新しいページのパスを作る
			transFileName = Path.GetFileNameWithoutExtension(orgFile.Name) + transExtention;
			transFilePath = webTempDir + "\\" + transFileName;

			//ENUMに指定した効果かどうかチェック
			int transInTypeNum = (int)TransInTypes.none;
			// The match is an exact, case-sensitive compare with member names. "fade" gives 12,
			// while "Fade" or an unknown name stays none, and no tag is written.
			foreach (TransInTypes type in Enum.GetValues(typeof(TransInTypes)))
			{
				if (type.ToString() == transInType)
				{
					transInTypeNum = (int)type;
					break;
				}
				else
				{
					transInTypeNum = (int)TransInTypes.none;
				}
			}
			string allOfHtml = "";
			//WEBトランジション作成(IN)
			if (transInTypeNum != (int)TransInTypes.none)
			{
				// Example: "coverUpToDown" with 3 produces Page-Enter
				// revealTrans(Duration=3,Transition=5).
				allOfHtml = "<meta http-equiv=\"Page-Enter\"content=\"revealTrans(Duration=" + transInTime.ToString() + ",Transition=" + transInTypeNum.ToString() + ")\">\r\n";
			}
			//ENUMに指定した効果かどうかチェック
			int transOutTypeNum = (int)TransOutTypes.none;
			foreach (TransOutTypes type in Enum.GetValues(typeof(TransOutTypes)))
			{
				if (type.ToString() == transOutType)
				{
					transOutTypeNum = (int)type;
					break;
				}
				else
				{
					transOutTypeNum = (int)TransOutTypes.none;
				}
			}
			//WEBトランジション作成(OUT)
			if (transOutTypeNum != (int)TransOutTypes.none)
			{
				allOfHtml += "<meta http-equiv=\"Page-Exit\"content=\"revealTrans(Duration=" + transOutTime.ToString() + ",Transition=" + transOutTypeNum.ToString() + ")\">\r\n";
			}
			// The tags go in only where this exact comment appears in the page. Without it the
			// page is copied without transitions.
			transHtml = orgHtml.Replace("<!--  web transition area -->", allOfHtml);
			// Every height="100%" becomes a fixed pixel height. Example: a screen height of 768
			// gives height="868".
			transHtml = transHtml.Replace("height=\"100%\"", "height=\"" + (screenSize.Height + 100).ToString() + "\"");
			isInitialized = true;

		}

		/// <summary>
		/// エフェクト済みファイル作成
		/// </summary>
		/// <returns></returns>
		public bool CreateFile()
		{
			StreamWriter transStream = null;
			try
			{
				// Overwrites any earlier transition file for the same page.
				transStream = new StreamWriter(transFilePath, false, Encoding.UTF8);
				transStream.Write(transHtml);
				transStream.Flush();
			}
			catch (Exception e)
			{
				errorMessage = e.Message;
				return false;
			}
			finally
			{
				if (transStream != null) transStream.Close();
			}
			return true;
		}


		/// <summary>
		/// 作成したWEBトランジションファイル削除
		/// </summary>
		/// <returns></returns>
		public bool DeleteFile()
		{
			try
			{
				// File.Delete does not throw when the file is already gone, so this returns true
				// in that case.
				File.Delete(transFilePath);
			}
			catch (Exception e)
			{
				errorMessage = e.Message;
				return false;
			}
			return true;
		}
	}
}
