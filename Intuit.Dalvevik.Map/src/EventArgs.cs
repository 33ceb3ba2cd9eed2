using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// An alert to show the user; whoever shows it puts the user's answer in Result.
    /// </summary>
    public class AlertEventArgs : EventArgs
    {
        public AlertEventArgs(string prompt)
            : this(prompt, MessageBoxButtons.OK, MessageBoxIcon.None)
        {
        }

        public AlertEventArgs(string prompt, MessageBoxButtons buttons)
            : this(prompt, buttons, MessageBoxIcon.None)
        {
        }

        public AlertEventArgs(string prompt, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Prompt = prompt;
            Buttons = buttons;
            Icon = icon;
            Caption = string.Empty;
            Result = DialogResult.None;
        }

        public string Prompt { get; set; }

        public string Caption { get; set; }

        public MessageBoxButtons Buttons { get; set; }

        public MessageBoxIcon Icon { get; set; }

        /// <summary>
        /// The error number of the older product this alert stands for; 0 for none.
        /// </summary>
        public int LegacyError { get; set; }

        /// <summary>
        /// Text for the OK button instead of "OK"; null keeps it.
        /// </summary>
        public string OkButtonTextOverride { get; set; }

        /// <summary>
        /// Text for the Cancel button instead of "Cancel"; null keeps it.
        /// </summary>
        public string CancelButtonTextOverride { get; set; }

        public DialogResult Result { get; set; }
    }

    /// <summary>
    /// Shows (Manual, with a message) or closes (Complete) a progress indicator.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs()
        {
        }

        public ProgressEventArgs(string id, string message)
            : this(id, message, false)
        {
        }

        /// <param name="id">Names the work the progress is for.</param>
        /// <param name="message">What the indicator says.</param>
        /// <param name="indeterminate">True when the work's length is unknown.</param>
        public ProgressEventArgs(string id, string message, bool indeterminate)
        {
            Id = id;
            Message = message;
            Indeterminate = indeterminate;
        }

        public string Id { get; private set; }

        public string Message { get; private set; }

        public bool Indeterminate { get; private set; }

        /// <summary>
        /// The indicator stays until a Complete progress closes it.
        /// </summary>
        public bool Manual { get; set; }

        /// <summary>
        /// Closes the indicator.
        /// </summary>
        public bool Complete { get; set; }
    }

    /// <summary>
    /// Carries one flag.
    /// </summary>
    public class BoolEventArgs : EventArgs
    {
        public BoolEventArgs(bool state)
        {
            State = state;
        }

        public bool State { get; private set; }
    }

    /// <summary>
    /// A metrics event: its name and its data, for the metrics service to send.
    /// </summary>
    public class MetricsAggregatorEventArgs : EventArgs
    {
        public MetricsAggregatorEventArgs(string eventName, IDictionary<string, string> data)
        {
            EventName = eventName;
            Data = data ?? new Dictionary<string, string>();
        }

        public string EventName { get; private set; }

        public IDictionary<string, string> Data { get; private set; }
    }

    /// <summary>
    /// A service operation failed: Code tells what failed, LegacyCode is the error number shown
    /// to the user.
    /// </summary>
    [Serializable]
    public class ServiceOperationException : Exception
    {
        public ServiceOperationException(string message, int code, int legacyCode, Exception innerException = null)
            : base(message, innerException)
        {
            Code = code;
            LegacyCode = legacyCode;
        }

        public int Code { get; private set; }

        public int LegacyCode { get; private set; }
    }
}
