using Foundation;

namespace CynoVex.Mac
{
	[Register ("ThirdPartySitesView")]
	partial class ThirdPartySitesView
	{
	}
}
