/*
 * CameraControl wraps the native CameraDll.dll camera and decoder. CameraInit maps a device name
 * to a number, calls Init and, only when that returns 0, marks the camera ready and starts a
 * polling thread. The poller calls GetStatus every 300 ms and, on a decode, stops itself and
 * raises onDecode with the result bytes and code type. setPauseCamera clears the shared threadLive
 * flag and pauses the native camera on a separate thread; setResumeCamera resumes it and starts a
 * fresh poller. ReleaseCamera stops polling and frees the native camera.
 */
using System;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;

using Microsoft.WindowsCE.Forms;

namespace LorsaNo.UI.CameraDriver
{
    public class CameraControl
    {
        #region CameraComponent Members

        public const int MODE_NORMAL = 0;
        public const int MODE_FLIPVERT = 1;
        public const int MODE_FLIPHOR = 2;
        public const int MODE_AUTO = 5;
        private const int POWER_NAME = 1;

        public delegate void CallBackDelegate();
        /// <summary>
        /// callBackResult matches this signature; it can deliver decodes through the native
        /// callback instead of through polling.
        /// </summary>
        public delegate void CallBackResultDelegate(ref IntPtr result, ref int size, ref int codeType);

        /// <summary>
        /// Raised on a background thread, not on the UI thread; ThreadRequesting invokes it without
        /// a null check, so a handler must be attached before a decode arrives.
        /// </summary>
        public event DecodedMedia onDecode;

        /// <summary>
        /// Set true only after Init returns 0.
        /// </summary>
        public bool CAMERA_READY = false;
        UnmanagedType marshalType = UnmanagedType.FunctionPtr;

        [DllImport("CameraDll.dll")]
        public static extern int Init(IntPtr handle,
            int screenKey,
            int verNum,
            int DCD_type);

        [DllImport("CameraDll.dll")]
        public static extern int SetResultCallBack(CallBackResultDelegate callback);

        [DllImport("CameraDll.dll")]
        public static extern int SetCallBack(CallBackDelegate callback);

        [DllImport("CameraDll.dll")]
        public static extern int _ReleaseCamera();

        [DllImport("CameraDll.dll")]
        public static extern int _PauseCamera();

        [DllImport("CameraDll.dll")]
        public static extern int _ResumeCamera();

        [DllImport("CameraDll.dll")]
        public static extern int _SetNoDecode(bool value);

        [DllImport("CameraDll.dll")]
        public static extern int GetStatus([MarshalAs(UnmanagedType.Bool)]ref bool decoded, ref int codeType, out IntPtr bufferPtr);

        [DllImport("CameraDll.dll")]
        public static extern int _UpdateAllowedCodes(int allowedCodes);

        [DllImport("CameraDll.dll")]
        public static extern int _SetImageTurned(bool value, int w, int h);



        public enum DevicePowerState
        {
            Unspecified = -1, // as little power as possible
            D0, // on: full power, full functionality
            D1, // on: partial power, standby (used on pocket pc, when the screen is turned off)
            D2, // on: partial power, standby
            D3, // off: power standby (but receives events on CE signal, serial and pager devices)
            D4, // off: no power (use D3 instead, because of a lag bug on the pocket pc)
        }

        [DllImport("coredll.dll", SetLastError = true)]
        static extern int SetDevicePower(
            [MarshalAs(UnmanagedType.LPWStr)] string pvDevice,
            int dwDeviceFlags,
            DevicePowerState DeviceState);

        /// <summary>
        /// Used by BackLightControl to post synthetic key events.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern void keybd_event(byte bVirtualKey, byte bScanCode, Int32 dwFlags, Int32 dwExtraInfo);

        public void UpdateAllowedCodes(int codes)
        {
            _UpdateAllowedCodes(codes);
        }

        public void BackLightStart()
        {
        }

