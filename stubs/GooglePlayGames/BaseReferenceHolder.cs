// Stands in for the Google Play Games plug-in's BaseReferenceHolder: holds a native handle and frees it once, on Dispose.
using System;
using System.Runtime.InteropServices;

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class BaseReferenceHolder : IDisposable
    {
        private HandleRef selfPointer;

        protected BaseReferenceHolder(IntPtr pointer)
        {
            selfPointer = new HandleRef(this, pointer);
        }

        protected HandleRef SelfPtr()
        {
            return selfPointer;
        }

        protected abstract void CallDispose(HandleRef selfPointer);

        public void Dispose()
        {
            if (selfPointer.Handle == IntPtr.Zero) return;
            CallDispose(selfPointer);
            selfPointer = new HandleRef(this, IntPtr.Zero);
        }
    }
}
