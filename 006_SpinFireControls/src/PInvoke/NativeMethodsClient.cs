using System;
using System.Runtime.InteropServices;

namespace SpinFire.Controls.PInvoke
{
    /// <summary>
    /// The 3Dconnexion 3D mouse driver interface as the graphics part calls it: initialization,
    /// client window registration, the application profile and the translation of window messages
    /// into motion and button events. The calls go to the driver's client library; without the
    /// driver (or without Windows) they fail with DllNotFoundException.
    /// </summary>
    public static class NativeMethodsClient
    {
        const string DriverLibrary = "siappdll.dll";

        public enum DriverStatus
        {
            Success = 0,
            Failed = 1,
            Uninitialized = 2,
            UnhandledEvent = 3,
            IsEvent = 4,
            NotEvent = 5,
            BadHandle = 6,
            DriverNotPresent = 7
        }

        public enum MessageType
        {
            None = 0,
            RotateParams = 1,
            ButtonPress = 2,
            ButtonRelease = 3,
            DeviceChange = 4
        }

        /// <summary>The device and profile buttons the program assigns.</summary>
        public enum ButtonType
        {
            ShowUITrigger = 0,
            CamFitBtn2,
            CamTopView,
            CamLeftView,
            CamRightView,
            CamFrontView,
            CamBottomView,
            CamBackView,
            CamRollLeft,
            CamRollRight,
            CamIso1View,
            TurnTable180,
            UserCommand1,
            UserCommand2,
            UserCommand3,
            UserCommand4,
            Toggle3DMouseMode,
            TogglePanMode,
            RotateLeft90,
            RotateRight90,
            RotateUp90,
            RotateDown90
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NativeMessage
        {
            public IntPtr WindowHandle;
            public int Message;
            public IntPtr WParam;
            public IntPtr LParam;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ProfileParams
        {
            public int ProfileKey;
            public int ClientWindow;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string ProfileName;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DriverParams
        {
            public int MajorVersion;
            public int MinorVersion;
            public int Build;
        }

        /// <summary>The header shared by every event the driver hands back.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MessageParams
        {
            public MessageType MessageType;
        }

        /// <summary>Translation x, y, z and rotation x, y, z of the cap.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MotionData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public double[] Values;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RotateParams3DConnexion
        {
            public MessageType MessageType;
            public MotionData Motion;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct ButtonEventData
        {
            public ButtonType Button;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct ButtonParams3DConnexion
        {
            public MessageType MessageType;
            public ButtonEventData ButtonEvent;
        }

        [DllImport(DriverLibrary)]
        public static extern DriverStatus InitializeDeviceSupport();

        [DllImport(DriverLibrary)]
        public static extern void AlertAppDriverDestroyed();

        [DllImport(DriverLibrary)]
        public static extern void InitializeProfileParams(ref ProfileParams parameters, int clientWindow);

        [DllImport(DriverLibrary, CharSet = CharSet.Unicode)]
        public static extern IntPtr RegisterClientWindow(string applicationName, int deviceId, IntPtr reserved, int mode, ref ProfileParams parameters);

        [DllImport(DriverLibrary)]
        public static extern DriverStatus UnregisterClientWindow(IntPtr deviceHandle);

        [DllImport(DriverLibrary)]
        public static extern DriverStatus GetDriverParams(ref DriverParams parameters);

        [DllImport(DriverLibrary)]
        public static extern DriverStatus GetProfileIntProperty(IntPtr deviceHandle, ButtonType button, ref int value);

        [DllImport(DriverLibrary)]
        public static extern DriverStatus SetProfileBoolProperty(IntPtr deviceHandle, ButtonType button, int value);

        [DllImport(DriverLibrary)]
        public static extern DriverStatus BeginProfileRebuild(IntPtr deviceHandle);

        [DllImport(DriverLibrary)]
        public static extern DriverStatus EndProfileRebuild(IntPtr deviceHandle);

        [DllImport(DriverLibrary)]
        public static extern void FillInMessage(ref NativeMessage message, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport(DriverLibrary)]
        public static extern DriverStatus OnInput(IntPtr deviceHandle, int mode, ref NativeMessage message, IntPtr eventData);
    }

    /// <summary>Reads native structures out of unmanaged memory.</summary>
    public static class MarshalHelper
    {
        public static T PtrToStructure<T>(IntPtr pointer) where T : struct
        {
            return (T)Marshal.PtrToStructure(pointer, typeof(T));
        }
    }
}
