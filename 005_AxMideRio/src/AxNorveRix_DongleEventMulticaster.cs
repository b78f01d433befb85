/*
 * Receives dongle event callbacks through the MideRio._DKSNet_DongleEvents interface and forwards
 * each one to the owning AxNorveRix_Dongle. Each callback packs its arguments, unchanged, into a
 * matching event object, or into a fresh EventArgs when it has none. It then passes that object to
 * the parent's Raise method for the same event, with the parent as sender. The only state is the
 * parent reference fixed at construction, so callbacks depend on a non-null parent being supplied
 * first.
 */
namespace AxMideRio
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so COM callers reach
    /// this object only through the implemented event interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxNorveRix_DongleEventMulticaster : MideRio._DKSNet_DongleEvents
    {
        /// <summary>
        /// Owner whose Raise methods deliver each event; it is set once in the constructor and
        /// never reassigned here.
        /// </summary>
        private AxNorveRix_Dongle parent;

        /// <summary>
        /// No null check is made here, so a null parent only fails, with a NullReferenceException,
        /// on the first callback.
        /// </summary>
        public AxNorveRix_DongleEventMulticaster(AxNorveRix_Dongle parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Callback methods are virtual, so a subclass can override one to intercept or filter an
        /// event before it reaches the parent.
        /// </summary>
        public virtual void OnRecv52(string data)
        {
            _DKSNet_DongleEvents_OnRecv52Event e = new _DKSNet_DongleEvents_OnRecv52Event(data);
            // The parent, not this multicaster, is passed as sender, so handlers see the wrapper
            // object that owns the subscription.
            this.parent.RaiseOnOnRecv52(this.parent, e);
        }

        public virtual void OnDiscUsb()
        {
            // Callbacks without arguments create a new EventArgs on every call instead of sharing
            // one instance.
            EventArgs eventArgs = new EventArgs();
            this.parent.RaiseOnOnDiscUsb(this.parent, eventArgs);
        }

        public virtual void OnDongleCardData(string data)
        {
            _DKSNet_DongleEvents_OnDongleCardDataEvent e = new _DKSNet_DongleEvents_OnDongleCardDataEvent(data);
            this.parent.RaiseOnOnDongleCardData(this.parent, e);
        }

        public virtual void OnRecv54(string data)
        {
            _DKSNet_DongleEvents_OnRecv54Event e = new _DKSNet_DongleEvents_OnRecv54Event(data);
            this.parent.RaiseOnOnRecv54(this.parent, e);
        }

        public virtual void OnReadMSR(string cardnum)
        {
            // The card number is forwarded without trimming or validation, so a null from the
            // caller ends up in the event's cardnum field.
            _DKSNet_DongleEvents_OnReadMSREvent e = new _DKSNet_DongleEvents_OnReadMSREvent(cardnum);
            this.parent.RaiseOnOnReadMSR(this.parent, e);
        }

        public virtual void OnRecvLineTouch(string lien)
        {
            _DKSNet_DongleEvents_OnRecvLineTouchEvent e = new _DKSNet_DongleEvents_OnRecvLineTouchEvent(lien);
            this.parent.RaiseOnOnRecvLineTouch(this.parent, e);
        }

        public virtual void OnRecvF0(string data)
        {
            _DKSNet_DongleEvents_OnRecvF0Event e = new _DKSNet_DongleEvents_OnRecvF0Event(data);
            this.parent.RaiseOnOnRecvF0(this.parent, e);
        }

        public virtual void OnRecvF2(string data)
        {
            _DKSNet_DongleEvents_OnRecvF2Event e = new _DKSNet_DongleEvents_OnRecvF2Event(data);
            this.parent.RaiseOnOnRecvF2(this.parent, e);
        }

        public virtual void OnRecvF3(string data)
        {
            _DKSNet_DongleEvents_OnRecvF3Event e = new _DKSNet_DongleEvents_OnRecvF3Event(data);
            this.parent.RaiseOnOnRecvF3(this.parent, e);
        }

        public virtual void OnRecv51(string data)
        {
            _DKSNet_DongleEvents_OnRecv51Event e = new _DKSNet_DongleEvents_OnRecv51Event(data);
            this.parent.RaiseOnOnRecv51(this.parent, e);
        }

        public virtual void OnRecvEncReader(string cmdID, string errCode, string data)
        {
            // All three strings keep their order from the callback into the constructor: command
            // ID, error code, then data.
            _DKSNet_DongleEvents_OnRecvEncReaderEvent e = new _DKSNet_DongleEvents_OnRecvEncReaderEvent(cmdID, errCode, data);
            this.parent.RaiseOnOnRecvEncReader(this.parent, e);
        }

        public virtual void OnRecvPinData(string data)
        {
            _DKSNet_DongleEvents_OnRecvPinDataEvent e = new _DKSNet_DongleEvents_OnRecvPinDataEvent(data);
            this.parent.RaiseOnOnRecvPinData(this.parent, e);
        }

        public virtual void OnRecvSignData(string data)
        {
            _DKSNet_DongleEvents_OnRecvSignDataEvent e = new _DKSNet_DongleEvents_OnRecvSignDataEvent(data);
            this.parent.RaiseOnOnRecvSignData(this.parent, e);
        }

        public virtual void OnTerminalReadMSR(string data)
        {
            _DKSNet_DongleEvents_OnTerminalReadMSREvent e = new _DKSNet_DongleEvents_OnTerminalReadMSREvent(data);
            this.parent.RaiseOnOnTerminalReadMSR(this.parent, e);
        }

        public virtual void OnRecvEncReaderCard(string resCode, string cardType, string count, string reader, string encData, string encCardNo, string noEncCardNo)
        {
            // Seven string arguments map by position to the event constructor, so reordering
            // parameters here or there would silently swap values such as encCardNo and
            // noEncCardNo.
            _DKSNet_DongleEvents_OnRecvEncReaderCardEvent e = new _DKSNet_DongleEvents_OnRecvEncReaderCardEvent(resCode, cardType, count, reader, encData, encCardNo, noEncCardNo);
            this.parent.RaiseOnOnRecvEncReaderCard(this.parent, e);
        }

        public virtual void OnRecvEncReaderInsert()
        {
            EventArgs eventArgs = new EventArgs();
            this.parent.RaiseOnOnRecvEncReaderInsert(this.parent, eventArgs);
        }

        public virtual void OnRecvEncReaderRemove()
        {
            EventArgs eventArgs = new EventArgs();
            this.parent.RaiseOnOnRecvEncReaderRemove(this.parent, eventArgs);
        }

        public virtual void OnRecvEncReader2ndGen(string resCode, string printData)
        {
            _DKSNet_DongleEvents_OnRecvEncReader2ndGenEvent e = new _DKSNet_DongleEvents_OnRecvEncReader2ndGenEvent(resCode, printData);
            this.parent.RaiseOnOnRecvEncReader2ndGen(this.parent, e);
        }

        public virtual void OnRecvEncPCPOS(string errCode, string data, int dataLen)
        {
            // dataLen is copied as given and not checked against data.Length; for example, data of
            // 10 characters with dataLen 8 reaches handlers unchanged.
            _DKSNet_DongleEvents_OnRecvEncPCPOSEvent e = new _DKSNet_DongleEvents_OnRecvEncPCPOSEvent(errCode, data, dataLen);
            this.parent.RaiseOnOnRecvEncPCPOS(this.parent, e);
        }

        public virtual void OnRecvFirmwareUpdate(short errCode)
        {
            // errCode stays a short here and in the event object, with no conversion or range
            // check.
            _DKSNet_DongleEvents_OnRecvFirmwareUpdateEvent e = new _DKSNet_DongleEvents_OnRecvFirmwareUpdateEvent(errCode);
            this.parent.RaiseOnOnRecvFirmwareUpdate(this.parent, e);
        }

        public virtual void OnRecvBC()
        {
            EventArgs eventArgs = new EventArgs();
            this.parent.RaiseOnOnRecvBC(this.parent, eventArgs);
        }

        public virtual void OnRecvTMoney(string commandID, string resultCode, string data, int dataLength)
        {
            // As in the PCPOS callback, dataLength is passed along independently of the data
            // string.
            _DKSNet_DongleEvents_OnRecvTMoneyEvent e = new _DKSNet_DongleEvents_OnRecvTMoneyEvent(commandID, resultCode, data, dataLength);
            this.parent.RaiseOnOnRecvTMoney(this.parent, e);
        }

        public virtual void OnRecvEncReaderCashIC(string data, string reader)
        {
            _DKSNet_DongleEvents_OnRecvEncReaderCashICEvent e = new _DKSNet_DongleEvents_OnRecvEncReaderCashICEvent(data, reader);
            // data comes before reader in both the callback and the event constructor.
            this.parent.RaiseOnOnRecvEncReaderCashIC(this.parent, e);
        }

        public virtual void OnRecvEncReaderCardKind(string cardKind, string bankAccount)
        {
            _DKSNet_DongleEvents_OnRecvEncReaderCardKindEvent e = new _DKSNet_DongleEvents_OnRecvEncReaderCardKindEvent(cardKind, bankAccount);
            this.parent.RaiseOnOnRecvEncReaderCardKind(this.parent, e);
        }

        public virtual void OnRecvPrepaidCard(string errCode, string commandID, string resultCode, string data, int dataLen)
        {
            // Four strings, then an int, are copied by position into the event; only dataLen
            // differs in type.
            _DKSNet_DongleEvents_OnRecvPrepaidCardEvent e = new _DKSNet_DongleEvents_OnRecvPrepaidCardEvent(errCode, commandID, resultCode, data, dataLen);
            this.parent.RaiseOnOnRecvPrepaidCard(this.parent, e);
        }

        public virtual void OnRecvEncReaderCardStatus(string resCode, string data)
        {
            _DKSNet_DongleEvents_OnRecvEncReaderCardStatusEvent e = new _DKSNet_DongleEvents_OnRecvEncReaderCardStatusEvent(resCode, data);
            this.parent.RaiseOnOnRecvEncReaderCardStatus(this.parent, e);
        }
    }
}
