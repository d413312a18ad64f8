/*
 * Checks at startup that Flash, Windows Media Player and the browser control are installed in a
 * usable version. It first reads file versions under the system directory, then creates each COM
 * class once in a separate AppDomain that it unloads afterwards. The three checks run
 * independently: each sets its property only if both steps succeed, and every failure adds to one
 * message that is shown at the end.
 */
using System;

namespace Ralvanex.NextScreen.NextScreenAuthor {
	public class StartUpCheck {
		/// <summary>
		/// These stay false until DoCheck passes the matching check, so reading them before DoCheck
		/// gives false.
		/// </summary>
		private bool flash = false;
		private bool windowsMediaPlayer = false;
		private bool internetExplorer = false;

		public bool Flash { get { return flash; } }
		public bool WindowsMediaPlayer { get { return windowsMediaPlayer; } }
		public bool InternetExplorer { get { return internetExplorer; } }

		public StartUpCheck() {
		}

		/// <summary>
		/// dialog only decides whether failures are shown in a message box; the result is true only
		/// when all three checks pass.
		/// </summary>
		public bool DoCheck(bool dialog) {

			String systemDir = Environment.SystemDirectory;

			bool hasError = false;
			string errMsg = "";

			#region　Macromedia Flash
			// Macromedia Flashの状態確認
			try {
				string flashFilePath = systemDir + @"\Macromed\Flash";
				System.IO.DirectoryInfo flashDir = new System.IO.DirectoryInfo(flashFilePath);
				// Passes if any Flash*.ocx file has major version 7 or higher; a missing folder
				// throws, and the catch handles it like any other failure.
				System.IO.FileInfo[] fileArray = flashDir.GetFiles("Flash*.ocx");
				bool versionCheck = false;
				foreach (System.IO.FileInfo file in fileArray) {
					System.Diagnostics.FileVersionInfo fileversion = System.Diagnostics.FileVersionInfo.GetVersionInfo(file.FullName);
					if (fileversion.FileMajorPart >= 7) {
						versionCheck = true;
						break;
					}
				}

				if (!versionCheck) {
					errMsg += "Flash PlayerはVersion 7以上が必要です。\r\n";
					// The thrown exception only jumps to the catch, so a version failure reports
					// both the version line and the general unavailable line.
					throw new Exception("VersionError");
				}

				Type flashType = typeof(ShockwaveFlashObjects.ShockwaveFlashClass);
				// The class is created in its own domain, which is then unloaded, so the instance
				// is not kept in the main domain.
				AppDomain flashDomain = AppDomain.CreateDomain("FlashDomain");
				try {
					flashDomain.CreateInstanceFromAndUnwrap(flashType.Assembly.Location, "ShockwaveFlashObjects.ShockwaveFlashClass");
				} finally {
					AppDomain.Unload(flashDomain);
				}
				this.flash = true;
			} catch {
				hasError = true;
				errMsg += "Adobe Flash Playerを利用できません。\r\n";
			}
			#endregion 

			#region Windows Media Player
			// Windows Media Playerの状態確認
			try {
				string wmpFilePath = systemDir + @"\wmp.dll";
				// A missing wmp.dll makes GetVersionInfo throw, and the catch reports the player
				// as unavailable.
				System.Diagnostics.FileVersionInfo fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(wmpFilePath);
				if (fileVersionInfo.FileMajorPart < 9) {
					errMsg += "Windows Media PlayerはVersion 9以上が必要です。\r\n";
					throw new Exception("VersionError");
				}

				Type wmpType = typeof(WMPLib.WindowsMediaPlayerClass);
				AppDomain wmpDomain = AppDomain.CreateDomain("WMPDomain");
				try {
					wmpDomain.CreateInstanceFromAndUnwrap(wmpType.Assembly.Location, "WMPLib.WindowsMediaPlayerClass");
				} finally {
					AppDomain.Unload(wmpDomain);
				}
				this.windowsMediaPlayer = true;
			} catch {
				hasError = true;
				errMsg += "Microsoft Windows Media Playerを利用できません。\r\n";
			}
			#endregion
			#region Internet Explorer
			// Internet Explorerの状態確認
			try {
				string ieFilePath = systemDir + @"\shdocvw.dll";
				System.Diagnostics.FileVersionInfo fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(ieFilePath);
				if (fileVersionInfo.FileMajorPart < 6) {
					errMsg += "Internet ExplorerはVersion 6以上が必要です。\r\n";
					throw new Exception("VersionError");
				}

				Type ieType = typeof(SHDocVw.WebBrowserClass);
				AppDomain ieDomain = AppDomain.CreateDomain("IEDomain");
				try {
					ieDomain.CreateInstanceFromAndUnwrap(ieType.Assembly.Location, "SHDocVw.WebBrowserClass");
				} finally {
					AppDomain.Unload(ieDomain);
				}
				this.internetExplorer = true;
			} catch {
				hasError = true;
				errMsg += "Microsoft Internet Explorerを利用できません。\r\n";
			}
			#endregion

			if (hasError) {

				if (dialog) {

					// The application's product name is used as the box title.
					string title = System.Windows.Forms.Application.ProductName;
					errMsg += "\r\n上記がインストールされているかどうかを確認してください。";

					System.Windows.Forms.MessageBox.Show(null, errMsg, title,
							System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Hand);
				}

				return false;
			}

			return true;
		}
	}
}
