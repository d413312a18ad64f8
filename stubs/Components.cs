// Stand-ins for the COM wrappers of the flash player, the media player and the browser control,
// which are not on this machine. They do nothing; StartUpCheck creates them in a separate
// AppDomain from this assembly's location.
using System;

namespace ShockwaveFlashObjects
{
	public class ShockwaveFlashClass : MarshalByRefObject
	{
	}
}

namespace WMPLib
{
	public class WindowsMediaPlayerClass : MarshalByRefObject
	{
	}
}

namespace SHDocVw
{
	public class WebBrowserClass : MarshalByRefObject
	{
	}
}

namespace FnSys
{
	// Stand-in for the handle type of the viewer's native screen renderer.
	public class NsScreen
	{
	}
}
