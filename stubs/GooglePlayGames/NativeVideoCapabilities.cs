// Stands in for the Google Play Games plug-in's NativeVideoCapabilities: a holder of a capabilities handle.
using System;
using System.Runtime.InteropServices;

namespace GooglePlayGames.Native.PInvoke
{
    public class NativeVideoCapabilities : BaseReferenceHolder
    {
        private NativeVideoCapabilities(IntPtr selfPointer) : base(selfPointer)
        {
        }

        protected override void CallDispose(HandleRef selfPointer)
        {
        }

        public static NativeVideoCapabilities FromPointer(IntPtr pointer)
        {
            if (pointer.Equals(IntPtr.Zero)) return null;
            return new NativeVideoCapabilities(pointer);
        }
    }
}
