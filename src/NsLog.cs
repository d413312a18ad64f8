/*
 * Appends timestamped, typed lines to a UTF-8 log file and rotates the file by day into numbered
 * generations. Write works under one lock and first checks whether today's rotation has run,
 * tracked in lastDailyProcDateTime; if not, it calls MoveLogFile. MoveLogFile renames a file last
 * written on an earlier day to a _000 copy, shifts older copies up and deletes those beyond
 * LogTerm. DeleteOldLog, under the same lock, trims lines older than LogTerm days in place and
 * also marks the day as done. Write records or swallows every failure and never throws.
 */
using System;
using System.Text;
using System.IO;

namespace Ralvanex.NextScreen
{
	/// <summary>
	/// ネクストスクリーン共用ログクラス
	/// </summary>
	public class NsLog
	{
		/// <summary>
		/// デフォルトログファイル名
		/// </summary>
		public const string DefaultLogFileName = "NextScreenLog.txt";

		/// <summary>
		/// ログファイルのパス
		/// </summary>
		public string LogFile
		{
			get { return logFile; }
		}
		string logFile = "";

		/// <summary>
		/// エラーメッセージ<br/>
		/// 自身の処理中でエラーしたときに取得する
		/// </summary>
		public string ErrorMessage
		{
			get { return errorMessage; }
		}
		string errorMessage = "";

		/// <summary>
		/// ログファイルの世代
		/// </summary>
		public int LogTerm
		{
			get { return logTerm; }
		}
		int logTerm;

		object lockObject = new object();


		/// <summary>
		/// ログ出力・読み込みクラスのコンストラクタ
		/// </summary>
		/// <param name="logFile">ログファイルのパス</param>
		/// <param name="logTerm">ログの世代</param>
		public NsLog(string logFile, int logTerm)
		{
			// GetDirectoryName returns "" for a bare file name, which then lands in the current
			// directory. A plain file with the folder's name is deleted so the folder can be
			// created.
			string logDir = Path.GetDirectoryName(logFile);
			if (logDir != "" && !Directory.Exists(logDir))
			{
				if (File.Exists(logDir)) File.Delete(logDir);
				Directory.CreateDirectory(logDir);

			}
			if (!File.Exists(logFile))
			{
				File.Create(logFile).Close();
			}

			this.logFile = logFile;
			this.logTerm = logTerm;

			// A date long past makes the first Write call MoveLogFile.
			lastDailyProcDateTime = new DateTime(1970, 1, 1, 0, 0, 0);
		}

		/// <summary>
		/// ログ出力
		/// </summary>
		/// <param name="type">エラー区分</param>
		/// <param name="message">ログメッセージ</param>
		public void Write(Types type, string message)
		{
			try
			{
				lock (lockObject)
				{
					if (!IsDoneDailyProc())
						MoveLogFile();

					DateTime now = DateTime.Now;

					// The "u" format gives "yyyy-MM-dd HH:mm:ssZ" from local time, and the
					// trailing Z is cut. DeleteOldLog later parses the first space-separated
					// token, the date part.
					string dateTime = now.ToString("u").Substring(0, now.ToString("u").Length - 1);
					string log = string.Format("{0} {1}: {2}",
						dateTime,
						GetStringFromTypes(type),
						message);

					//ログファイル出力
					StreamWriter sw = null;
					try
					{
						sw = new StreamWriter(logFile, true, Encoding.UTF8);
						sw.WriteLine(log);
						sw.Flush();
					}
					catch (Exception e)
					{
						errorMessage = e.Message;
					}
					finally
					{
						if (sw != null) sw.Close();
					}
				}
			}
			catch
			{
			}
		}
		public enum Types : int
		{
			Error,
			Information,
			Notice,
			Warring,
		}

		DateTime lastDailyProcDateTime;

