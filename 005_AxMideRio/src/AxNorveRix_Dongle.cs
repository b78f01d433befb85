/*
 * Hosts a COM control in Windows Forms and exposes its methods and events as ordinary .NET
 * members. AxHost creates the COM object from the CLSID passed to the base constructor,
 * AttachInterfaces casts it to MideRio._DKSNet_Dongle and stores it in ocx, and CreateSink
 * connects an event multicaster to the control's _DKSNet_DongleEvents connection point. Every
 * public method checks ocx and throws InvalidActiveXStateException while it is null; otherwise it
 * forwards its arguments unchanged and returns the control's result unchanged. Notifications
 * travel the other way through the multicaster, and the internal RaiseOnOn methods re-raise them
 * to subscribers of the matching event. DetachSink releases the connection point during teardown.
 */
using System;
using System.Windows.Forms;
using MideRio;
using System.ComponentModel;

namespace AxMideRio
{
	/// <summary>
	/// Summary description for AxNorveRix_Dongle.
	/// </summary>
	[DesignTimeVisible(true), DefaultEvent("OnRecvSignData"), AxHost.ClsidAttribute("{083e9506-4f78-4e7c-9a3c-f2a1cb8bc876}")]
	public class AxNorveRix_Dongle : AxHost
	{
		/// <summary>
		/// Typed handle to the running control, null until AttachInterfaces succeeds. Every
		/// forwarding method tests it first, so it is the only gate between callers and the COM
		/// object.
		/// </summary>
		private MideRio._DKSNet_Dongle ocx = null;
	    /// <summary>
	    /// Sink object built in CreateSink and given this instance, so it can call back into this
	    /// control. Holding it in a field keeps it referenced for as long as the connection lasts.
	    /// </summary>
	    private AxNorveRix_DongleEventMulticaster eventMulticaster = null;
		/// <summary>
		/// Registration returned when the sink is attached to the connection point; DetachSink
		/// disconnects it. It stays null if CreateSink fails before the cookie is created.
		/// </summary>
		private AxHost.ConnectionPointCookie cookie = null;

		/// <summary>
		/// The string given to AxHost is the same CLSID as in ClsidAttribute, and AxHost uses it to
		/// create the COM object. A different value would load a different control, and the cast in
		/// AttachInterfaces would then fail.
		/// </summary>
		public AxNorveRix_Dongle() : base("083e9506-4f78-4e7c-9a3c-f2a1cb8bc876")
		{
			// Registers AboutBox as the handler for the About command that AxHost offers in design
			// tools. Because AboutBox needs ocx, that command throws until the control has been
			// attached.
			SetAboutBoxDelegate(new AxHost.AboutBoxDelegate(AboutBox));
		}



		/// <summary>
		/// Twenty-six events follow, and each has a matching internal RaiseOnOn method further
		/// down. Handlers receive exactly the sender and argument object passed to that method;
		/// this class builds no arguments of its own.
		/// </summary>
		public event AxMideRio._DKSNet_DongleEvents_OnRecvSignDataEventHandler OnRecvSignData;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvPinDataEventHandler OnRecvPinData;
  
		/// <summary>
		/// OnDiscUsb uses the plain EventHandler and carries no payload. OnRecvBC,
		/// OnRecvEncReaderInsert and OnRecvEncReaderRemove are the other three events of this kind.
		/// </summary>
		public event System.EventHandler OnDiscUsb;
  
		public event AxMideRio._DKSNet_DongleEvents_OnDongleCardDataEventHandler OnDongleCardData;
  
		public event AxMideRio._DKSNet_DongleEvents_OnReadMSREventHandler OnReadMSR;
  
		public event AxMideRio._DKSNet_DongleEvents_OnTerminalReadMSREventHandler OnTerminalReadMSR;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvLineTouchEventHandler OnRecvLineTouch;
  
		/// <summary>
		/// OnRecvF0, OnRecvF2 and OnRecvF3 each have their own delegate and argument type, so one
		/// handler method cannot be attached to all three.
		/// </summary>
		public event AxMideRio._DKSNet_DongleEvents_OnRecvF0EventHandler OnRecvF0;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvF2EventHandler OnRecvF2;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvF3EventHandler OnRecvF3;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecv51EventHandler OnRecv51;
  
		public event System.EventHandler OnRecvBC;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecv54EventHandler OnRecv54;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvEncReaderEventHandler OnRecvEncReader;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvEncReaderCardEventHandler OnRecvEncReaderCard;
  
		/// <summary>
		/// Insert and Remove are separate parameterless events. A subscriber attached to only one
		/// of them learns nothing about the other.
		/// </summary>
		public event System.EventHandler OnRecvEncReaderInsert;
  
		public event System.EventHandler OnRecvEncReaderRemove;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvEncReader2ndGenEventHandler OnRecvEncReader2ndGen;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvEncPCPOSEventHandler OnRecvEncPCPOS;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecv52EventHandler OnRecv52;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvFirmwareUpdateEventHandler OnRecvFirmwareUpdate;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvTMoneyEventHandler OnRecvTMoney;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvEncReaderCashICEventHandler OnRecvEncReaderCashIC;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvEncReaderCardKindEventHandler OnRecvEncReaderCardKind;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvPrepaidCardEventHandler OnRecvPrepaidCard;
  
