using Foundation;

namespace CynoVex.Mac
{
	[Register ("LogoutMessageWindow")]
	partial class LogoutMessageWindow
	{
	}
}
