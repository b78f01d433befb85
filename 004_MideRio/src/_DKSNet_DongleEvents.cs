/*
 * Declares the callback contract through which a COM dongle component reports events to managed
 * code, along with one delegate for each callback that repeats its parameter list. The interface
 * is imported and dispatch-based, so the COM side calls each method by its DispId through
 * IDispatch. That number, not the method name or its place in the declaration, decides which
 * method receives a call. Every string argument crosses as a BSTR and arrives as a managed string;
 * the only other values are int lengths and one short error code. The delegates are hidden from
 * COM and serve only as managed handler types. The file holds only declarations and keeps no
 * state.
 */
namespace MideRio {
    using System;
    
    
    /// <summary>이 인터페이스는 RCW(래퍼) 생성에 의해 &apos;NorveRix_Dongle 1.0 Type Library&apos;의 &apos;_DKSNet_DongleEvents&apos; COM 소스 인터페이스에서 가져온 것입니다.</summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("A6E5B3F2-8A8B-497F-8452-0E6A21D500F0")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DKSNet_DongleEvents {
        
        /// <summary>
        /// DispId 1 is the number the COM source passes to IDispatch::Invoke for this callback, and
        /// the runtime routes the call here by that number. Renaming the method changes nothing,
        /// but changing the id would send this call to another method or to none.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void OnRecvSignData([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// This has the same shape as the DispId 1 callback but is bound to id 2. Because the two
        /// signatures are identical, swapping their ids would still compile and marshal without
        /// error, while each payload would reach the other method.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void OnRecvPinData([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// Id 3 carries no arguments, so the call itself is the whole message; an implementation
        /// learns only that the event fired.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void OnDiscUsb();

        /// <summary>
        /// Id 4 takes one string; the matching delegate declared below repeats this signature, so a
        /// change to one declaration needs the same change to the other to keep them in step.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        void OnDongleCardData([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// Id 5 names its parameter cardnum rather than data; the parameter name takes no part in
        /// choosing the method, which is decided by the DispId alone.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void OnReadMSR([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cardnum);

        /// <summary>
        /// Id 6 has the same single-string shape as ids 1, 2, 4 and 5, so only the number on this
        /// attribute keeps its payload separate from theirs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void OnTerminalReadMSR([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// Id 7 delivers one string in the parameter named lien; its delegate below uses the same
        /// name and type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        void OnRecvLineTouch([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lien);

        /// <summary>
        /// Ids 8, 9 and 10 on this method and the next two share one signature, a single BSTR
        /// string, so each is told apart only by its DispId.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void OnRecvF0([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// Id 9 follows the same single-string pattern as id 8 above.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void OnRecvF2([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// Id 10 closes the run of three consecutive single-string callbacks that starts at id 8.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void OnRecvF3([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// Id 11 receives one string; it sits between the F-series ids and the argument-free id 12.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void OnRecv51([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// Id 12 takes no arguments, like id 3, so a handler gets only the notification.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        void OnRecvBC();

        /// <summary>
        /// Id 13 has the same single-string form as id 11, and the two are distinguished only by
        /// their ids.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void OnRecv54([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// Id 14 passes three strings in the order cmdID, errCode, data. All three are strings, so
        /// reordering them here or in the delegate would not raise a marshaling error but would
        /// silently shift the values between parameters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void OnRecvEncReader(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cmdID, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string errCode, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// Id 15 is the widest callback, with seven string arguments from resCode through
        /// noEncCardNo. Since every one is a string, the declared order is the only thing that ties
        /// each incoming value to its parameter, and this interface and its delegate must list them
        /// identically.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        void OnRecvEncReaderCard(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string resCode, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cardType, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string count, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string reader, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string encData, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string encCardNo, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string noEncCardNo);

        /// <summary>
        /// Ids 16 and 17 on this method and the next are argument-free calls that carry no payload.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        void OnRecvEncReaderInsert();

