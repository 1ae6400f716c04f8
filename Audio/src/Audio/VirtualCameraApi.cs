/*
 * Wraps a native 64-bit virtual camera library through P/Invoke. Most public methods pass their
 * arguments straight to one exported function and return its integer result, and the composite
 * methods below treat 0 as success. A manager handle from CreateCameraManager goes to nearly every
 * call. The lifecycle is create, init, open and start, then stop, close, uninit and free;
 * CreateInitializedCamera and DestroyCamera bundle these steps. Delegates let the native side
 * report transfer progress and completion.
 */
using System;
using System.Runtime.InteropServices;
using App;

namespace Audio;

public class VirtualCameraApi
{
	/// <summary>
	/// These type and mode values are passed through unchanged to the native calls; nothing here
	/// checks that they fit together.
	/// </summary>
	public static int DefaultDeviceType = 1;

	public static int AlternateDeviceType = 2;

	public static int DefaultCameraType = 1;

	public static int SecondaryCameraType = 2;

	public static int ThirdCameraType = 3;

	public static int PrimaryCaptureMode = 1;

	public static int SecondaryCaptureMode = 2;

	/// <summary>
	/// NoCaptureMode is the value CreateInitializedCamera passes for both modes in its Open call.
	/// </summary>
	public static int NoCaptureMode = 0;

	public static int VideoCaptureMode = 1;

	public static int AudioCaptureMode = 2;

