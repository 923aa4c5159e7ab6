/*
 * Wraps a native capture-capabilities response pointer. It reads the status and video capabilities
 * through VideoManager calls and frees the native object through CallDispose when the base holder
 * disposes.
 */
using System;
using System.Runtime.InteropServices;
using GooglePlayGames.Native.Cwrapper;

namespace GooglePlayGames.Native.PInvoke {

	internal class GetCaptureCapabilitiesResponse : BaseReferenceHolder {

		internal GetCaptureCapabilitiesResponse (IntPtr selfPointer) : base (selfPointer) {
		}

		protected override void CallDispose (HandleRef selfPointer) {
			VideoManager.VideoManager_GetCaptureCapabilitiesResponse_Dispose (SelfPtr ());
		}

		internal CommonErrorStatus.ResponseStatus GetStatus () {
			return VideoManager.VideoManager_GetCaptureCapabilitiesResponse_GetStatus (SelfPtr ());
		}

		internal bool RequestSucceeded () {
			// Any status value above zero counts as success.
			return GetStatus () > 0;
		}

		internal NativeVideoCapabilities GetData () {
			return NativeVideoCapabilities.FromPointer (VideoManager.VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities (SelfPtr ()));
		}

		internal static GetCaptureCapabilitiesResponse FromPointer (IntPtr pointer) {
			// A zero pointer yields null instead of a wrapper, so callers must check the result.
			if (pointer.Equals (IntPtr.Zero)) {
				return null;
			}
			return new GetCaptureCapabilitiesResponse (pointer);
		}
	}
}
