/*
 * Wraps a raw window handle in an IWin32Window so that Windows Forms APIs taking that interface
 * can receive it.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Spc.Esd.WinClient.Application.Update
{
     internal class Win32Window : IWin32Window
    {
        private IntPtr mHandle = IntPtr.Zero;
        /// <summary>
        /// Stores the handle without checking it, so IntPtr.Zero is kept as well.
        /// </summary>
        internal Win32Window(IntPtr handle)
        {
            this.mHandle = handle;
        }
        public IntPtr Handle
        {
            get { return this.mHandle; }
        }
    }
}
