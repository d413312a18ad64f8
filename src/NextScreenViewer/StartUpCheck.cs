/*
 * Checks whether Flash Player, Windows Media Player and the browser control can be used, and shows
 * any failures in one message box or just returns false. Each component gets its own try block
 * with the same two steps. First it reads a DLL or OCX file version from the system folder and
 * compares the major part with a minimum. Then it creates the ActiveX wrapper class inside a
 * temporary AppDomain. A failure in one block does not stop the others, so the error text collects
 * every problem before the result is decided.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace Ralvanex.NextScreen.NextScreenViewer
{
	public class StartUpCheck
	{
		/// <summary>
		/// Each flag becomes true only when its whole check passes; DoCheck never sets one back to
		/// false.
		/// </summary>
		private bool flash;
		private bool windowsMediaPlayer;
		private bool internetExplorer;

		public bool Flash
		{
			get { return flash; }
		}

		public bool WindowsMediaPlayer
		{
			get { return windowsMediaPlayer; }
		}

		public bool InternetExplorer
		{
			get { return internetExplorer; }
		}


		public StartUpCheck()
		{
		}
    
		/// <summary>
		/// Flash Player / WMP / IE のバージョンをチェックする。
		/// </summary>
		/// <param name="dialog">エラー表示をダイアログで行うか。</param>
		public bool DoCheck(bool dialog)
		{
			// All three file lookups are built from this system folder path, so a component
			// installed elsewhere fails its version step.
			string system32 = Environment.SystemDirectory;
        
			bool isError = false;
			string errorMessage = "";

			//
			// Flash Player バージョン チェック。
			//
			try
			{
				// If this folder is missing, GetFiles throws and control drops into the catch,
				// giving only the general "cannot use" line.
				string flashDir = system32 + @"\Macromed\Flash";
				DirectoryInfo dirInfo = new DirectoryInfo(flashDir);
				FileInfo[] fileInfos = dirInfo.GetFiles("Flash*.ocx");

				bool isVersionOK = false;
				// One matching file is enough: with files of major version 6 and 9, the loop
				// passes on the 9 and stops.
				foreach(FileInfo fi in fileInfos)
				{
					FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(fi.FullName);
					if(fvi.FileMajorPart >= 7)
					{
						isVersionOK = true;
						break;
					}
				}

				if(isVersionOK == false)
				{
					errorMessage += "Flash PlayerはVersion 7以上が必要です。\r\n";
					// Throwing sends control to the catch below, so a version failure adds both
					// the version line and the general "cannot use" line.
					throw new Exception("VersionError");
				}


				//使用可能か調べてみる。
				System.Type flashType = typeof(ShockwaveFlashObjects.ShockwaveFlashClass);

				AppDomain ad;

				// The class is created in a throwaway domain that is unloaded right after; any
				// failure to create it lands in the catch and leaves the flag false.
				ad =  AppDomain.CreateDomain("FlashDomain");
				try
				{
					ad.CreateInstanceFromAndUnwrap(flashType.Assembly.Location, "ShockwaveFlashObjects.ShockwaveFlashClass");
				}
				finally
				{
					AppDomain.Unload(ad);
				}

				this.flash = true;
			}
			catch
			{
				isError = true;
				errorMessage += "Adobe Flash Playerを利用できません。\r\n";
			}

			//
			// Windows Media Player バージョンチェック。
			//
			try
			{
				string wmpPath = system32 + @"\wmp.dll";
				FileVersionInfo wmpFileVersion = FileVersionInfo.GetVersionInfo(wmpPath);
            
				// A major version of 8 fails here; a missing wmp.dll makes GetVersionInfo throw,
				// which also reaches the catch.
				if(wmpFileVersion.FileMajorPart < 9)
				{
					errorMessage += "Windows Media PlayerはVersion 9以上が必要です。\r\n";
					throw new Exception("VersionError");
				}

				//使用可能か調べてみる。
				System.Type wmpType = typeof(WMPLib.WindowsMediaPlayerClass);

				AppDomain ad;

				ad =  AppDomain.CreateDomain("WMPDomain");
				try
				{
					ad.CreateInstanceFromAndUnwrap(wmpType.Assembly.Location, "WMPLib.WindowsMediaPlayerClass");
				}
				finally
				{
					AppDomain.Unload(ad);
				}

				this.windowsMediaPlayer = true;
			}
			catch
			{
				isError = true;
				errorMessage += "Microsoft Windows Media Playerを利用できません。\r\n";
			}

			//
			// Internet Explorer バージョンチェック。
			//
			try
			{
				string shdocvwPath = system32 + @"\shdocvw.dll";
				FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(shdocvwPath);
            
				if(fileVersion.FileMajorPart < 6)
				{
					errorMessage += "Internet ExplorerはVersion 6以上が必要です。\r\n";
					throw new Exception("VersionError");
				}

				//使用可能か調べてみる。
				System.Type webBrowserType = typeof(SHDocVw.WebBrowserClass);

				AppDomain ad;

				ad =  AppDomain.CreateDomain("IEDomain");
				try
				{
					ad.CreateInstanceFromAndUnwrap(webBrowserType.Assembly.Location, "SHDocVw.WebBrowserClass");
				}
				finally
				{
					AppDomain.Unload(ad);
				}

				this.internetExplorer = true;
			}
			catch
			{
				isError = true;
				errorMessage += "Microsoft Internet Explorerを利用できません。\r\n";
			}

			// The result is false whenever any block failed, whether or not a dialog is wanted;
			// the box has no owner window and uses the product name as its title.
			if(isError == true)
			{
				if(dialog == true)
				{
					string title = Application.ProductName;
					errorMessage += "\r\n上記がインストールされているかどうかを確認してください。";
					MessageBox.Show(null, errorMessage, title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
                
				return false;
			}
			else
			{
				return true;
			}
		}
	}
	//class;

}//namespace;
