/*
 * Kind of device a session belongs to: playback (render) or recording (capture).
 */
namespace AutoDuckRT2
{
	public enum DeviceType
	{
		PLAYBACK,
		RECORDING
	}
}
