/*
 * Declares the handler signature for message events and a struct mirroring the Win32 WNDCLASS
 * fields, whose strings marshal as ANSI or Unicode pointers depending on the platform.
 */
using System;
using System.Runtime.InteropServices;

namespace CsEmbIkeEngineGui 
{
    public delegate void MessageEventHandler(object sender, MessageEventArgs e);
    /// <summary>
    /// WNDCLASSのエミュレート
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct PWndClass
    {
        /// <summary>
        /// Field order and types must match WNDCLASS exactly, because sequential layout maps fields
        /// by position.
        /// </summary>
        public uint style;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public IntPtr lpfnWndProc;
        public int cbClsExtra;
        public int cbWndExtra;
        public IntPtr hInstance;
        public IntPtr hIcon;
        public IntPtr hCursor;
        public IntPtr hBrush;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string lpszMenuName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string lpszClassName;
    }
}
