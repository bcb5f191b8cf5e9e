/*
 * Declares the native entry points that the engine GUI wrapper calls. On the engine side these are
 * the control's create, destroy, initialize and deinitialize calls, its mode, power and key calls,
 * and the registration of its callbacks. On the window side they are the calls that subclass,
 * place, title and focus the control's window. A delegate handed to native code, as a callback or
 * through SetWindowLong, must stay referenced by managed code for as long as native code may call
 * it, because the garbage collector does not see the native copy.
 */
using System;
using System.Runtime.InteropServices;

namespace CsEmbIkeEngineGui
{
    /// <summary>
    /// P/Invoke declarations of the engine control: the engine's calls go to its native library,
    /// the window calls to coredll.dll. Strings cross as UTF-16, as on the device.
    /// </summary>
    class WindowsAPIs
    {
        public const string engineGuiDllName = "CppEmbIkeEngineGui.dll";

        /// <summary>
        /// Matches a window procedure that can be installed through SetWindowLong with GWL_WNDPROC.
        /// Messages it does not handle should go on to the previous procedure through
        /// CallWindowProc.
        /// </summary>
        public delegate int WindowProcCallback(IntPtr hwnd, uint msg, uint wParam, uint lParam);

        /// <summary>
        /// With this index, SetWindowLong replaces the window procedure and returns the previous
        /// one, which CallWindowProc later needs.
        /// </summary>
        public const int GWL_WNDPROC = -4;
        public const uint WM_DESTROY = 0x0002;
        /// <summary>
        /// With this flag, SetWindowPos keeps the window's place in the Z order and ignores
        /// hWndInsertAfter.
        /// </summary>
        public const uint SWP_NOZORDER = 0x0004;

        #region Engine
        [DllImport(engineGuiDllName)]
        public static extern IntPtr createZenvibexEngineGuiControl(IntPtr hwndParent, int left, int top, int right, int bottom);

        /// <summary>
        /// A bool return is marshalled by default as a 4-byte Win32 BOOL, where any non-zero value
        /// is true.
        /// </summary>
        [DllImport(engineGuiDllName)]
        public static extern bool destroyZenvibexEngineGuiControl();

        [DllImport(engineGuiDllName)]
        public static extern void initializeZenvibexEngineGui();

        [DllImport(engineGuiDllName)]
        public static extern bool deinitializeZenvibexEngineGui(ulong timeout);

        [DllImport(engineGuiDllName, CharSet = CharSet.Unicode)]
        public static extern void setMode(string mode, string fileTemplate);

        [DllImport(engineGuiDllName)]
        public static extern void setLocalPointOptions(int recordings);

        [DllImport(engineGuiDllName)]
        public static extern void enterLowPowerMode();

        [DllImport(engineGuiDllName)]
        public static extern void handleHardwareKeyPress(ushort key);

        [DllImport(engineGuiDllName)]
        public static extern void registerMeasurementCompleteCallback(MeasurementCompleteCallback callback);

        [DllImport(engineGuiDllName)]
        public static extern void registerErrorCallback(ErrorCallback callback);

        [DllImport(engineGuiDllName)]
        public static extern void registerCapturingCallback(CapturingCallback callback);

        [DllImport(engineGuiDllName)]
        public static extern void registerGpsDataCallback(GpsDataCallback callback);

        [DllImport(engineGuiDllName)]
        public static extern void registerGpsAveDataCallback(GpsAveDataCallback callback);
        #endregion

        #region Windows
        [DllImport("coredll.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr newLong);

        [DllImport("coredll.dll")]
        public static extern int CallWindowProc(IntPtr prevWndProc, IntPtr hWnd, uint msg, uint wParam, uint lParam);

        [DllImport("coredll.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        public static extern bool SetWindowText(IntPtr hWnd, string text);

        [DllImport("coredll.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);
        #endregion
    }
}
