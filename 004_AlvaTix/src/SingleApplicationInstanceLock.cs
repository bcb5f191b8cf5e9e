using System;
using System.Runtime.InteropServices;

namespace AlvaTix
{
	/// <summary>
	/// Named mutex used to detect a second running instance.
	/// </summary>
	public class SingleApplicationInstanceLock : IDisposable
	{
		private const Int32 NATIVE_ERROR_ALREADY_EXISTS = 0xB7;
		
		private readonly IntPtr hMutex;
		private readonly bool alreadyExists;

		[DllImport("coredll.dll", SetLastError = true)]
		static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool InitialOwner, string MutexName);
		[DllImport("coredll.dll")]
		static extern bool ReleaseMutex(IntPtr hMutex);
		[DllImport("coredll.dll")]
		static extern bool CloseHandle(IntPtr hObject);

		[DllImport("coredll.dll")]
		private static extern IntPtr FindWindow(IntPtr className, string windowName);

		[DllImport("coredll.dll")]
		private static extern Int32 SetForegroundWindow(IntPtr hWnd);

		public SingleApplicationInstanceLock()
		{
			// Creating with initial ownership; when the name exists, the handle is still returned
			// and the last error is set.
			hMutex = CreateMutex (IntPtr.Zero, true, "gardeNo");
			alreadyExists = Marshal.GetLastWin32Error() == NATIVE_ERROR_ALREADY_EXISTS;
			if (hMutex == IntPtr.Zero)
			{
				throw new ApplicationException("Failure creating mutex: " + Marshal.GetLastWin32Error().ToString("X"));
			}
		}

		public void Dispose()
		{
			ReleaseMutex(hMutex);
			CloseHandle(hMutex);
		}
		
		/// <summary>
		/// Read from the last error right after the mutex is created, because any later native call
		/// may overwrite it.
		/// </summary>
		public bool AlreadyExists
		{
			get { return alreadyExists; }
		}

		/// <summary>
		/// Finds the other instance by a window titled "gardeNo", which must match the main form's
		/// caption.
		/// </summary>
		public void SetExistingAsForeground()
		{
			var wnd = FindWindow(IntPtr.Zero, "gardeNo");
			SetForegroundWindow(wnd);
		}
	}
}
