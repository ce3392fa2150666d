namespace HidManager
{
	/// <summary>
	/// The camera information that a ReadCameraInfo call hands back through
	/// ReadCameraInfoAsyncCompletedEventArgs.Result.
	/// </summary>
	public class CameraInformation
	{
	}
}
