/*
 * Payload of the WM_COPYDATA message. Sequential layout keeps the fields in native order.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAVOVEX.Sign.Class
{
    /* WM_COPYDATA 메시지 데이터 */
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        /// <summary>
        /// Marshalled as an ANSI, zero-terminated char pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }
}