        /// <summary>
        /// Sends a pair of key events, then waits 5 seconds, for as long as backLightForceOn is
        /// true; CameraPause and ReleaseCamera clear the flag, so the loop ends within one sleep.
        /// </summary>
        public void BackLightControl()
        {

            while (backLightForceOn)
            {
                   //Wake up the device.
                   keybd_event(0x07, 0, 0x0001, 0);
                   keybd_event(0x07, 0, 0x0002, 0);
                   Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Flip the viewfinder vertically or horizontally(mirror)
        /// </summary>
        /// <param name="turned">true: turn, false: crancel</param>
        public void SetImageTurned(bool turned, int w, int h)
        {
            _SetImageTurned(turned, w, h);
        }

        public void SetNoDecode(bool value)
        {
            _SetNoDecode(value);
        }

        /// <summary>
        /// Names are compared in lower case, so "SGH-i900" gives 5; "pm300" and "hera11000" both
        /// give 1, and any unlisted name keeps 0. A non-zero Init result returns false with no
        /// thread started.
        /// </summary>
        public bool CameraInit(IntPtr hwnd, string devName, int DCD_type)
        {
            int devType = 0;
            if (devName.ToLower() == "pm300")
                devType = 1;
            if (devName.ToLower() == "pand100")
                devType = 2;
            if (devName.ToLower() == "hera11000")
                devType = 1;
            if (devName.ToLower() == "gene10000")
                devType = 0;
            if (devName.ToLower() == "sgh-i900")
                devType = 5;

            int result = Init(hwnd, devType, 1, DCD_type);

            if (result != 0) return false;
            else
            {
                CAMERA_READY = true;
                CreateCameraThread();
                return true;
            }
        }

        public Thread cameraThread = null;

        /// <summary>
        /// threadLive is set before Start so the new loop does not exit on its first check; each
        /// call creates a new Thread and overwrites cameraThread.
        /// </summary>
        public void CreateCameraThread()
        {
            tMainTStart = new ThreadStart(ThreadRequesting);
            cameraThread = new Thread(tMainTStart);
            threadLive = true;
            cameraThread.Start();
            this.BackLightStart();
        }

        public bool threadLive = false;
        ThreadStart tMainTStart = null;
        ThreadStart tDeviceBackLight = null;
        bool backLightForceOn = false;



        /// <summary>
        /// The loop stops as soon as threadLive is cleared, whether by a decode here or by pause or
        /// release; after one decode it exits, so a new poller is needed before the next scan.
        /// </summary>
        public void ThreadRequesting()  // collects results
        {
            bool decoded = false;
            int codeType = 0;
            IntPtr resultPtr;
            byte[] result = null;

            while (threadLive)
            {
                GetStatus(ref decoded, ref codeType, out resultPtr);
                

                if (decoded)
                {
                    // Cleared before the handler runs, so this pass, including the final 300 ms
                    // sleep, is the poller's last.
                    threadLive = false;
                    result = new byte[2 * 1024];
                    // A fixed 2048 bytes are always copied, whatever the length of the decoded
                    // data.
                    System.Runtime.InteropServices.Marshal.Copy(resultPtr, result, 0, (2048));
                    
                    decoded = false;

                    onDecode(result, codeType);
                }

                Thread.Sleep(300);
            }
        } // ThreadRequesting





        /// <summary>
        /// Copies size/2 bytes, e.g. size 40 gives a 20-byte message; exceptions from onDecode
        /// handlers are swallowed here.
        /// </summary>
        public void callBackResult(ref IntPtr result, ref int size, ref int codeType)
        {
            byte[] message = new byte[size / 2];
            Marshal.Copy(result, message, 0, size / 2);

            ASCIIEncoding encoder = new ASCIIEncoding();

            try
            {
                onDecode(message, codeType);
            }
            catch (Exception) { }
            message = null;
        }

        Thread thread = null;
        /// <summary>
        /// Clears threadLive so the poller ends after its current sleep, then runs CameraPause on a
        /// new thread so the caller returns at once; the previous pause thread is just forgotten.
        /// </summary>
        public void setPauseCamera()
        {
            ThreadStart tsPause = new ThreadStart(CameraPause);
            if (thread != null) thread = null;
            threadLive = false;
            thread = new Thread(tsPause);
            thread.Start();
        }

        /// <summary>
        /// Resumes the native camera first, then starts a new poller, since the old one exited when
        /// it was paused.
        /// </summary>
        public void setResumeCamera()
        {
            _ResumeCamera();

            CreateCameraThread();

            BackLightStart();
        }

        void CameraPause()
        {
            backLightForceOn = false;

            _PauseCamera();
        }


        /// <summary>
        /// Stops polling and the key loop by clearing their flags, and drops both thread
        /// references; threads already running are not joined.
        /// </summary>
        public void ReleaseCamera()
        {
            threadLive = false;
            cameraThread = null;
            _ReleaseCamera();
            backLightForceOn = false;
            thread = null;
        }

        int timerCount = 0;

       


        [DllImport("CameraDll.dll", CharSet = CharSet.Auto)]
        public static extern int ResizeCameraWindow();

        public void ResizeCamera()
        {
            ResizeCameraWindow();
        }

        #endregion


    }
}
