/*
 * Error and warning kinds for VR checks; WmrFixNotInstalled exists in both.
 */
namespace FixManager.Models
{
	public enum VrError
	{
		WmrFixNotInstalled,
		HeadsetNotConnected,
		SteamVrNotInstalled,
		SteamVrNotInitialized
	}

	public enum VrWarning
	{
		WmrFixNotInstalled
	}
}
