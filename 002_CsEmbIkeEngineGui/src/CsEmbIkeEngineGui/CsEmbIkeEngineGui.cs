/*
 * Hosts a native child window inside a Windows Forms user control and turns the native library's
 * callbacks into .NET events. The constructor creates the native window with this control's handle
 * as parent, replaces its window procedure with WnProc, and registers one managed callback per
 * notification. Each callback copies its data into a public field, then raises the matching event
 * if a handler is attached. Size, text and focus changes on the control are passed on to the
 * native window, and the remaining public methods call straight into the native library.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CsEmbIkeEngineGui
{
	/// <summary>
	/// Carries one window message to MessageReceived handlers; only Handled and ReturnValue can be
	/// changed, and WnProc reads both after the handlers return.
	/// </summary>
	public class MessageEventArgs : EventArgs
    {

        uint _msg;
        uint _wParam;
        uint _lParam;
        bool _fHandled;
        /// <summary>
        /// Stays zero unless a handler sets it, and WnProc returns it only when Handled is false.
        /// </summary>
        int _ret;
        IntPtr _hwnd = IntPtr.Zero;
		
        public MessageEventArgs( IntPtr hwnd, uint msg, uint wParam, uint lParam )
        {
            _hwnd = hwnd;
            _msg = msg;
            _wParam = wParam;
            _lParam = lParam;
            // Handled starts as true, so a message is passed on to the native window's procedure
            // unless a subscriber sets it to false.
            _fHandled = true; // set to default true
        }		
		
        //--------------------------------------------------
        // Properties
        //--------------------------------------------------
		
        public IntPtr Hwnd 
        {
            get { return  _hwnd; }
        }
		
        public uint Msg
        {
            get{ return _msg; }
        }
		
        public uint wParam
        {
            get{ return _wParam; }
        }
		
        public uint lParam
        {
            get{ return _lParam; }
        }
		
        public bool Handled		
        {
            get { return _fHandled; }
            set { _fHandled = value;}
        }
		
        public int ReturnValue
        {
            get { return _ret; }
            set { _ret = value; }
        }
		
    }


    //--------------------------------------------------
    // MeasurementCompleteEventArgs
    //--------------------------------------------------

    public class MeasurementCompleteEventArgs : EventArgs
    {
        string _capturedData;

        public MeasurementCompleteEventArgs(string capturedData)
        {
            this._capturedData = capturedData;
        }

        public string CapturedData
        {
            get { return _capturedData; }
        }
    }


    //--------------------------------------------------
    // CapturingEventArgs
    //--------------------------------------------------

    public class CapturingEventArgs : EventArgs
    {
        /// <summary>
        /// Keeps the raw short passed to onCapturing; no value is given a meaning here.
        /// </summary>
        short _isCapturing;

        public CapturingEventArgs(short isCapturing)
        {
            this._isCapturing = isCapturing;
        }

        public short IsCapturing
        {
            get { return _isCapturing; }
        }
    }


    //--------------------------------------------------
    // CsEmbIkeEngineGui
    //--------------------------------------------------

    public class CsEmbIkeEngineGui : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi; 
        }
        #endregion

	public delegate void MeasurementCompleteEventHandler(object sender, MeasurementCompleteEventArgs e);
	/// <summary>
	/// Backing delegate for measurementCompleteEvent_; it is null until a handler is added, and
	/// onMeasurementComplete checks for that before raising.
	/// </summary>
	CsEmbIkeEngineGui.MeasurementCompleteEventHandler mcecDelegate;

	public event CsEmbIkeEngineGui.MeasurementCompleteEventHandler measurementCompleteEvent_
	{
		// Synchronized locks on this instance, so two add or remove calls on the same control run
		// one at a time; raising the event reads the field without that lock.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
        {
	        mcecDelegate += value;
        }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
        {
	       mcecDelegate -= value;
        }
	}

	/// <summary>
	/// The delegate handed to the native library is held in this field so it stays reachable for
	/// the control's lifetime; a collected delegate would leave the native side calling a dead
	/// pointer.
	/// </summary>
	public MeasurementCompleteCallback onMeasurementComplete_;
	
	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
	/// <summary>
	/// Same pattern as mcecDelegate, for errorEvent_, raised by onError.
	/// </summary>
	CsEmbIkeEngineGui.ErrorEventHandler eceDelegate;

	public event CsEmbIkeEngineGui.ErrorEventHandler errorEvent_
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
        {
	        eceDelegate += value;
        }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
        {
	       eceDelegate -= value;
        }
	}

	public ErrorCallback onError_;
	
	public delegate void CapturingEventHandler(object sender, CapturingEventArgs e);
	/// <summary>
	/// Same pattern, for capturingEvent_, raised by onCapturing.
	/// </summary>
	CsEmbIkeEngineGui.CapturingEventHandler cecDelegate;

	public event CsEmbIkeEngineGui.CapturingEventHandler capturingEvent_
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
        {
	        cecDelegate += value;
        }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
        {
	       cecDelegate -= value;
        }
	}

	public CapturingCallback onCapturing_;

	public delegate void GpsDataEventHandler(object sender, GpsEventArgs e);
	/// <summary>
	/// Same pattern, for GpsDataEvent_, raised by onGpsData.
	/// </summary>
	CsEmbIkeEngineGui.GpsDataEventHandler gdecDelegate;

	public event CsEmbIkeEngineGui.GpsDataEventHandler GpsDataEvent_
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
        {
	        gdecDelegate += value;
        }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
        {
	       gdecDelegate -= value;
        }
	}

	public GpsDataCallback onGpsData_;

	public delegate void GpsAveDataEventHandler(object sender, GpsAveEventArgs e);
	/// <summary>
	/// Same pattern, for GpsAveDataEvent_, raised by onGpsAveData.
	/// </summary>
	CsEmbIkeEngineGui.GpsAveDataEventHandler gadecDelegate;

	public event CsEmbIkeEngineGui.GpsAveDataEventHandler GpsAveDataEvent_
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
        {
	        gadecDelegate += value;
        }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
        {
	       gadecDelegate -= value;
        }
	}

	public GpsAveDataCallback onGpsAveData_;

        /// <summary>
        /// These fields hold the last value from each native callback and are written before the
        /// event is raised, so they are set even when no handler is attached.
        /// </summary>
        public string errorDescription_;

        public short isFatal_;

        public short isCapturing_;

        public string capturedData_;

        public string gpsMessage_;

        public string gpsAveMessage_;

    
		//--------------------------------------------------
		// Wndproc 
		//--------------------------------------------------
		private IntPtr m_hwnd;
		/// <summary>
		/// The native window's previous procedure, returned by SetWindowLong; WnProc forwards
		/// handled messages to it and can reinstall it on WM_DESTROY.
		/// </summary>
		private IntPtr m_wndprocReal;
		/// <summary>
		/// Holds the delegate whose function pointer is installed as the window procedure, keeping
		/// it alive while the native window can still call it.
		/// </summary>
		private WindowsAPIs.WindowProcCallback m_delegate;

		//--------------------------------------------------
		// Hooking Events
		//--------------------------------------------------
		public event MessageEventHandler MessageReceived;

		/// <summary>
		/// The native child window, not this control's own Handle.
		/// </summary>
		public IntPtr NativeHandle
		{
			get { return m_hwnd; }
		}

		public CsEmbIkeEngineGui()
		{
			//
			// Required designer initializer
			//
			InitializeComponent();

			// Reading this.Handle makes this control's window exist so it can be passed as the
			// native window's parent.
			m_hwnd = WindowsAPIs.createZenvibexEngineGuiControl(this.Handle, Left, Top, Right, Bottom);
			if(m_hwnd == System.IntPtr.Zero)
			{
				// A zero handle is reported as OutOfMemoryException, so construction fails before
				// the window procedure is replaced or any callback is registered.
				throw new System.OutOfMemoryException();
			}

			m_delegate = new WindowsAPIs.WindowProcCallback(WnProc);
			// From here on every message to the native window goes through WnProc first.
			m_wndprocReal = WindowsAPIs.SetWindowLong(m_hwnd, WindowsAPIs.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(m_delegate));

			onMeasurementComplete_ = new MeasurementCompleteCallback(this.onMeasurementComplete);
			// Each callback is stored in its public field before registration, so the native
			// library never holds a delegate that is only referenced from native memory.
			WindowsAPIs.registerMeasurementCompleteCallback(onMeasurementComplete_);
			onError_ = new ErrorCallback(this.onError);
			WindowsAPIs.registerErrorCallback(onError_);
			onCapturing_ = new CapturingCallback(this.onCapturing);
			WindowsAPIs.registerCapturingCallback(onCapturing_);
			onGpsData_ = new GpsDataCallback(this.onGpsData);
			WindowsAPIs.registerGpsDataCallback(onGpsData_);
			onGpsAveData_ = new GpsAveDataCallback(this.onGpsAveData);
			WindowsAPIs.registerGpsAveDataCallback(onGpsAveData_);
		}

		/// <summary>
		/// Runs for every message sent to the native window. Subscribers to MessageReceived see the
		/// message first; if they clear Handled, their ReturnValue is returned and the native
		/// window's original procedure does not run.
		/// </summary>
		private int WnProc (IntPtr hwnd, uint msg, uint wParam, uint lParam)
		{
			int ret = 0;
			// Exceptions from handlers or from the forwarding call are swallowed by the empty
			// catch, so none unwinds into the native caller, and WnProc then returns 0.
			try
			{
				MessageEventArgs ev = new MessageEventArgs(hwnd, msg, wParam, lParam);
				OnMessageReceived(ev);
				if (msg == WindowsAPIs.WM_DESTROY)
				{
					// When a handler clears Handled for WM_DESTROY, the original procedure is
					// reinstalled, but this WM_DESTROY itself is not passed to it and ReturnValue
					// is returned instead.
					if (!ev.Handled)
					{
						WindowsAPIs.SetWindowLong(m_hwnd, WindowsAPIs.GWL_WNDPROC, m_wndprocReal);
					}
				}
				if (ev.Handled)
				{
					// A handled message goes to the native window's original procedure, whose value
					// is returned; the child's messages are not this control's own.
					ret = WindowsAPIs.CallWindowProc(m_wndprocReal, hwnd, msg, wParam, lParam);
				}
				else
				{
					ret = ev.ReturnValue;
				}
			}
			catch (System.Exception)
			{
			}

			return ret;
		}

		protected override void OnResize(EventArgs e)
		{
			// Keeps the native child filling the client area: placed at (0,0) with the client
			// width and height, and SWP_NOZORDER leaves its stacking order unchanged, so the
			// second argument is not used.
			WindowsAPIs.SetWindowPos(m_hwnd, 0, 0, 0, ClientSize.Width, ClientSize.Height, WindowsAPIs.SWP_NOZORDER);
			base.OnResize(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// Mirrors the control's Text onto the native window's title.
			WindowsAPIs.SetWindowText(m_hwnd, this.Text);
			base.OnTextChanged(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Moves keyboard focus on to the native child whenever this control receives it.
			WindowsAPIs.SetFocus(m_hwnd);
			base.OnGotFocus(e);
		}

		protected void OnMessageReceived(MessageEventArgs e)
		{
			// The event field is null when nobody has subscribed, so it is checked before the
			// call.
			if (MessageReceived != null)
			{
				MessageReceived(this, e);
			}
		}

		public void initialize()
		{
			WindowsAPIs.initializeZenvibexEngineGui();
		}

		/// <summary>
		/// With destroyControl true the native control is destroyed and timeout is not used;
		/// otherwise the engine is deinitialized with timeout; either way the native call's result
		/// is returned.
		/// </summary>
		public bool deinitialize(ulong timeout, bool destroyControl)
		{
			bool success = false;
			if (destroyControl)
			{
				success = WindowsAPIs.destroyZenvibexEngineGuiControl();
			}
			else
			{
				success = WindowsAPIs.deinitializeZenvibexEngineGui(timeout);
			}
			return success;
		}

		public void setMode(string mode, string fileTemplate)
		{
			WindowsAPIs.setMode(mode, fileTemplate);
		}

		public void setLocalPointOptions(int recordings)
		{
			WindowsAPIs.setLocalPointOptions(recordings);
		}

		public void EnterLowPowerMode()
		{
			WindowsAPIs.enterLowPowerMode();
		}

		public void HandleHardwareKey(ushort key)
		{
			WindowsAPIs.handleHardwareKeyPress(key);
		}

		/// <summary>
		/// Called by the native library; the pointer is read as a null-terminated UTF-16 string and
		/// copied, and a null pointer gives a null string.
		/// </summary>
		public void onMeasurementComplete(IntPtr capturedData)
		{
            capturedData_ = Marshal.PtrToStringUni(capturedData);
			if (mcecDelegate != null)
			{
				MeasurementCompleteEventArgs ev = new MeasurementCompleteEventArgs(capturedData_);
				mcecDelegate(this, ev);
			}
		}

		/// <summary>
		/// The description is copied the same way, and isFatal is stored and passed on as the raw
		/// short.
		/// </summary>
		public void onError(IntPtr description, short isFatal)
		{
			errorDescription_ = Marshal.PtrToStringUni(description);
			isFatal_ = isFatal;
			if (eceDelegate != null)
			{
				ErrorEventArgs ev = new ErrorEventArgs(errorDescription_, isFatal_);
				eceDelegate(this, ev);
			}
		}

		/// <summary>
		/// Stores the flag and raises capturingEvent_ with the same raw value.
		/// </summary>
		public void onCapturing(short isCapturing)
		{
            isCapturing_ = isCapturing;
			if (cecDelegate != null)
			{
				CapturingEventArgs ev = new CapturingEventArgs(isCapturing_);
				cecDelegate(this, ev);
			}
		}

		/// <summary>
		/// Copies the GPS message text before raising GpsDataEvent_.
		/// </summary>
		public void onGpsData(IntPtr message )
        {
            gpsMessage_ = Marshal.PtrToStringUni(message);
			if (gdecDelegate != null)
			{
				GpsEventArgs ev = new GpsEventArgs(gpsMessage_);
				gdecDelegate(this, ev);
			}
		}

		/// <summary>
		/// Copies the averaged GPS message text before raising GpsAveDataEvent_.
		/// </summary>
		public void onGpsAveData(IntPtr message )
        {
            gpsAveMessage_ = Marshal.PtrToStringUni(message);
			if (gadecDelegate != null)
			{
				GpsAveEventArgs ev = new GpsAveEventArgs(gpsAveMessage_);
				gadecDelegate(this, ev);
			}
		}
    }
}
