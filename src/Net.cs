/*
 * Connects to a file-server share and tests read access, and optionally write access, returning an
 * empty string on success or an error text. It first tries the share with the current access. Only
 * if that fails does it connect again with the given account and repeat the test.
 */
using System;
using System.IO;
using Ralvanex.Utilites;

namespace Ralvanex.NextScreen
{
	public class Net
	{
		public static string ConnectFileServer(string server, string share, string userId, string password, bool IsWrittingTest)
		{
			string remotePath;
			// When the share is already a full network path, the server argument is ignored.
			if (share.StartsWith(@"\\") == true)
			{
				remotePath = share;
			}
			else
			{
				remotePath = @"\\" + server + @"\" + share;
			}

			string errorMessage = string.Empty;
			if (TryReadAndWrite(remotePath, out errorMessage, IsWrittingTest) == true)
			{
				//接続と読み書きに成功したため、エラーを返さず処理を終了します。
				return string.Empty;
			}

			// Any prior connection to the path is dropped before connecting again with the given
			// user and password, with no local drive letter.
			Winnetwk.WNetCancelConnection2(remotePath, 1, true);

			Winnetwk.NETRESOURCE MyDriveResource = new Winnetwk.NETRESOURCE();
			MyDriveResource.dwType = 1; // RESOURCETYPE_DISK 
			MyDriveResource.LocalName = "";
			MyDriveResource.RemoteName = remotePath;
			MyDriveResource.Provider = "";

			int result = Winnetwk.WNetAddConnection2(ref MyDriveResource, password, userId, 0);
			if (result != 0)
			{
				string connectionError = string.Empty;
				// Three result codes are turned into Japanese messages; any other code is returned
				// as its number in text.
				switch (result)
				{
					case 67:
						connectionError = "コンピュータ名または共有名が間違っています。";
						break;
					case 1326:
						connectionError = "ユーザー名またはパスワードが間違っています。";
						break;
					case 1312:
						connectionError = "アクセスが拒否されました。アクセス可能なアカウントを使用してください。";
						break;
					default:
						connectionError = result.ToString();
						break;
				}

				return connectionError;
			}

			if (TryReadAndWrite(remotePath, out errorMessage, IsWrittingTest) == true)
			{
				return string.Empty;
			}

			// The caller treats an empty string as success, so a failure with no message is given
			// a fixed text instead.
			if (errorMessage == string.Empty)
			{
				errorMessage = "UNKNOWN_ERROR";
			}
			return errorMessage;
		}

		public static bool TryReadAndWrite(string remoteDir, out string errorMessage, bool IsWrittingTest)
		{
			bool result = false;
			errorMessage = string.Empty;
			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(remoteDir);
				// Listing the files is the read test; any exception becomes the error message and
				// a false result.
				dirInfo.GetFiles();
				result = true;

				if (IsWrittingTest == true)
				{
					// The write test creates or overwrites netack.nv in the share and leaves it
					// there.
					using (StreamWriter sw = new StreamWriter(remoteDir + @"\netack.nv", false))
					{
						sw.WriteLine("NetAccess OK.");
						sw.Flush();
						result = true;
					}
				}
				return result;
			}
			catch (Exception e)
			{
				errorMessage = e.Message;
				result = false;
			}
			return result;
		}
	}//class;,
}//namespace;