        /// <summary>
        /// Id 17 is the argument-free counterpart to id 16 just above.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        void OnRecvEncReaderRemove();

        /// <summary>
        /// Id 18 delivers two strings, resCode then printData, matched by position to this
        /// parameter order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        void OnRecvEncReader2ndGen(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string resCode, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string printData);

        /// <summary>
        /// Id 19 ends with dataLen, a 32-bit int passed as a separate argument. Nothing in this
        /// declaration relates it to the length of the data string, so the two values arrive
        /// independently.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        void OnRecvEncPCPOS(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string errCode, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data, 
                    int dataLen);

        /// <summary>
        /// Id 20 returns to the single-string form used by ids 11 and 13; DispIds in this interface
        /// are declared in ascending order even where the signatures repeat.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        void OnRecv52([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);

        /// <summary>
        /// Id 21 declares errCode as short, so the value is a 16-bit signed integer in the range
        /// −32768 to 32767, unlike the int lengths used by other callbacks.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        void OnRecvFirmwareUpdate(short errCode);

        /// <summary>
        /// Id 22 takes commandID, resultCode and data as strings, then dataLength as an int. The
        /// three leading strings depend on declaration order to reach the right parameters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        void OnRecvTMoney(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string commandID, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string resultCode, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data, 
                    int dataLength);

        /// <summary>
        /// Id 23 passes data first and reader second, both strings, so their order is fixed by
        /// position alone.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        void OnRecvEncReaderCashIC(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string reader);

        /// <summary>
        /// Id 24 delivers cardKind then bankAccount, two strings bound in this order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        void OnRecvEncReaderCardKind(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cardKind, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bankAccount);

        /// <summary>
        /// Id 25 puts errCode ahead of commandID, resultCode and data, then ends with the int
        /// dataLen. That order differs from id 22, so the two callbacks cannot share one handler
        /// signature.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        void OnRecvPrepaidCard(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string errCode, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string commandID, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string resultCode, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data, 
                    int dataLen);

        /// <summary>
        /// Id 26, with resCode and data, is the highest id, so the interface covers DispIds 1
        /// through 26 with no gaps.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        void OnRecvEncReaderCardStatus(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string resCode, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    }
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnDiscUsb에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnDiscUsbEventHandler();
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnDongleCardData에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnDongleCardDataEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnReadMSR에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnReadMSREventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cardnum);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecv51에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecv51EventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecv52에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecv52EventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecv54에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecv54EventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvBC에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvBCEventHandler();
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvEncPCPOS에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvEncPCPOSEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string errCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data, int dataLen);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvEncReader2ndGen에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvEncReader2ndGenEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string resCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string printData);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvEncReaderCard에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderCardEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string resCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cardType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string count, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string reader, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string encData, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string encCardNo, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string noEncCardNo);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvEncReaderCardKind에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderCardKindEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cardKind, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bankAccount);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvEncReaderCardStatus에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderCardStatusEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string resCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvEncReaderCashIC에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderCashICEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string reader);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvEncReader에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cmdID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string errCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvEncReaderInsert에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderInsertEventHandler();
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvEncReaderRemove에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderRemoveEventHandler();
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvF0에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvF0EventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvF2에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvF2EventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvF3에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvF3EventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvFirmwareUpdate에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvFirmwareUpdateEventHandler(short errCode);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvLineTouch에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvLineTouchEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lien);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvPinData에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvPinDataEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvPrepaidCard에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvPrepaidCardEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string errCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string commandID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string resultCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data, int dataLen);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvSignData에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvSignDataEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnRecvTMoney에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnRecvTMoneyEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string commandID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string resultCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data, int dataLength);
    
    /// <summary>
    /// MideRio._DKSNet_DongleEvents.OnTerminalReadMSR에 대한 이벤트 소스 인터페이스입니다.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DKSNet_DongleEvents_OnTerminalReadMSREventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
}
