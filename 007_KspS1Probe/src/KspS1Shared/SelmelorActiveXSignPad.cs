/*
 * Plain data holders for a sign-pad capture. SelmelorSignRequest carries the capture settings,
 * with defaults set in its constructor. SelmelorSignCaptureResult holds the codes and sign data a
 * capture returns, and SelmelorActiveXEnsureResult reports whether the control is available and
 * where it lives. The result constructors turn null strings into empty ones, so readers of
 * Message, OcxPath and SignData never see null.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace KspS1Shared
{
    internal sealed class SelmelorSignRequest
    {
        /// <summary>
        /// Defaults are 38400 baud, 30-second capture and idle timeouts, two prompt lines, and
        /// empty third and fourth lines. PortNumber starts at 0 and both paths stay null until set.
        /// </summary>
        public SelmelorSignRequest()
        {
            BaudRate = 38400;
            CaptureTimeoutSeconds = 30;
            IdleTimeoutSeconds = 30;
            Message1 = "[Customer Consent]";
            Message2 = "Please sign on the pad.";
            Message3 = string.Empty;
            Message4 = string.Empty;
        }

        public int PortNumber { get; set; }

        public int BaudRate { get; set; }

        public int CaptureTimeoutSeconds { get; set; }

        public int IdleTimeoutSeconds { get; set; }

        public string Message1 { get; set; }

        public string Message2 { get; set; }

        public string Message3 { get; set; }

        public string Message4 { get; set; }

        public string SignDataPath { get; set; }

        public string ImagePath { get; set; }

        public bool UseDialogWindow { get; set; }
    }

    internal sealed class SelmelorSignCaptureResult
    {
        /// <summary>
        /// A null signData becomes empty. SignDataPath, ImagePath and ImageSaveCode remain settable
        /// after construction, and ImageSaveCode stays null until a value is assigned.
        /// </summary>
        public SelmelorSignCaptureResult(int portNumber, int promptResultCode, int receiveResultCode, string signData)
        {
            PortNumber = portNumber;
            PromptResultCode = promptResultCode;
            ReceiveResultCode = receiveResultCode;
            SignData = signData ?? string.Empty;
        }

        public int PortNumber { get; private set; }

        public int PromptResultCode { get; private set; }

        public int ReceiveResultCode { get; private set; }

        public string SignData { get; private set; }

        public string SignDataPath { get; set; }

        public string ImagePath { get; set; }

        public int? ImageSaveCode { get; set; }
    }

    internal sealed class SelmelorActiveXEnsureResult
    {
        /// <summary>
        /// registrationAttempted is stored separately from isAvailable, so a result can say that
        /// registration was tried even when the control is still unavailable.
        /// </summary>
        public SelmelorActiveXEnsureResult(bool isAvailable, bool registrationAttempted, string message, string ocxPath)
        {
            IsAvailable = isAvailable;
            RegistrationAttempted = registrationAttempted;
            Message = message ?? string.Empty;
            OcxPath = ocxPath ?? string.Empty;
        }

        public bool IsAvailable { get; private set; }

        public bool RegistrationAttempted { get; private set; }

        public string Message { get; private set; }

        public string OcxPath { get; private set; }
    }
}