	/// <summary>
	/// Every import uses stdcall and marshals strings as UTF-16 because of CharSet.Unicode. The DLL
	/// must be found on the search path at the first call, or DllNotFoundException is thrown. Each
	/// length argument is given alongside its string.
	/// </summary>
	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "RegisterGT")]
	private static extern int NativeRegister(string name, int nameLength, string code, int codeLength);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "NewCameraManagerInstance")]
	private static extern IntPtr NativeNewCameraManagerInstance(int deviceType, int cameraType);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "FreeCameraManagerInstance")]
	private static extern int NativeFreeCameraManagerInstance(IntPtr manager);

	/// <summary>
	/// The delegate is marshalled to a native function pointer; the pointer stays valid only while
	/// the managed delegate object is still referenced.
	/// </summary>
	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "SetCallbackOnVideoTransferProgress")]
	private static extern int NativeSetCallbackOnVideoTransferProgress(IntPtr manager, TransferProgressCallback callback);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "SetCallbackOnVideoTransferComplete")]
	private static extern int NativeSetCallbackOnVideoTransferComplete(IntPtr manager, TransferCompleteCallback callback);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "SetCallbackOnAudioTransferProgress")]
	private static extern int NativeSetCallbackOnAudioTransferProgress(IntPtr manager, TransferProgressCallback callback);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "SetCallbackOnAudioTransferComplete")]
	private static extern int NativeSetCallbackOnAudioTransferComplete(IntPtr manager, TransferCompleteCallback callback);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "Init")]
	private static extern int NativeInit(IntPtr manager);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "Uninit")]
	private static extern int NativeUninit(IntPtr manager);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "Open")]
	private static extern int NativeOpen(IntPtr manager, string primaryName, int primaryValue, string secondaryName, int secondaryValue);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "Close")]
	private static extern int NativeClose(IntPtr manager);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "Start")]
	private static extern int NativeStart(IntPtr manager, double offsetX, double offsetY, double width, double height);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "Stop")]
	private static extern int NativeStop(IntPtr manager);

	/// <summary>
	/// The double array is pinned during the call so the native side can fill it in place; count is
	/// passed as given, with no check against buffer.Length here.
	/// </summary>
	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ReadAudioDisplayData")]
	private static extern int NativeReadAudioDisplayData(IntPtr manager, double[] buffer, int count);

	/// <summary>
	/// The width, height and stride are written back through out parameters, and bufferSize is
	/// passed as given alongside the array.
	/// </summary>
	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ReadPreviewImageData")]
	private static extern int NativeReadPreviewImageData(IntPtr manager, out int width, out int height, out int stride, byte[] buffer, int bufferSize);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "GetVideoTransferStatus")]
	private static extern int NativeGetVideoTransferStatus(IntPtr manager);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "GetAudioTransferStatus")]
	private static extern int NativeGetAudioTransferStatus(IntPtr manager);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ClearVirtualDeviceBuffer")]
	private static extern int NativeClearVirtualDeviceBuffer();

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "SetScreenRecorderParameterCaptureType")]
	private static extern int NativeSetCaptureType(IntPtr manager, int captureType);

	/// <summary>
	/// A bool parameter is marshalled by default as a 4-byte Win32 BOOL.
	/// </summary>
	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "SetScreenRecorderParameterIsRecordMouse")]
	private static extern int NativeSetRecordMouse(IntPtr manager, bool recordMouse);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "SetAudioParameterEnableSoundEffect")]
	private static extern int NativeSetSoundEffectEnabled(IntPtr manager, bool enabled, string effect);

	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "SetVideoParameterEnableVideoEffect")]
	private static extern int NativeSetVideoEffectEnabled(IntPtr manager, bool enabled, string effect);

	/// <summary>
	/// The pts value is passed as a 64-bit integer.
	/// </summary>
	[DllImport("GTVirtualCameraDll_x64.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "SetVideoParameterAdjustmentPTS")]
	private static extern int NativeSetAdjustmentPts(IntPtr manager, long pts);

	/// <summary>
	/// Registration runs before every new manager, with an id and key taken from the string table.
	/// The register result is discarded, so the caller only sees the handle.
	/// </summary>
	public static IntPtr CreateCameraManager(int deviceType, int cameraType)
	{
		string appId = StringTable.GetString54();
		string appKey = StringTable.GetString68();
		// The lengths are counts of UTF-16 code units, matching how CharSet.Unicode marshals the
		// strings.
		NativeRegister(appId, appId.Length, appKey, appKey.Length);
		return NativeNewCameraManagerInstance(deviceType, cameraType);
	}

	public static int FreeCameraManager(IntPtr manager)
	{
		return NativeFreeCameraManagerInstance(manager);
	}

	/// <summary>
	/// The caller must keep a reference to the callback for as long as the manager may invoke it.
	/// Otherwise the garbage collector can reclaim the delegate while native code still holds the
	/// pointer.
	/// </summary>
	public static int SetVideoTransferProgressCallback(IntPtr manager, TransferProgressCallback callback)
	{
		return NativeSetCallbackOnVideoTransferProgress(manager, callback);
	}

	public static int SetVideoTransferCompleteCallback(IntPtr manager, TransferCompleteCallback callback)
	{
		return NativeSetCallbackOnVideoTransferComplete(manager, callback);
	}

	public static int SetAudioTransferProgressCallback(IntPtr manager, TransferProgressCallback callback)
	{
		return NativeSetCallbackOnAudioTransferProgress(manager, callback);
	}

	public static int SetAudioTransferCompleteCallback(IntPtr manager, TransferCompleteCallback callback)
	{
		return NativeSetCallbackOnAudioTransferComplete(manager, callback);
	}

	public static int InitializeCamera(IntPtr manager)
	{
		return NativeInit(manager);
	}

	public static int UninitializeCamera(IntPtr manager)
	{
		return NativeUninit(manager);
	}

	public static int OpenCamera(IntPtr manager, string primaryName, int primaryValue, string secondaryName, int secondaryValue)
	{
		return NativeOpen(manager, primaryName, primaryValue, secondaryName, secondaryValue);
	}

	public static int CloseCamera(IntPtr manager)
	{
		return NativeClose(manager);
	}

	public static int StartCamera(IntPtr manager, double offsetX, double offsetY, double width, double height)
	{
		return NativeStart(manager, offsetX, offsetY, width, height);
	}

	public static int StopCamera(IntPtr manager)
	{
		return NativeStop(manager);
	}

	public static int GetAudioDisplayData(IntPtr manager, double[] buffer, int count)
	{
		return NativeReadAudioDisplayData(manager, buffer, count);
	}

	public static int GetPreviewImageData(IntPtr manager, out int width, out int height, out int stride, byte[] buffer, int bufferSize)
	{
		return NativeReadPreviewImageData(manager, out width, out height, out stride, buffer, bufferSize);
	}

	public static int QueryVideoTransferStatus(IntPtr manager)
	{
		return NativeGetVideoTransferStatus(manager);
	}

	public static int QueryAudioTransferStatus(IntPtr manager)
	{
		return NativeGetAudioTransferStatus(manager);
	}

	/// <summary>
	/// This is the only wrapper that takes no manager handle.
	/// </summary>
	public static int ClearDeviceBuffer()
	{
		return NativeClearVirtualDeviceBuffer();
	}

	public static int SetCaptureType(IntPtr manager, int captureType)
	{
		return NativeSetCaptureType(manager, captureType);
	}

	public static int SetRecordMouse(IntPtr manager, bool recordMouse)
	{
		return NativeSetRecordMouse(manager, recordMouse);
	}

	public static int SetSoundEffectEnabled(IntPtr manager, bool enabled, string effect)
	{
		return NativeSetSoundEffectEnabled(manager, enabled, effect);
	}

	public static int SetVideoEffectEnabled(IntPtr manager, bool enabled, string effect)
	{
		return NativeSetVideoEffectEnabled(manager, enabled, effect);
	}

	public static int SetAdjustmentPts(IntPtr manager, long pts)
	{
		return NativeSetAdjustmentPts(manager, pts);
	}

	public static IntPtr CreateInitializedCamera()
	{
		IntPtr manager = CreateCameraManager(DefaultDeviceType, DefaultCameraType);
		// The && chain stops at the first nonzero result. For example, if InitializeCamera returns
		// 3, Open and Start never run. Open gets the GetString62 value for both names and
		// NoCaptureMode for both values, and Start gets a zero rectangle.
		if (InitializeCamera(manager) == 0 && OpenCamera(manager, StringTable.GetString62(), NoCaptureMode, StringTable.GetString62(), NoCaptureMode) == 0 && StartCamera(manager, 0.0, 0.0, 0.0, 0.0) == 0)
		{
			// The caller owns this handle and releases it with DestroyCamera.
			return manager;
		}
		// IntPtr.Zero means one of the steps failed. The steps that succeeded are undone and the
		// manager created above is freed.
		CloseCamera(manager);
		// Close, Uninit and Free run whichever step failed, and their return values are ignored.
		UninitializeCamera(manager);
		FreeCameraManager(manager);
		return IntPtr.Zero;
	}

	/// <summary>
	/// Tears the camera down in the reverse order of
	/// CreateInitializedCamera: stop, close, uninit, free.
	/// </summary>
	public static int DestroyCamera(IntPtr manager)
	{
		// The first nonzero code is returned and the later steps are skipped. For example, if
		// CloseCamera returns 5, UninitializeCamera and FreeCameraManager are never called, 5 is
		// returned, and the manager stays allocated.
		int num = 0;
		num = StopCamera(manager);
		if (num == 0)
		{
			num = CloseCamera(manager);
			if (num == 0)
			{
				num = UninitializeCamera(manager);
				if (num == 0)
				{
					num = FreeCameraManager(manager);
					if (num == 0)
					{
						return 0;
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// The StdCall attribute makes the native side call these delegates with the same convention as
	/// the imports. The current and total values are 64-bit.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.StdCall)]
	public delegate void TransferProgressCallback(int status, long current, long total);

	[UnmanagedFunctionPointer(CallingConvention.StdCall)]
	public delegate void TransferCompleteCallback(int status);
}
