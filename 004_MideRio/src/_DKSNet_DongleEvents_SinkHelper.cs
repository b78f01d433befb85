/*
 * Each public method is one event of the dongle control's event interface. It forwards its
 * arguments unchanged, in the same order, to the delegate field of the same name. The event
 * provider fills one delegate and the cookie. When it unadvises, it walks its helper list and
 * hands each m_dwCookie back to the connection point.
 */
namespace MideRio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The sink that _DKSNet_DongleEvents_EventProvider advises on the control's event connection
    /// point, one per added handler. It holds the delegate of the event it was added for and the
    /// cookie that Unadvise needs; events without a delegate are dropped.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _DKSNet_DongleEvents_SinkHelper : _DKSNet_DongleEvents
    {
        /// <summary>
        /// The provider's Unadvise passes this value to the connection point's Unadvise. A wrong
        /// value leaves this sink connected.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// One field per event method below. Each method reads only its own field, so a helper with
        /// only this field set ignores every other event.
        /// </summary>
        public _DKSNet_DongleEvents_OnRecvSignDataEventHandler m_OnRecvSignDataDelegate;
        public _DKSNet_DongleEvents_OnRecvPinDataEventHandler m_OnRecvPinDataDelegate;
        public _DKSNet_DongleEvents_OnDiscUsbEventHandler m_OnDiscUsbDelegate;
        public _DKSNet_DongleEvents_OnDongleCardDataEventHandler m_OnDongleCardDataDelegate;
        public _DKSNet_DongleEvents_OnReadMSREventHandler m_OnReadMSRDelegate;
        public _DKSNet_DongleEvents_OnTerminalReadMSREventHandler m_OnTerminalReadMSRDelegate;
        public _DKSNet_DongleEvents_OnRecvLineTouchEventHandler m_OnRecvLineTouchDelegate;
        public _DKSNet_DongleEvents_OnRecvF0EventHandler m_OnRecvF0Delegate;
        public _DKSNet_DongleEvents_OnRecvF2EventHandler m_OnRecvF2Delegate;
        public _DKSNet_DongleEvents_OnRecvF3EventHandler m_OnRecvF3Delegate;
        public _DKSNet_DongleEvents_OnRecv51EventHandler m_OnRecv51Delegate;
        public _DKSNet_DongleEvents_OnRecvBCEventHandler m_OnRecvBCDelegate;
        public _DKSNet_DongleEvents_OnRecv54EventHandler m_OnRecv54Delegate;
        public _DKSNet_DongleEvents_OnRecvEncReaderEventHandler m_OnRecvEncReaderDelegate;
        public _DKSNet_DongleEvents_OnRecvEncReaderCardEventHandler m_OnRecvEncReaderCardDelegate;
        public _DKSNet_DongleEvents_OnRecvEncReaderInsertEventHandler m_OnRecvEncReaderInsertDelegate;
        public _DKSNet_DongleEvents_OnRecvEncReaderRemoveEventHandler m_OnRecvEncReaderRemoveDelegate;
        public _DKSNet_DongleEvents_OnRecvEncReader2ndGenEventHandler m_OnRecvEncReader2ndGenDelegate;
        public _DKSNet_DongleEvents_OnRecvEncPCPOSEventHandler m_OnRecvEncPCPOSDelegate;
        public _DKSNet_DongleEvents_OnRecv52EventHandler m_OnRecv52Delegate;
        public _DKSNet_DongleEvents_OnRecvFirmwareUpdateEventHandler m_OnRecvFirmwareUpdateDelegate;
        public _DKSNet_DongleEvents_OnRecvTMoneyEventHandler m_OnRecvTMoneyDelegate;
        public _DKSNet_DongleEvents_OnRecvEncReaderCashICEventHandler m_OnRecvEncReaderCashICDelegate;
        public _DKSNet_DongleEvents_OnRecvEncReaderCardKindEventHandler m_OnRecvEncReaderCardKindDelegate;
        public _DKSNet_DongleEvents_OnRecvPrepaidCardEventHandler m_OnRecvPrepaidCardDelegate;
        public _DKSNet_DongleEvents_OnRecvEncReaderCardStatusEventHandler m_OnRecvEncReaderCardStatusDelegate;

        /// <summary>
        /// Reads the field at call time, so a handler assigned after advising still receives later
        /// events. An exception thrown by the handler leaves this method and returns to the event's
        /// caller.
        /// </summary>
        public void OnRecvSignData(string data)
        {
            if (m_OnRecvSignDataDelegate != null)
                m_OnRecvSignDataDelegate(data);
        }

        public void OnRecvPinData(string data)
        {
            if (m_OnRecvPinDataDelegate != null)
                m_OnRecvPinDataDelegate(data);
        }

        /// <summary>
        /// Events with no arguments invoke the delegate with none, so the handler type must take no
        /// parameters.
        /// </summary>
        public void OnDiscUsb()
        {
            if (m_OnDiscUsbDelegate != null)
                m_OnDiscUsbDelegate();
        }

        public void OnDongleCardData(string data)
        {
            if (m_OnDongleCardDataDelegate != null)
                m_OnDongleCardDataDelegate(data);
        }

        /// <summary>
        /// The parameter name differs from the other string events, but the value is passed through
        /// as is.
        /// </summary>
        public void OnReadMSR(string cardnum)
        {
            if (m_OnReadMSRDelegate != null)
                m_OnReadMSRDelegate(cardnum);
        }

        public void OnTerminalReadMSR(string data)
        {
            if (m_OnTerminalReadMSRDelegate != null)
                m_OnTerminalReadMSRDelegate(data);
        }

        /// <summary>
        /// The parameter keeps its spelling "lien". Only its position matters when the value is
        /// passed on.
        /// </summary>
        public void OnRecvLineTouch(string lien)
        {
            if (m_OnRecvLineTouchDelegate != null)
                m_OnRecvLineTouchDelegate(lien);
        }

        public void OnRecvF0(string data)
        {
            if (m_OnRecvF0Delegate != null)
                m_OnRecvF0Delegate(data);
        }

        public void OnRecvF2(string data)
        {
            if (m_OnRecvF2Delegate != null)
                m_OnRecvF2Delegate(data);
        }

        public void OnRecvF3(string data)
        {
            if (m_OnRecvF3Delegate != null)
                m_OnRecvF3Delegate(data);
        }

        public void OnRecv51(string data)
        {
            if (m_OnRecv51Delegate != null)
                m_OnRecv51Delegate(data);
        }

        /// <summary>
        /// A second event with no arguments; like OnDiscUsb it carries no data.
        /// </summary>
        public void OnRecvBC()
        {
            if (m_OnRecvBCDelegate != null)
                m_OnRecvBCDelegate();
        }

        public void OnRecv54(string data)
        {
            if (m_OnRecv54Delegate != null)
                m_OnRecv54Delegate(data);
        }

        /// <summary>
        /// Three strings are passed in the declared order: command id, error code, then data.
        /// </summary>
        public void OnRecvEncReader(string cmdID, string errCode, string data)
        {
            if (m_OnRecvEncReaderDelegate != null)
                m_OnRecvEncReaderDelegate(cmdID, errCode, data);
        }

        /// <summary>
        /// Seven values are passed positionally. Swapping the order of parameters in the delegate
        /// type would silently mix card numbers and codes.
        /// </summary>
        public void OnRecvEncReaderCard(string resCode, string cardType, string count, string reader, string encData, string encCardNo, string noEncCardNo)
        {
            if (m_OnRecvEncReaderCardDelegate != null)
                m_OnRecvEncReaderCardDelegate(resCode, cardType, count, reader, encData, encCardNo, noEncCardNo);
        }

        public void OnRecvEncReaderInsert()
        {
            if (m_OnRecvEncReaderInsertDelegate != null)
                m_OnRecvEncReaderInsertDelegate();
        }

        public void OnRecvEncReaderRemove()
        {
            if (m_OnRecvEncReaderRemoveDelegate != null)
                m_OnRecvEncReaderRemoveDelegate();
        }

        public void OnRecvEncReader2ndGen(string resCode, string printData)
        {
            if (m_OnRecvEncReader2ndGenDelegate != null)
                m_OnRecvEncReader2ndGenDelegate(resCode, printData);
        }

        /// <summary>
        /// dataLen travels separately from data as an int. Nothing here checks it against
        /// data.Length.
        /// </summary>
        public void OnRecvEncPCPOS(string errCode, string data, int dataLen)
        {
            if (m_OnRecvEncPCPOSDelegate != null)
                m_OnRecvEncPCPOSDelegate(errCode, data, dataLen);
        }

        public void OnRecv52(string data)
        {
            if (m_OnRecv52Delegate != null)
                m_OnRecv52Delegate(data);
        }

        /// <summary>
        /// The error code stays a short (16-bit), so the handler must accept a short, not an int.
        /// </summary>
        public void OnRecvFirmwareUpdate(short errCode)
        {
            if (m_OnRecvFirmwareUpdateDelegate != null)
                m_OnRecvFirmwareUpdateDelegate(errCode);
        }

        /// <summary>
        /// The four arguments keep their order: command id, result code, data, length.
        /// </summary>
        public void OnRecvTMoney(string commandID, string resultCode, string data, int dataLength)
        {
            if (m_OnRecvTMoneyDelegate != null)
                m_OnRecvTMoneyDelegate(commandID, resultCode, data, dataLength);
        }

        public void OnRecvEncReaderCashIC(string data, string reader)
        {
            if (m_OnRecvEncReaderCashICDelegate != null)
                m_OnRecvEncReaderCashICDelegate(data, reader);
        }

        public void OnRecvEncReaderCardKind(string cardKind, string bankAccount)
        {
            if (m_OnRecvEncReaderCardKindDelegate != null)
                m_OnRecvEncReaderCardKindDelegate(cardKind, bankAccount);
        }

        /// <summary>
        /// The longest event after OnRecvEncReaderCard. Its five values pass through in order,
        /// starting with errCode.
        /// </summary>
        public void OnRecvPrepaidCard(string errCode, string commandID, string resultCode, string data, int dataLen)
        {
            if (m_OnRecvPrepaidCardDelegate != null)
                m_OnRecvPrepaidCardDelegate(errCode, commandID, resultCode, data, dataLen);
        }

        /// <summary>
        /// The last event of the interface, with two strings like OnRecvEncReader2ndGen.
        /// </summary>
        public void OnRecvEncReaderCardStatus(string resCode, string data)
        {
            if (m_OnRecvEncReaderCardStatusDelegate != null)
                m_OnRecvEncReaderCardStatusDelegate(resCode, data);
        }
    }
}
