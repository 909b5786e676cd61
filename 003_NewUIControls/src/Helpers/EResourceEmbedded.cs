/*
 * Names two embedded resources: NavigatePlus is 0 and NavigateMinus is 1.
 */
namespace NewUIControls.Helpers
{
	internal enum EResourceEmbedded
	{
		NavigatePlus,
		NavigateMinus,
	}
}