		public event AxMideRio._DKSNet_DongleEvents_OnRecvEncReaderCardStatusEventHandler OnRecvEncReaderCardStatus;

		/// <summary>
		/// Like every public method in this class, it refuses to run when ocx is null and otherwise
		/// hands its argument straight to the control. The short it returns is the control's own
		/// status, with no interpretation added here.
		/// </summary>
		public virtual short DeleteSignImage(string bmp_path)
		{
			// ocx is null before AttachInterfaces has run, or after its cast failed, because that
			// method swallows the exception. The exception names this member and marks the failed
			// access as a method call.
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("DeleteSignImage", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			// The path is forwarded exactly as given; no check for existence or format happens on
			// this side.
			short returnValue = ocx.DeleteSignImage(bmp_path);
			return returnValue;
		}

		/// <summary>
		/// Arguments go to the control in the same order they are declared here. xcnt and
		/// expandFlag are shorts, so int values must be cast first: in unchecked code (short)40000
		/// becomes -25536 before the control sees it.
		/// </summary>
		public virtual short PrintImageExpand(string bmp_path, short xcnt, short expandFlag)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("PrintImageExpand", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.PrintImageExpand(bmp_path, xcnt, expandFlag);
			return returnValue;
		}

		/// <summary>
		/// Returns whatever string the control produces. Nothing here checks it for null or parses
		/// its content.
		/// </summary>
		public virtual string GetCatSignData()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("GetCatSignData", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.GetCatSignData();
			return returnValue;
		}

		/// <summary>
		/// The window handle is taken as a 32-bit int. In a 64-bit process IntPtr.ToInt32 throws
		/// OverflowException for values outside the int range, so callers converting a Handle need
		/// to deal with that before calling.
		/// </summary>
		public virtual short SetWindowHandle(int window)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetWindowHandle", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SetWindowHandle(window);
			return returnValue;
		}

		/// <summary>
		/// Has the same shape as EncPCPOSChkLastDeal further down, a string in and a string out.
		/// The two differ only in which member of the control they call.
		/// </summary>
		public virtual string EncPCPOSChkLastDeal_V1(string data)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncPCPOSChkLastDeal_V1", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncPCPOSChkLastDeal_V1(data);
			return returnValue;
		}

		/// <summary>
		/// CheckPortAll_CAT_V3, CheckPortAll_CAT_V1 and CheckPortAll share one shape, an int baud
		/// rate in and a short status out. Which control member runs depends only on which of them
		/// is called.
		/// </summary>
		public virtual short CheckPortAll_CAT_V3(int baud_rate)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("CheckPortAll_CAT_V3", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.CheckPortAll_CAT_V3(baud_rate);
			return returnValue;
		}

		public virtual short CheckPortAll_CAT_V1(int baud_rate)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("CheckPortAll_CAT_V1", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.CheckPortAll_CAT_V1(baud_rate);
			return returnValue;
		}

		/// <summary>
		/// dataLen travels separately from data and is never compared with data.Length here, so any
		/// mismatch reaches the control unchanged. The timeout is a short, so values above 32767
		/// must be cast by the caller and wrap around.
		/// </summary>
		public virtual short PrepaidCardReq(string commandID, string data, short dataLen, short timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("PrepaidCardReq", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.PrepaidCardReq(commandID, data, dataLen, timeout);
			return returnValue;
		}

		/// <summary>
		/// Parameterless query whose string result is passed back as is.
		/// </summary>
		public virtual string EncReaderComCardStatus()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncReaderComCardStatus", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncReaderComCardStatus();
			return returnValue;
		}

		/// <summary>
		/// This is also the target of the delegate registered in the constructor, so the
		/// design-time About command goes through the same null guard.
		/// </summary>
		public virtual void AboutBox()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("AboutBox", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.AboutBox();
		}

