using System;

/// <summary>
/// Native code invokes these delegates, so keep each registered instance referenced, or garbage
/// collection may reclaim it.
/// </summary>
public delegate void ErrorCallback(IntPtr message, short isFatal);

/// <summary>
/// GPS„Éá„Éº„ÇøÂèñÂæóÈñãÂßã/ÁµÇ‰∫Ü„ÅÆÈÄöÁü•
/// </summary>
public delegate void CapturingCallback(short isCapturing);

/// <summary>
/// „É™„Ç¢„É´„Çø„Ç§„É†GPS„Éá„Éº„Çø„ÅÆÈÄöÁü•
/// </summary>
public delegate void GpsDataCallback(IntPtr message);

/// <summary>
/// GPSÂπ≥Âùá„Éá„Éº„Çø„ÅÆÈÄöÁü•
/// </summary>
public delegate void GpsAveDataCallback(IntPtr message);

/// <summary>
/// Ê∏¨ÂÄ§ÂÆå‰∫Ü„ÅÆÈÄöÁü•
/// </summary>
public delegate void MeasurementCompleteCallback(IntPtr capturedData);
