using System;

/// <summary>
/// Native code invokes these delegates, so keep each registered instance referenced, or garbage
/// collection may reclaim it.
/// </summary>
public delegate void ErrorCallback(IntPtr message, short isFatal);

/// <summary>
/// GPSデータ取得開始/終了の通知
/// </summary>
public delegate void CapturingCallback(short isCapturing);

/// <summary>
/// リアルタイムGPSデータの通知
/// </summary>
public delegate void GpsDataCallback(IntPtr message);

/// <summary>
/// GPS平均データの通知
/// </summary>
public delegate void GpsAveDataCallback(IntPtr message);

/// <summary>
/// 測値完了の通知
/// </summary>
public delegate void MeasurementCompleteCallback(IntPtr capturedData);
