// Stand-in for the Windows network connection calls (mpr.dll) that are not on this machine.
// A share is "connected" when its path can be reached as a folder here.
using System.IO;

namespace Ralvanex.Utilites
{
	public static class Winnetwk
	{
		public const int ERROR_BAD_NET_NAME = 67;

		public struct NETRESOURCE
		{
			public int dwType;
			public string LocalName;
			public string RemoteName;
			public string Provider;
		}

		public static int WNetAddConnection2(ref NETRESOURCE netResource, string password, string userName, int flags)
		{
			return Directory.Exists(netResource.RemoteName) ? 0 : ERROR_BAD_NET_NAME;
		}

		public static int WNetCancelConnection2(string name, int flags, bool force)
		{
			return 0;
		}
	}
}