		/// <summary>
		/// Returns void, so this call gives no status back. The port number is a short and the baud
		/// rate an int, matching the control's interface.
		/// </summary>
		public virtual void SetComPort(short port_num, int baud_rate)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetComPort", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.SetComPort(port_num, baud_rate);
		}

		/// <summary>
		/// Parameterless request whose short result is the only feedback at call time. Anything the
		/// control reports later as a COM event reaches callers only through the events above.
		/// </summary>
		public virtual short SignComReqA0()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqA0", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqA0();
			return returnValue;
		}

		/// <summary>
		/// The four message strings are passed by position. Nothing here labels or validates them,
		/// so swapping two arguments changes what the control receives.
		/// </summary>
		public virtual short SignComReqA1(string msg1, string msg2, string msg3, string msg4)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqA1", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqA1(msg1, msg2, msg3, msg4);
			return returnValue;
		}

		/// <summary>
		/// No copy of the timeout is kept here, and this class offers no way to read it back.
		/// </summary>
		public virtual void SetReqSignTimeout(short timeouts)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetReqSignTimeout", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.SetReqSignTimeout(timeouts);
		}

		/// <summary>
		/// Parameterless request that returns the control's short result unchanged.
		/// </summary>
		public virtual short SignComReqA2()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqA2", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqA2();
			return returnValue;
		}

		/// <summary>
		/// Same pattern as the other parameterless requests: null guard, forward, return.
		/// </summary>
		public virtual short SignComReqAC()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqAC", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqAC();
			return returnValue;
		}

		/// <summary>
		/// Forwards four messages and three short options in declared order. None of the shorts is
		/// range-checked on this side.
		/// </summary>
		public virtual short PinComReqA3(string msg1, string msg2, string msg3, string msg4, short exp_flag, short input_max_len, short exp_period)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("PinComReqA3", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.PinComReqA3(msg1, msg2, msg3, msg4, exp_flag, input_max_len, exp_period);
			return returnValue;
		}

		/// <summary>
		/// Takes card_no along with the minimum and maximum lengths. Nothing here checks that
		/// min_pwd_len is no greater than max_pwd_len.
		/// </summary>
		public virtual short PinComReqA4(string msg1, string msg2, string msg3, string msg4, string card_no, short min_pwd_len, short max_pwd_len, short exp_period)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("PinComReqA4", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.PinComReqA4(msg1, msg2, msg3, msg4, card_no, min_pwd_len, max_pwd_len, exp_period);
			return returnValue;
		}

		/// <summary>
		/// The first parameter is named as base64 data, but nothing here decodes or validates it;
		/// the control receives the raw string and the target path.
		/// </summary>
		public virtual short SaveImage(string base64_sign_data, string file_path)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SaveImage", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SaveImage(base64_sign_data, file_path);
			return returnValue;
		}

		/// <summary>
		/// A void setter, so the value is stored only inside the control and no status comes back.
		/// </summary>
		public virtual void SetImageSize(short nValue)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetImageSize", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.SetImageSize(nValue);
		}

		/// <summary>
		/// A void setter like SetImageSize. Its short argument is forwarded without a range check.
		/// </summary>
		public virtual void SetMinSignPixel(short nValue)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetMinSignPixel", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.SetMinSignPixel(nValue);
		}

		/// <summary>
		/// Unlike SignComReqA2, this takes a timeout and returns a string rather than a short
		/// status.
		/// </summary>
		public virtual string GetSignComReqA2(short timeouts)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("GetSignComReqA2", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.GetSignComReqA2(timeouts);
			return returnValue;
		}

		/// <summary>
		/// Only asks the control to close. ocx stays assigned, so later calls still pass the null
		/// guard and reach the control.
		/// </summary>
		public virtual void ClosePort()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("ClosePort", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.ClosePort();
		}

		/// <summary>
		/// EnableLogging and DisableLogging form a parameterless pair. DebugLog further down takes
		/// a short flag instead.
		/// </summary>
		public virtual void EnableLogging()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EnableLogging", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.EnableLogging();
		}

		/// <summary>
		/// Same guard and pass-through as EnableLogging, with no state kept in this class.
		/// </summary>
		public virtual void DisableLogging()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("DisableLogging", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.DisableLogging();
		}

		/// <summary>
		/// Unsuffixed member of the CheckPortAll family; the baud rate is an int.
		/// </summary>
		public virtual short CheckPortAll(int baud_rate)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("CheckPortAll", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.CheckPortAll(baud_rate);
			return returnValue;
		}

		/// <summary>
		/// Takes no baud rate, so it relies on whatever settings the control already holds.
		/// </summary>
		public virtual short CheckPort()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("CheckPort", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.CheckPort();
			return returnValue;
		}

		/// <summary>
		/// The identifier string is forwarded unchanged. DongleCardReadCncl below is the matching
		/// parameterless call.
		/// </summary>
		public virtual short DongleCardRead(string unique_Number)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("DongleCardRead", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.DongleCardRead(unique_Number);
			return returnValue;
		}

		/// <summary>
		/// Parameterless counterpart of DongleCardRead; its short result is returned unchanged.
		/// </summary>
		public virtual short DongleCardReadCncl()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("DongleCardReadCncl", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.DongleCardReadCncl();
			return returnValue;
		}

		/// <summary>
		/// type and timeout are ints here, while other requests take timeouts as shorts or strings.
		/// Callers must match each signature, since no conversion happens in between.
		/// </summary>
		public virtual short SignComReqA8(int type, string msg1, string msg2, string msg3, string msg4, int timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqA8", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqA8(type, msg1, msg2, msg3, msg4, timeout);
			return returnValue;
		}

		/// <summary>
		/// Four messages plus an int timeout. The same shape is used by SignComReqA9.
		/// </summary>
		public virtual short SignComReqA7(string msg1, string msg2, string msg3, string msg4, int timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqA7", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqA7(msg1, msg2, msg3, msg4, timeout);
			return returnValue;
		}

		/// <summary>
		/// Identical signature to SignComReqA7; only the control member called differs.
		/// </summary>
		public virtual short SignComReqA9(string msg1, string msg2, string msg3, string msg4, int timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqA9", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqA9(msg1, msg2, msg3, msg4, timeout);
			return returnValue;
		}

		/// <summary>
		/// Parameterless call that returns the control's short status.
		/// </summary>
		public virtual short InitPrint()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("InitPrint", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.InitPrint();
			return returnValue;
		}

		/// <summary>
		/// nCount is a short. A count computed as an int must be cast, and in unchecked code 70000
		/// wraps to 4464 on the way in.
		/// </summary>
		public virtual short LineFeed(short nCount)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("LineFeed", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.LineFeed(nCount);
			return returnValue;
		}

		/// <summary>
		/// Parameterless and returns a short, like InitPrint.
		/// </summary>
		public virtual short CutPaper()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("CutPaper", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.CutPaper();
			return returnValue;
		}

		/// <summary>
		/// Same guard-and-forward pattern as the other parameterless calls.
		/// </summary>
		public virtual short OpenCashDrawer()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("OpenCashDrawer", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.OpenCashDrawer();
			return returnValue;
		}

		/// <summary>
		/// The text and the flag are passed unchanged. Nothing here encodes or splits the string.
		/// </summary>
		public virtual short PrintString(string msg, short nFlag)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("PrintString", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.PrintString(msg, nFlag);
			return returnValue;
		}

		/// <summary>
		/// Two-argument form. PrintImage1 and PrintImageExpand add a third short argument.
		/// </summary>
		public virtual short PrintImage(string bmp_path, short xcnt)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("PrintImage", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.PrintImage(bmp_path, xcnt);
			return returnValue;
		}

		/// <summary>
		/// The number is passed as a string, so leading zeros given by the caller reach the control
		/// intact.
		/// </summary>
		public virtual short PrintBarCode(string number)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("PrintBarCode", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.PrintBarCode(number);
			return returnValue;
		}

		/// <summary>
		/// Like PrintImage with an extra short size argument, forwarded in declared order.
		/// </summary>
		public virtual short PrintImage1(string bmp_path, short xcnt, short size)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("PrintImage1", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.PrintImage1(bmp_path, xcnt, size);
			return returnValue;
		}

		/// <summary>
		/// SaveImage with an added short resize argument. The data string is again not decoded
		/// here.
		/// </summary>
		public virtual short SaveImageReSize(string base64_sign_data, string file_path, short resize)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SaveImageReSize", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SaveImageReSize(base64_sign_data, file_path, resize);
			return returnValue;
		}

		/// <summary>
		/// Carries its own comport and baudrate arguments. This class does not merge them with
		/// values given earlier to SetComPort.
		/// </summary>
		public virtual short ReqSignDlg(short comport, int baudrate, short timeout, string msg1, string msg2, string msg3, string msg4)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("ReqSignDlg", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.ReqSignDlg(comport, baudrate, timeout, msg1, msg2, msg3, msg4);
			return returnValue;
		}

		/// <summary>
		/// Parameterless; returns the control's string unchanged.
		/// </summary>
		public virtual string ReqSignDlgGetSign()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("ReqSignDlgGetSign", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.ReqSignDlgGetSign();
			return returnValue;
		}

		/// <summary>
		/// Same first seven parameters as PinComReqA3 plus a timeout, and returns a string instead
		/// of a short.
		/// </summary>
		public virtual string GetPinComReqA3(string msg1, string msg2, string msg3, string msg4, short exp_flag, short input_max_len, short exp_period, short timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("GetPinComReqA3", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.GetPinComReqA3(msg1, msg2, msg3, msg4, exp_flag, input_max_len, exp_period, timeout);
			return returnValue;
		}

		/// <summary>
		/// Same first eight parameters as PinComReqA4 plus a timeout, and returns a string.
		/// </summary>
		public virtual string GetPinComReqA4(string msg1, string msg2, string msg3, string msg4, string card_no, short min_pwd_len, short max_pwd_len, short exp_period, short timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("GetPinComReqA4", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.GetPinComReqA4(msg1, msg2, msg3, msg4, card_no, min_pwd_len, max_pwd_len, exp_period, timeout);
			return returnValue;
		}

		/// <summary>
		/// Same parameter list and types as SignComReq58. Only the control member called differs.
		/// </summary>
		public virtual short SignComReq51(string type, string randNum, string msg1, string msg2, string msg3, string msg4, int timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReq51", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReq51(type, randNum, msg1, msg2, msg3, msg4, timeout);
			return returnValue;
		}

		/// <summary>
		/// Six strings forwarded by position; line is a string, not a number.
		/// </summary>
		public virtual short SignComReqC3(string line, string message1, string message2, string message3, string message4, string message5)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqC3", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqC3(line, message1, message2, message3, message4, message5);
			return returnValue;
		}

		/// <summary>
		/// Parameterless request returning a short.
		/// </summary>
		public virtual short SignComReqE0()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqE0", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqE0();
			return returnValue;
		}

		/// <summary>
		/// A single data string is forwarded; SignComReqE3 has the same shape.
		/// </summary>
		public virtual short SignComReqE2(string data)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqE2", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqE2(data);
			return returnValue;
		}

		/// <summary>
		/// Same signature as SignComReqE2.
		/// </summary>
		public virtual short SignComReqE3(string data)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqE3", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqE3(data);
			return returnValue;
		}

		/// <summary>
		/// Every argument, including the timeout and the amounts, is a string, so numeric
		/// formatting is entirely up to the caller. Nothing here parses, pads or checks them.
		/// </summary>
		public virtual short SignComReq54(string timeout, string localCode, string localAmount, string homeCode, string homeAmount, string currency, string markup)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReq54", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReq54(timeout, localCode, localAmount, homeCode, homeAmount, currency, markup);
			return returnValue;
		}

		/// <summary>
		/// The key string is forwarded as given and not kept anywhere in this class.
		/// </summary>
		public virtual short SetShareKey(string key)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetShareKey", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SetShareKey(key);
			return returnValue;
		}

		/// <summary>
		/// Same parameter list as PinComReqA4; the two differ only in the control member they
		/// reach.
		/// </summary>
		public virtual short PinComReqF2(string msg1, string msg2, string msg3, string msg4, string card_no, short min_pwd_len, short max_pwd_len, short exp_period)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("PinComReqF2", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.PinComReqF2(msg1, msg2, msg3, msg4, card_no, min_pwd_len, max_pwd_len, exp_period);
			return returnValue;
		}

		/// <summary>
		/// Port is a short and baudrate an int. SetComPortEncReaderSync has an identical signature.
		/// </summary>
		public virtual short SetComPortEncReader(short port, int baudrate)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetComPortEncReader", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SetComPortEncReader(port, baudrate);
			return returnValue;
		}

		/// <summary>
		/// cmdID and hexData are plain strings, and nothing here checks that hexData holds hex
		/// digits.
		/// </summary>
		public virtual short EncReaderComReq(string cmdID, string hexData)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncReaderComReq", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.EncReaderComReq(cmdID, hexData);
			return returnValue;
		}

		/// <summary>
		/// Same signature as SetComPortEncReader; only the control member called differs.
		/// </summary>
		public virtual short SetComPortEncReaderSync(short port, int baudrate)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetComPortEncReaderSync", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SetComPortEncReaderSync(port, baudrate);
			return returnValue;
		}

		/// <summary>
		/// Both arguments are strings, including year, and the result string is returned unchanged.
		/// </summary>
		public virtual string EncReaderComInit(string year, string cardDataType)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncReaderComInit", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncReaderComInit(year, cardDataType);
			return returnValue;
		}

		/// <summary>
		/// Two strings in, one string out, with no processing on this side.
		/// </summary>
		public virtual string EncReaderComCheck(string reader, string type)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncReaderComCheck", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncReaderComCheck(reader, type);
			return returnValue;
		}

		/// <summary>
		/// The amount, date and timeout are all strings, formatted entirely by the caller.
		/// </summary>
		public virtual string EncReaderComCard(string type, string datetime, string amount, string timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncReaderComCard", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncReaderComCard(type, datetime, amount, timeout);
			return returnValue;
		}

		/// <summary>
		/// Five string arguments forwarded in declared order; count is a string here, not an
		/// integer.
		/// </summary>
		public virtual string EncReaderCom2ndGen(string datetime, string amount, string resCode, string count, string emvData)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncReaderCom2ndGen", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncReaderCom2ndGen(datetime, amount, resCode, count, emvData);
			return returnValue;
		}

		/// <summary>
		/// Three strings forwarded; nothing here fills in a value for filler.
		/// </summary>
		public virtual string EncReaderComShareKey(string reader, string datetime, string filler)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncReaderComShareKey", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncReaderComShareKey(reader, datetime, filler);
			return returnValue;
		}

		/// <summary>
		/// Same shape as the other SetComPort variants: a short port and an int baud rate.
		/// </summary>
		public virtual short SetComPortEncPCPOS(short port, int baudrate)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetComPortEncPCPOS", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SetComPortEncPCPOS(port, baudrate);
			return returnValue;
		}

		/// <summary>
		/// dataLen and lrc are supplied by the caller and are not computed from data here, so their
		/// consistency with data is the caller's responsibility.
		/// </summary>
		public virtual string EncPCPOSWrite(string data, int dataLen, short lrc)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncPCPOSWrite", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncPCPOSWrite(data, dataLen, lrc);
			return returnValue;
		}

		/// <summary>
		/// Parameterless query; its string result is passed back unchanged.
		/// </summary>
		public virtual string EncPCPOSIsConn()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncPCPOSIsConn", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncPCPOSIsConn();
			return returnValue;
		}

		/// <summary>
		/// A short flag rather than the parameterless EnableLogging and DisableLogging pair.
		/// </summary>
		public virtual void DebugLog(short enabling)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("DebugLog", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.DebugLog(enabling);
		}

		/// <summary>
		/// Both the type and the timeout are strings.
		/// </summary>
		public virtual short SignComReq52(string type, string timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReq52", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReq52(type, timeout);
			return returnValue;
		}

		/// <summary>
		/// viewTime is an int, forwarded without any range check.
		/// </summary>
		public virtual short SignComReqA5(string msg1, string msg2, string msg3, string msg4, int viewTime)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReqA5", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReqA5(msg1, msg2, msg3, msg4, viewTime);
			return returnValue;
		}

		/// <summary>
		/// Forwards the path unchanged. FirmwareUpdateCancel below is the parameterless
		/// counterpart.
		/// </summary>
		public virtual short FirmwareUpdate(string path)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("FirmwareUpdate", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.FirmwareUpdate(path);
			return returnValue;
		}

		/// <summary>
		/// Parameterless call returning the control's short status.
		/// </summary>
		public virtual short FirmwareUpdateCancel()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("FirmwareUpdateCancel", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.FirmwareUpdateCancel();
			return returnValue;
		}

		/// <summary>
		/// A single short argument, forwarded unchanged.
		/// </summary>
		public virtual short SignComReq55(short playNumber)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReq55", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReq55(playNumber);
			return returnValue;
		}

		/// <summary>
		/// Parameterless; ReqCatID_PC further down has the same shape.
		/// </summary>
		public virtual string ReqCatID()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("ReqCatID", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.ReqCatID();
			return returnValue;
		}

		/// <summary>
		/// Unlike PinComReqA4 there is no card number parameter; the three lengths and times are
		/// shorts.
		/// </summary>
		public virtual short PinComReqA4Nice(string msg1, string msg2, string msg3, string msg4, short min_len, short max_len, short display_time)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("PinComReqA4Nice", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.PinComReqA4Nice(msg1, msg2, msg3, msg4, min_len, max_len, display_time);
			return returnValue;
		}

		/// <summary>
		/// length is passed apart from data and not compared with it. TMoneyCommTimeout adds a
		/// short timeout.
		/// </summary>
		public virtual short TMoneyComm(string data, short length)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("TMoneyComm", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.TMoneyComm(data, length);
			return returnValue;
		}

		/// <summary>
		/// Same as TMoneyComm with a third short argument.
		/// </summary>
		public virtual short TMoneyCommTimeout(string data, short length, short timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("TMoneyCommTimeout", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.TMoneyCommTimeout(data, length, timeout);
			return returnValue;
		}

		/// <summary>
		/// Parameterless sibling of EncPCPOSIsConn.
		/// </summary>
		public virtual string EncPCPOSIsConn_PC()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncPCPOSIsConn_PC", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncPCPOSIsConn_PC();
			return returnValue;
		}

		/// <summary>
		/// Parameterless sibling of ReqCatID.
		/// </summary>
		public virtual string ReqCatID_PC()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("ReqCatID_PC", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.ReqCatID_PC();
			return returnValue;
		}

		/// <summary>
		/// Parameterless; returns the control's string.
		/// </summary>
		public virtual string EncPCPOSRcvACK()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncPCPOSRcvACK", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncPCPOSRcvACK();
			return returnValue;
		}

		/// <summary>
		/// Unsuffixed form of EncPCPOSChkLastDeal_V1, with the same string-in, string-out shape.
		/// </summary>
		public virtual string EncPCPOSChkLastDeal(string data)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncPCPOSChkLastDeal", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncPCPOSChkLastDeal(data);
			return returnValue;
		}

		/// <summary>
		/// Void and parameterless, so no status is returned.
		/// </summary>
		public virtual void ClearScreen()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("ClearScreen", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.ClearScreen();
		}

		/// <summary>
		/// A void setter taking a short flag.
		/// </summary>
		public virtual void SetScreenMode(short psnFlag)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetScreenMode", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			ocx.SetScreenMode(psnFlag);
		}

		/// <summary>
		/// Returns the control's string with no decoding here.
		/// </summary>
		public virtual string GetScreenSignData()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("GetScreenSignData", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.GetScreenSignData();
			return returnValue;
		}

		/// <summary>
		/// Forwards a path and returns a string; no file access happens on this side.
		/// </summary>
		public virtual string NORVERIX_MAKE_FROM_BMPPATH(string bmpPath)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("NORVERIX_MAKE_FROM_BMPPATH", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.NORVERIX_MAKE_FROM_BMPPATH(bmpPath);
			return returnValue;
		}

		/// <summary>
		/// Takes the same short flag name as SetScreenMode, plus a data string, and returns a
		/// short.
		/// </summary>
		public virtual short SetSignImageScreen(short psnFlag, string bmpData)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SetSignImageScreen", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SetSignImageScreen(psnFlag, bmpData);
			return returnValue;
		}

		/// <summary>
		/// Parameterless query returning a short.
		/// </summary>
		public virtual short GetCUPFlag()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("GetCUPFlag", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.GetCUPFlag();
			return returnValue;
		}

		/// <summary>
		/// Same parameter list as SignComReq51.
		/// </summary>
		public virtual short SignComReq58(string type, string randNum, string msg1, string msg2, string msg3, string msg4, int timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReq58", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReq58(type, randNum, msg1, msg2, msg3, msg4, timeout);
			return returnValue;
		}

		/// <summary>
		/// Four strings forwarded by position.
		/// </summary>
		public virtual short SignComReq57(string line, string message1, string message2, string message3)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SignComReq57", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			short returnValue = ocx.SignComReq57(line, message1, message2, message3);
			return returnValue;
		}

		/// <summary>
		/// The conversion is done by the control, not by System.Convert. len is passed alongside
		/// data and is not derived from it here.
		/// </summary>
		public virtual string EncodingBase64(string data, int len)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncodingBase64", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncodingBase64(data, len);
			return returnValue;
		}

		/// <summary>
		/// Same pattern as EncodingBase64; a len that disagrees with data is passed through as is.
		/// </summary>
		public virtual string DecodingBase64(string data, int len)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("DecodingBase64", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.DecodingBase64(data, len);
			return returnValue;
		}

		/// <summary>
		/// Both the data and the key are forwarded unchanged; neither is kept in this class.
		/// </summary>
		public virtual string DecryptPwdCardNo(string data, string key)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("DecryptPwdCardNo", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.DecryptPwdCardNo(data, key);
			return returnValue;
		}

		/// <summary>
		/// The card data, date, amount and timeout are all strings in the caller's format.
		/// </summary>
		public virtual string EncReaderComKeyinCardData(string cardData, string datetime, string amount, string timeout)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncReaderComKeyinCardData", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncReaderComKeyinCardData(cardData, datetime, amount, timeout);
			return returnValue;
		}

		/// <summary>
		/// The password string is forwarded with the other three arguments and is not stored here.
		/// </summary>
		public virtual string EncReaderComCashIC(string datetime, string amount, string timeout, string password)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncReaderComCashIC", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncReaderComCashIC(datetime, amount, timeout, password);
			return returnValue;
		}

		/// <summary>
		/// Parameterless; returns the control's string.
		/// </summary>
		public virtual string EncReaderComCardKind()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("EncReaderComCardKind", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.EncReaderComCardKind();
			return returnValue;
		}

		/// <summary>
		/// Forwards an address, an int port, a request string, its length and an option. This class
		/// opens no connection itself, and requestTelegramLength is not checked against
		/// requestTelegram.Length.
		/// </summary>
		public virtual string SELMELORApproval(string ip, int port, string requestTelegram, int requestTelegramLength, int option)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SELMELORApproval", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.SELMELORApproval(ip, port, requestTelegram, requestTelegramLength, option);
			return returnValue;
		}

		/// <summary>
		/// Parameterless; returns the control's string.
		/// </summary>
		public virtual string SELMELORGetSignData()
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SELMELORGetSignData", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.SELMELORGetSignData();
			return returnValue;
		}

		/// <summary>
		/// A single int port, forwarded unchanged.
		/// </summary>
		public virtual string SELMELORPointCardRead(int selmelorPort)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException("SELMELORPointCardRead", AxHost.ActiveXInvokeKind.MethodInvoke);
			
			string returnValue = ocx.SELMELORPointCardRead(selmelorPort);
			return returnValue;
		}

		/// <summary>
		/// Creates the event multicaster and connects it to the
		/// control's event connection point.
		/// </summary>
		protected override void CreateSink()
		{
			// If the sink cannot be connected, the exception is discarded: cookie stays null and
			// none of the events above is raised through the sink.
			try
			{
				// The multicaster must exist before the cookie, because the cookie needs it as the
				// sink object handed to the connection point.
				eventMulticaster = new AxNorveRix_DongleEventMulticaster(this);
				// The interface type selects which outgoing interface of the control is connected.
				// The sink has to implement it, or the connection fails and the catch below
				// discards the error.
				cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(MideRio._DKSNet_DongleEvents));
			}
			catch (System.Exception)
			{
			}
		}


		/// <summary>
		/// Disconnects from the sink.
		/// </summary>
		protected override void DetachSink()
		{
			try
			{
				// If CreateSink never set cookie, this call throws and the empty catch absorbs it,
				// so teardown carries on. eventMulticaster is not cleared here.
				cookie.Disconnect();
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Obtains the control's dispatch interface.
		/// </summary>
		protected override void AttachInterfaces()
		{
			try
			{
				// The cast fails if the object does not expose _DKSNet_Dongle. The catch then
				// leaves ocx null, and every public method above throws
				// InvalidActiveXStateException.
				ocx = (MideRio._DKSNet_Dongle)GetOcx();
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Each RaiseOnOn method forwards sender and the argument object unchanged to its event's
		/// subscribers, and does nothing when no handler is attached. They are internal, so only
		/// code in this assembly can trigger them.
		/// </summary>
		internal void RaiseOnOnRecvSignData(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvSignDataEvent e)
		{
			if (OnRecvSignData != null)
				OnRecvSignData(sender, e);
		}

		internal void RaiseOnOnRecvPinData(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvPinDataEvent e)
		{
			if (OnRecvPinData != null)
				OnRecvPinData(sender, e);
		}

		/// <summary>
		/// Same null check and forwarding; the payload is a plain EventArgs.
		/// </summary>
		internal void RaiseOnOnDiscUsb(object sender, System.EventArgs e)
		{
			if (OnDiscUsb != null)
				OnDiscUsb(sender, e);
		}

		internal void RaiseOnOnDongleCardData(object sender, AxMideRio._DKSNet_DongleEvents_OnDongleCardDataEvent e)
		{
			if (OnDongleCardData != null)
				OnDongleCardData(sender, e);
		}

		internal void RaiseOnOnReadMSR(object sender, AxMideRio._DKSNet_DongleEvents_OnReadMSREvent e)
		{
			if (OnReadMSR != null)
				OnReadMSR(sender, e);
		}

		internal void RaiseOnOnTerminalReadMSR(object sender, AxMideRio._DKSNet_DongleEvents_OnTerminalReadMSREvent e)
		{
			if (OnTerminalReadMSR != null)
				OnTerminalReadMSR(sender, e);
		}

		internal void RaiseOnOnRecvLineTouch(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvLineTouchEvent e)
		{
			if (OnRecvLineTouch != null)
				OnRecvLineTouch(sender, e);
		}

		internal void RaiseOnOnRecvF0(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvF0Event e)
		{
			if (OnRecvF0 != null)
				OnRecvF0(sender, e);
		}

		internal void RaiseOnOnRecvF2(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvF2Event e)
		{
			if (OnRecvF2 != null)
				OnRecvF2(sender, e);
		}

		internal void RaiseOnOnRecvF3(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvF3Event e)
		{
			if (OnRecvF3 != null)
				OnRecvF3(sender, e);
		}

		internal void RaiseOnOnRecv51(object sender, AxMideRio._DKSNet_DongleEvents_OnRecv51Event e)
		{
			if (OnRecv51 != null)
				OnRecv51(sender, e);
		}

		/// <summary>
		/// Parameterless-payload case, handled the same way as OnDiscUsb.
		/// </summary>
		internal void RaiseOnOnRecvBC(object sender, System.EventArgs e)
		{
			if (OnRecvBC != null)
				OnRecvBC(sender, e);
		}

		internal void RaiseOnOnRecv54(object sender, AxMideRio._DKSNet_DongleEvents_OnRecv54Event e)
		{
			if (OnRecv54 != null)
				OnRecv54(sender, e);
		}

		internal void RaiseOnOnRecvEncReader(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvEncReaderEvent e)
		{
			if (OnRecvEncReader != null)
				OnRecvEncReader(sender, e);
		}

		internal void RaiseOnOnRecvEncReaderCard(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvEncReaderCardEvent e)
		{
			if (OnRecvEncReaderCard != null)
				OnRecvEncReaderCard(sender, e);
		}

		/// <summary>
		/// Insert and Remove each have their own raise method, and neither triggers the other.
		/// </summary>
		internal void RaiseOnOnRecvEncReaderInsert(object sender, System.EventArgs e)
		{
			if (OnRecvEncReaderInsert != null)
				OnRecvEncReaderInsert(sender, e);
		}

		internal void RaiseOnOnRecvEncReaderRemove(object sender, System.EventArgs e)
		{
			if (OnRecvEncReaderRemove != null)
				OnRecvEncReaderRemove(sender, e);
		}

		internal void RaiseOnOnRecvEncReader2ndGen(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvEncReader2ndGenEvent e)
		{
			if (OnRecvEncReader2ndGen != null)
				OnRecvEncReader2ndGen(sender, e);
		}

		internal void RaiseOnOnRecvEncPCPOS(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvEncPCPOSEvent e)
		{
			if (OnRecvEncPCPOS != null)
				OnRecvEncPCPOS(sender, e);
		}

		internal void RaiseOnOnRecv52(object sender, AxMideRio._DKSNet_DongleEvents_OnRecv52Event e)
		{
			if (OnRecv52 != null)
				OnRecv52(sender, e);
		}

		internal void RaiseOnOnRecvFirmwareUpdate(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvFirmwareUpdateEvent e)
		{
			if (OnRecvFirmwareUpdate != null)
				OnRecvFirmwareUpdate(sender, e);
		}

		internal void RaiseOnOnRecvTMoney(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvTMoneyEvent e)
		{
			if (OnRecvTMoney != null)
				OnRecvTMoney(sender, e);
		}

		internal void RaiseOnOnRecvEncReaderCashIC(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvEncReaderCashICEvent e)
		{
			if (OnRecvEncReaderCashIC != null)
				OnRecvEncReaderCashIC(sender, e);
		}

		internal void RaiseOnOnRecvEncReaderCardKind(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvEncReaderCardKindEvent e)
		{
			if (OnRecvEncReaderCardKind != null)
				OnRecvEncReaderCardKind(sender, e);
		}

		internal void RaiseOnOnRecvPrepaidCard(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvPrepaidCardEvent e)
		{
			if (OnRecvPrepaidCard != null)
				OnRecvPrepaidCard(sender, e);
		}

		/// <summary>
		/// The last of the twenty-six raise methods; like the rest, it creates no arguments and
		/// handles no exceptions, so an exception from a handler propagates to the caller.
		/// </summary>
		internal void RaiseOnOnRecvEncReaderCardStatus(object sender, AxMideRio._DKSNet_DongleEvents_OnRecvEncReaderCardStatusEvent e)
		{
			if (OnRecvEncReaderCardStatus != null)
				OnRecvEncReaderCardStatus(sender, e);
		}
	}
}
