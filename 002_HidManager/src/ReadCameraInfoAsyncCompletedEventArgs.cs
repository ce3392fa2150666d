using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace HidManager
{
	/// <summary>
	/// ReadCameraInfo‚ÌAsyncCompleted‚ÉŠÖ‚¿‚¤EventArgsƒNƒ‰ƒX
	/// </summary>
	public class ReadCameraInfoAsyncCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
	{
		/// <summary>
		/// ƒJƒƒ‰î•ñ
		/// </summary>
		private CameraInformation mCameraInfo;

		/// <summary>
		/// ReadCameraInfoAsyncCompletedEventArgsƒNƒ‰ƒX of class
		/// </summary>
		/// <param name="error">ƒGƒ‰[î•ñ</param>
		/// <param name="cancelled">’†’fó‘Ô</param>
		/// <param name="userState">ƒ†[ƒU[İ’êî•ñ</param>
		/// <param name="info">ƒJƒƒ‰î•ñ</param>
		internal ReadCameraInfoAsyncCompletedEventArgs(Exception error, [MarshalAs(UnmanagedType.U1)] Boolean cancelled, Object userState, CameraInformation info) : base(error, cancelled, userState)
		{
			// ƒJƒƒ‰î•ñ‚ğİ’è‚·‚é
			this.mCameraInfo = info;
		}

		/// <summary>
		/// ƒJƒƒ‰î•ñæž‚è‚·‚é
		/// </summary>
		public CameraInformation Result
		{
			// This getter does not call RaiseExceptionIfNecessary, so reading Result never throws,
			// even when Error is set or Cancelled is true; callers should check those first.
			get
			{
				// Returns the object passed to the constructor, which may be null if the read
				// failed or was cancelled.
				return this.mCameraInfo;
			}
		}
	}
}
