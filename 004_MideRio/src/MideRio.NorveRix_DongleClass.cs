/*
 * Wraps a COM object as a managed class whose methods have no managed bodies. Each extern call is
 * forwarded by the runtime to the object COM creates from the CLSID in the Guid attribute. The
 * class declares no fields, so any setting made by one call (port, baud rate, timeout, image size,
 * logging switch) can persist only inside the COM object and reach later calls from there. Results
 * come back either as a 16-bit short or as a string marshaled from a BSTR, and some names exist in
 * both shapes, such as SignComReqA2 (short, no arguments) and GetSignComReqA2 (string, with a
 * timeout). Events from _DKSNet_DongleEvents reach managed handlers through the
 * _DKSNet_DongleEvents_Event interface the class implements.
 */
namespace MideRio
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security.Permissions;

    /// <summary>
    /// ComImport with this Guid makes new NorveRix_DongleClass() ask COM for the object registered
    /// under that CLSID, so construction throws a COMException when no such class is registered on
    /// the machine. ClassInterfaceType.None exposes no class interface, so COM clients reach the
    /// members through _DKSNet_Dongle and NorveRix_Dongle. The TypeLibType flags only mark the type
    /// as creatable and as a control in metadata. The ComSourceInterfaces string names one source
    /// interface, followed by null characters because that attribute's string form separates names
    /// with nulls.
    /// </summary>
    [Guid("083E9506-4F78-4E7C-9A3C-F2A1CB8BC876"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), ComSourceInterfaces("MideRio._DKSNet_DongleEvents\0\0"), ComImport]
    public class NorveRix_DongleClass : _DKSNet_Dongle, NorveRix_Dongle, _DKSNet_DongleEvents_Event
    {
        /// <summary>
        /// Returns nothing, so the COM object reports no outcome for this call. baud_rate is an int
        /// while port_num is a short: a rate of 115200 is far above short's maximum of 32767 and
        /// could not be passed in a short at all.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void SetComPort(short port_num, int baud_rate);
        /// <summary>
        /// Takes no arguments, so any port or device setting it depends on can come only from state
        /// already held by the COM object, for example through an earlier SetComPort call. This
        /// declaration gives no meaning to particular short values.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern short SignComReqA0();
        /// <summary>
        /// Each msg argument is marshaled as its own BSTR. A null managed string crosses as a null
        /// BSTR rather than as a zero-length one, so null and empty are not interchangeable at this
        /// boundary.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern short SignComReqA1([MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4);
        /// <summary>
        /// The timeout is a short, limited to -32768..32767, and its unit is not stated here. Other
        /// members take timeouts as short (GetSignComReqA2, ReqSignDlg), int (SignComReqA7,
        /// SignComReqA8) or string (SignComReq52, SignComReq54, EncReaderComCard), so a value that
        /// suits one may need converting before it can be passed to another.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void SetReqSignTimeout(short timeouts);
        /// <summary>
        /// Returns a short and takes no timeout. GetSignComReqA2, with dispatch ID 13, takes a
        /// short timeout and returns a string instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern short SignComReqA2();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern short SignComReqAC();
        /// <summary>
        /// exp_flag, input_max_len and exp_period are shorts, so C# callers holding int values need
        /// an explicit cast such as (short)6, and nothing above 32767 can be expressed.
        /// GetPinComReqA3 takes these same seven arguments plus a short Timeout.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern short PinComReqA3([MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, short exp_flag, short input_max_len, short exp_period);
        /// <summary>
        /// Adds card_no and separate minimum and maximum lengths compared with PinComReqA3. The
        /// declaration does not enforce min_pwd_len &lt;= max_pwd_len, so any such check can happen
        /// only inside the COM object. PinComReqF2 and GetPinComReqA4 begin with this same
        /// eight-argument list.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern short PinComReqA4([MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, [MarshalAs(UnmanagedType.BStr)] string card_no, short min_pwd_len, short max_pwd_len, short exp_period);
        /// <summary>
        /// Takes the signature data as a base64 string and a destination path, and returns a short.
        /// SaveImageReSize takes the same two strings plus a short resize value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern short SaveImage([MarshalAs(UnmanagedType.BStr)] string base64_sign_data, [MarshalAs(UnmanagedType.BStr)] string file_path);
        /// <summary>
        /// Like SetMinSignPixel, this is a void setter, so the value is handed to the COM object
        /// with no status returned through this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void SetImageSize(short nValue);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void SetMinSignPixel(short nValue);
        /// <summary>
        /// The marshaler copies the returned BSTR into a managed string and frees the native copy.
        /// A null BSTR arrives as null, so callers must test for null as well as for an empty
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetSignComReqA2(short timeouts);
        /// <summary>
        /// Void, like SetComPort, so neither opening nor closing reports a result through its own
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void ClosePort();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern void EnableLogging();
        /// <summary>
        /// 0x10 is 16 and follows EnableLogging at 15. IDs here mix hex and decimal (20, 30, 40 …
        /// 90 are written in decimal). Checked one by one, they cover 1 through 94 exactly once,
        /// plus -552 for AboutBox.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x10)]
        public virtual extern void DisableLogging();
        /// <summary>
        /// Declared after DisableLogging but carries ID 12, between SetMinSignPixel (11) and
        /// GetSignComReqA2 (13). Late-bound callers find members by these IDs, not by declaration
        /// position, so moving a declaration changes nothing, while an ID that differs from the COM
        /// type's own would send calls to another member.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern short CheckPortAll(int baud_rate);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x11)]
        public virtual extern short CheckPort();
        /// <summary>
        /// Unique_Number is passed in as a BSTR and only a short comes back. Any data produced by
        /// the read is not returned through this signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x12)]
        public virtual extern short DongleCardRead([MarshalAs(UnmanagedType.BStr)] string Unique_Number);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x13)]
        public virtual extern short DongleCardReadCncl();
        /// <summary>
        /// type and Timeout are ints here, whereas SignComReq51 and SignComReq58 take type as a
        /// string and Timeout as an int. No conversion happens in this class, so the caller must
        /// match each method's own argument types.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern short SignComReqA8(int type, [MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, int Timeout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x15)]
        public virtual extern short SignComReqA7([MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, int Timeout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x16)]
        public virtual extern short SignComReqA9([MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, int Timeout);
        /// <summary>
        /// The printing members (InitPrint, LineFeed, CutPaper, OpenCashDrawer, PrintString,
        /// PrintBarCode and the PrintImage family) each return a short and take no port. Any device
        /// selection they rely on therefore lives in the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x17)]
        public virtual extern short InitPrint();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x18)]
        public virtual extern short LineFeed(short nCount);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x19)]
        public virtual extern short CutPaper();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x1a)]
        public virtual extern short OpenCashDrawer();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x1b)]
        public virtual extern short PrintString([MarshalAs(UnmanagedType.BStr)] string msg, short nFlag);
        /// <summary>
        /// PrintImage1 adds a short size and PrintImageExpand a short expandFlag, and all three
        /// share bmp_path and xcnt as their first arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x1c)]
        public virtual extern short PrintImage([MarshalAs(UnmanagedType.BStr)] string bmp_path, short xcnt);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x1d)]
        public virtual extern short PrintBarCode([MarshalAs(UnmanagedType.BStr)] string number);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(30)]
        public virtual extern short PrintImage1([MarshalAs(UnmanagedType.BStr)] string bmp_path, short xcnt, short size);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x1f)]
        public virtual extern short SaveImageReSize([MarshalAs(UnmanagedType.BStr)] string base64_sign_data, [MarshalAs(UnmanagedType.BStr)] string file_path, short resize);
        /// <summary>
        /// Takes comport and baudrate directly rather than relying on an earlier SetComPort call,
        /// and its Timeout is a short. ReqSignDlgGetSign takes no arguments, so whatever it returns
        /// can relate to this call only through state inside the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x20)]
        public virtual extern short ReqSignDlg(short comport, int baudrate, short Timeout, [MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x21)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ReqSignDlgGetSign();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetPinComReqA3([MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, short exp_flag, short input_max_len, short exp_period, short Timeout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x23)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetPinComReqA4([MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, [MarshalAs(UnmanagedType.BStr)] string card_no, short min_pwd_len, short max_pwd_len, short exp_period, short Timeout);
        /// <summary>
        /// type and randNum are strings, and Timeout is an int. SignComReq58 has exactly this
        /// parameter list under ID 75, so the two differ only in which COM member the dispatch ID
        /// selects.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x24)]
        public virtual extern short SignComReq51([MarshalAs(UnmanagedType.BStr)] string type, [MarshalAs(UnmanagedType.BStr)] string randNum, [MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, int Timeout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x25)]
        public virtual extern short SignComReqC3([MarshalAs(UnmanagedType.BStr)] string line, [MarshalAs(UnmanagedType.BStr)] string message1, [MarshalAs(UnmanagedType.BStr)] string message2, [MarshalAs(UnmanagedType.BStr)] string message3, [MarshalAs(UnmanagedType.BStr)] string message4, [MarshalAs(UnmanagedType.BStr)] string message5);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x26)]
        public virtual extern short SignComReqE0();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x27)]
        public virtual extern short SignComReqE2([MarshalAs(UnmanagedType.BStr)] string data);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(40)]
        public virtual extern short SignComReqE3([MarshalAs(UnmanagedType.BStr)] string data);
        /// <summary>
        /// All seven arguments are strings, including Timeout and the amounts, so numeric values
        /// must be formatted by the caller. Choices such as culture or decimal separators are
        /// therefore the caller's, since this declaration neither parses nor validates them.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x29)]
        public virtual extern short SignComReq54([MarshalAs(UnmanagedType.BStr)] string Timeout, [MarshalAs(UnmanagedType.BStr)] string localCode, [MarshalAs(UnmanagedType.BStr)] string localAmount, [MarshalAs(UnmanagedType.BStr)] string homeCode, [MarshalAs(UnmanagedType.BStr)] string homeAmount, [MarshalAs(UnmanagedType.BStr)] string currency, [MarshalAs(UnmanagedType.BStr)] string markup);
        /// <summary>
        /// The key crosses as a BSTR and this class keeps no copy, having no fields. Only the short
        /// result comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x2a)]
        public virtual extern short SetShareKey([MarshalAs(UnmanagedType.BStr)] string key);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x2b)]
        public virtual extern short PinComReqF2([MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, [MarshalAs(UnmanagedType.BStr)] string card_no, short min_pwd_len, short max_pwd_len, short exp_period);
        /// <summary>
        /// Same port and baudrate shape as SetComPort, but returns a short. SetComPortEncReaderSync
        /// and SetComPortEncPCPOS have the identical signature under IDs 46 and 52.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x2c)]
        public virtual extern short SetComPortEncReader(short port, int baudrate);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x2d)]
        public virtual extern short EncReaderComReq([MarshalAs(UnmanagedType.BStr)] string cmdID, [MarshalAs(UnmanagedType.BStr)] string hexData);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x2e)]
        public virtual extern short SetComPortEncReaderSync(short port, int baudrate);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x2f)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncReaderComInit([MarshalAs(UnmanagedType.BStr)] string year, [MarshalAs(UnmanagedType.BStr)] string cardDataType);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x30)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncReaderComCheck([MarshalAs(UnmanagedType.BStr)] string reader, [MarshalAs(UnmanagedType.BStr)] string type);
        /// <summary>
        /// Every argument, including amount and Timeout, is a string, and the result is a string.
        /// EncReaderComKeyinCardData takes the same last three arguments, with cardData in place of
        /// type.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x31)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncReaderComCard([MarshalAs(UnmanagedType.BStr)] string type, [MarshalAs(UnmanagedType.BStr)] string datetime, [MarshalAs(UnmanagedType.BStr)] string amount, [MarshalAs(UnmanagedType.BStr)] string Timeout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(50)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncReaderCom2ndGen([MarshalAs(UnmanagedType.BStr)] string datetime, [MarshalAs(UnmanagedType.BStr)] string amount, [MarshalAs(UnmanagedType.BStr)] string resCode, [MarshalAs(UnmanagedType.BStr)] string count, [MarshalAs(UnmanagedType.BStr)] string emvData);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x33)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncReaderComShareKey([MarshalAs(UnmanagedType.BStr)] string reader, [MarshalAs(UnmanagedType.BStr)] string datetime, [MarshalAs(UnmanagedType.BStr)] string filler);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x34)]
        public virtual extern short SetComPortEncPCPOS(short port, int baudrate);
        /// <summary>
        /// dataLen is an int passed apart from data, and lrc is a short. This declaration does not
        /// tie dataLen to data.Length, so the count sent is whatever the caller supplies.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x35)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncPCPOSWrite([MarshalAs(UnmanagedType.BStr)] string data, int dataLen, short lrc);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x36)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncPCPOSIsConn();
        /// <summary>
        /// Takes a short switch, while EnableLogging and DisableLogging take no arguments at all.
        /// The declaration does not say which short values enable or disable.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x37)]
        public virtual extern void DebugLog(short enabling);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x38)]
        public virtual extern short SignComReq52([MarshalAs(UnmanagedType.BStr)] string type, [MarshalAs(UnmanagedType.BStr)] string Timeout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x39)]
        public virtual extern short SignComReqA5([MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, int viewTime);
        /// <summary>
        /// Takes a file path and returns a short. FirmwareUpdateCancel takes no arguments, so it
        /// can act on an update in progress only through state held by the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x3a)]
        public virtual extern short FirmwareUpdate([MarshalAs(UnmanagedType.BStr)] string path);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x3b)]
        public virtual extern short FirmwareUpdateCancel();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(60)]
        public virtual extern short SignComReq55(short playNumber);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x3d)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ReqCatID();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x3e)]
        public virtual extern short PinComReqA4Nice([MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, short min_len, short max_len, short display_time);
        /// <summary>
        /// length is a short, so it cannot describe more than 32767 units. TMoneyCommTimeout adds a
        /// short Timeout under the same limit.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x3f)]
        public virtual extern short TMoneyComm([MarshalAs(UnmanagedType.BStr)] string data, short length);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x40)]
        public virtual extern short TMoneyCommTimeout([MarshalAs(UnmanagedType.BStr)] string data, short length, short Timeout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x41)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncPCPOSIsConn_PC();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x42)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ReqCatID_PC();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x43)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncPCPOSRcvACK();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x44)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncPCPOSChkLastDeal([MarshalAs(UnmanagedType.BStr)] string data);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x45)]
        public virtual extern void ClearScreen();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(70)]
        public virtual extern void SetScreenMode(short psnFlag);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x47)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetScreenSignData();
        /// <summary>
        /// Takes a path and returns a string. SetSignImageScreen, two IDs later, takes psnFlag plus
        /// a string named bmpData, and both flag arguments are shorts.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x48)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string NORVERIX_MAKE_FROM_BMPPATH([MarshalAs(UnmanagedType.BStr)] string bmpPath);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x49)]
        public virtual extern short SetSignImageScreen(short psnFlag, [MarshalAs(UnmanagedType.BStr)] string bmpData);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x4a)]
        public virtual extern short GetCUPFlag();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x4b)]
        public virtual extern short SignComReq58([MarshalAs(UnmanagedType.BStr)] string type, [MarshalAs(UnmanagedType.BStr)] string randNum, [MarshalAs(UnmanagedType.BStr)] string msg1, [MarshalAs(UnmanagedType.BStr)] string msg2, [MarshalAs(UnmanagedType.BStr)] string msg3, [MarshalAs(UnmanagedType.BStr)] string msg4, int Timeout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x4c)]
        public virtual extern short SignComReq57([MarshalAs(UnmanagedType.BStr)] string line, [MarshalAs(UnmanagedType.BStr)] string message1, [MarshalAs(UnmanagedType.BStr)] string message2, [MarshalAs(UnmanagedType.BStr)] string message3);
        /// <summary>
        /// Both this and DecodingBase64 take the data as a BSTR plus an int len supplied by the
        /// caller. len is not derived from data by this declaration.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x4d)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncodingBase64([MarshalAs(UnmanagedType.BStr)] string data, int len);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x4e)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string DecodingBase64([MarshalAs(UnmanagedType.BStr)] string data, int len);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x4f)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string DecryptPwdCardNo([MarshalAs(UnmanagedType.BStr)] string data, [MarshalAs(UnmanagedType.BStr)] string key);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x50)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncReaderComKeyinCardData([MarshalAs(UnmanagedType.BStr)] string cardData, [MarshalAs(UnmanagedType.BStr)] string datetime, [MarshalAs(UnmanagedType.BStr)] string amount, [MarshalAs(UnmanagedType.BStr)] string Timeout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x51)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncReaderComCashIC([MarshalAs(UnmanagedType.BStr)] string datetime, [MarshalAs(UnmanagedType.BStr)] string amount, [MarshalAs(UnmanagedType.BStr)] string Timeout, [MarshalAs(UnmanagedType.BStr)] string password);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x52)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncReaderComCardKind();
        /// <summary>
        /// ip and the int port are passed on each call, and requestTelegramLength is given
        /// separately from requestTelegram. SELMELORGetSignData takes no arguments, so any tie to a
        /// preceding approval exists only inside the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x53)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SELMELORApproval([MarshalAs(UnmanagedType.BStr)] string ip, int port, [MarshalAs(UnmanagedType.BStr)] string requestTelegram, int requestTelegramLength, int option);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x54)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SELMELORGetSignData();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x55)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SELMELORPointCardRead(int selmelorPort);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x56)]
        public virtual extern short DeleteSignImage([MarshalAs(UnmanagedType.BStr)] string bmp_path);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x57)]
        public virtual extern short PrintImageExpand([MarshalAs(UnmanagedType.BStr)] string bmp_path, short xcnt, short expandFlag);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x58)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCatSignData();
        /// <summary>
        /// The handle is declared as a 32-bit int, so a managed IntPtr must be converted before the
        /// call. IntPtr.ToInt32 throws OverflowException when the value does not fit in 32 bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x59)]
        public virtual extern short SetWindowHandle(int window);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(90)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncPCPOSChkLastDeal_V1([MarshalAs(UnmanagedType.BStr)] string data);
        /// <summary>
        /// Same int baud_rate signature as CheckPortAll (ID 12). This member and
        /// CheckPortAll_CAT_V1 are told apart only by IDs 91 and 92.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x5b)]
        public virtual extern short CheckPortAll_CAT_V3(int baud_rate);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x5c)]
        public virtual extern short CheckPortAll_CAT_V1(int baud_rate);
        /// <summary>
        /// commandID and data are strings, while dataLen and Timeout are shorts, so lengths above
        /// 32767 cannot be expressed.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x5d)]
        public virtual extern short PrepaidCardReq([MarshalAs(UnmanagedType.BStr)] string commandID, [MarshalAs(UnmanagedType.BStr)] string data, short dataLen, short Timeout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0x5e)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncReaderComCardStatus();
        /// <summary>
        /// -552 is the dispatch ID reserved in OLE automation for an About box. That is why it is
        /// negative and sits outside the 1 to 94 run used by every other member.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-552)]
        public virtual extern void AboutBox();
    }
}