		/// <summary>
		/// Compares date parts only, so any time earlier on the same day counts as done.
		/// </summary>
		bool IsDoneDailyProc()
		{
			DateTime n = DateTime.Now;
			DateTime now = new DateTime(n.Year, n.Month, n.Day, 0, 0, 0);
			DateTime last = new DateTime(lastDailyProcDateTime.Year, lastDailyProcDateTime.Month, lastDailyProcDateTime.Day, 0, 0, 0);

			if (now.CompareTo(last) == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public void MoveLogFile()
		{

			FileInfo fi = new FileInfo(logFile);
			DateTime lwt = fi.LastWriteTime;
			DateTime n = DateTime.Now;
			DateTime last
				= new DateTime(lwt.Year, lwt.Month, lwt.Day, 0, 0, 0);
			DateTime now
				= new DateTime(n.Year, n.Month, n.Day, 0, 0, 0);

			// A file last written today is not rotated, and the day is simply marked as done.
			if (now.CompareTo(last) == 0)
			{
				lastDailyProcDateTime = n;
				return;

			}
			DirectoryInfo di = fi.Directory;
			string fileName = Path.GetFileNameWithoutExtension(fi.FullName);
			string extension = fi.Extension;
			FileInfo[] fis = di.GetFiles(fileName + "_*" + extension);
			// Bubble sort by name, ascending. The zero-padded suffixes make each index match its
			// generation number.
			for (int pass = 1; pass < fis.Length; pass++)
			{
				for (int i = 0; i < fis.Length - pass; i++)
				{
					if (fis[i].Name.CompareTo(fis[i + 1].Name) > 0)
					{
						FileInfo temp = fis[i];
						fis[i] = fis[i + 1];
						fis[i + 1] = temp;
					}
				}
			}

			// Runs from the highest index down, so each rename target has already been vacated.
			// Example with logTerm 3 and _000.._003: _003 is deleted, then _002→_003, _001→_002
			// and _000→_001.
			for (int i = fis.Length - 1; i >= 0; i--)
			{
				if (i >= logTerm)
				{
					try { fis[i].Delete(); }
					catch { }
				}
				else
				{
					string newFileName = string.Format(fileName + "_{0:000}" + extension, i + 1);
					try
					{
						string movedPath = di.FullName + "\\" + newFileName;
						if (File.Exists(movedPath)) File.Delete(movedPath);
						fis[i].MoveTo(movedPath);
					}
					catch { }
				}
			}

			try
			{
				// The live file becomes _000, and an empty file is recreated at logFile for new
				// writes.
				string dest = di.FullName + "\\" + fileName + "_000" + extension;
				if (File.Exists(dest)) File.Delete(dest);
				fi.MoveTo(dest);
				fi.Refresh();

				StreamWriter sw = new StreamWriter(logFile);
				sw.Write("");
				sw.Flush();
				sw.Close();
			}
			catch { }
			// Set even when the moves failed, so rotation is not retried until the date changes.
			lastDailyProcDateTime = n;
		}

		/// <summary>
		/// 古いログを削除する
		/// </summary>
		/// <returns>正常に終了したら true</returns>
		public bool DeleteOldLog()
		{
			// logTerm counts days here, while MoveLogFile uses it as a count of generations.
			lock (lockObject)
			{
				errorMessage = "";
				DateTime n = DateTime.Now;
				DateTime now = new DateTime(n.Year, n.Month, n.Day, 0, 0, 0);

				StreamReader reader = null;
				string newLogString = "";
				string line = "";
				try
				{
					reader = new StreamReader(logFile, System.Text.Encoding.UTF8);
					while ((line = reader.ReadLine()) != null)
					{
						string[] items = line.Split(new char[] { ' ' });
						DateTime date;
						if (DateTime.TryParse(items[0], out date))
						{
							// Dates parse to midnight. With logTerm 7, a line from 7 days ago is
							// kept and one from 8 days ago is dropped. Lines whose first token is
							// not a date are dropped as well.
							if (now.CompareTo(date.AddDays(logTerm)) <= 0)
							{
								newLogString += line + "\r\n";
							}
						}
					}
				}
				catch (Exception e)
				{
					errorMessage = e.Message;
					return false;
				}
				finally
				{
					if (reader != null) reader.Close();
				}

				//ログファイル出力
				StreamWriter sw = null;
				try
				{
					sw = new StreamWriter(logFile, false, Encoding.UTF8);
					sw.Write(newLogString);
					sw.Flush();
				}
				catch (Exception e)
				{
					errorMessage = e.Message;
					return false;
				}
				finally
				{
					if (sw != null) sw.Close();
				}

				lastDailyProcDateTime = n;
				return true;
			}
		}

		private string GetStringFromTypes(Types type)
		{
			string log = "";

			// A value outside the four members yields an empty label.
			switch (type)
			{
				case Types.Error:
					log = "エラー";
					break;
				case Types.Information:
					log = "情報";
					break;
				case Types.Notice:
					log = "注意";
					break;
				case Types.Warring:
					log = "警告";
					break;
			}
			return log;
		}
	}
}
