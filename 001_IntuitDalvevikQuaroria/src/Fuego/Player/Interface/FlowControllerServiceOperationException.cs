/*
 * Wraps a failed service call in an exception whose message and properties both carry the service
 * name, the operation and a numeric code. The two BuildException factories compose the message and
 * fill the properties in one step. Instances made through the plain constructors leave the name
 * and operation null and the code zero until set.
 */
using System;
using System.Text;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface
{   
    [Serializable]
    public class FlowControllerServiceOperationException : Exception
    {
        /// <summary>
        /// These back the public properties and are assigned only through their setters, never by
        /// the constructors.
        /// </summary>
        private string myServiceName;
        private string myServiceMethod;
        private int myCode;

        public FlowControllerServiceOperationException(string message) : base(message) { }
        public FlowControllerServiceOperationException(string message, Exception innerException) : base(message, innerException) { }
        public string ServiceName
        {
            get
            {
                return this.myServiceName;
            }

            set
            {
                this.myServiceName = value;
            }
        }
        public string ServiceOperation
        {
            get
            {
                return this.myServiceMethod;
            }

            set
            {
                this.myServiceMethod = value;
            }
        }
        public int Code
        {
            get
            {
                return this.myCode;
            }

            set
            {
                this.myCode = value;
            }
        }

        /// <summary>
        /// For code 5, message "Timed out", name "Billing" and operation "Charge", Message becomes
        /// "Timed out; ServiceName=Billing; ServiceOperation=Charge". A null argument is formatted
        /// as empty text.
        /// </summary>
        public static FlowControllerServiceOperationException BuildException(int code, string message, string name, string operation)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}; ServiceName={1}; ServiceOperation={2}", message, name, operation);
            FlowControllerServiceOperationException e = new FlowControllerServiceOperationException(sb.ToString());
            e.ServiceName = name;
            e.ServiceOperation = operation;
            e.Code = code;
            return e;
        }

        /// <summary>
        /// Same composition as the overload above, but the inner exception is kept as
        /// InnerException.
        /// </summary>
        public static FlowControllerServiceOperationException BuildException(int code, string message, string name, string operation, Exception inner )
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}; ServiceName={1}; ServiceOperation={2}", message, name, operation);
            FlowControllerServiceOperationException e = new FlowControllerServiceOperationException(sb.ToString(), inner);
            e.ServiceName = name;
            e.ServiceOperation = operation;
            e.Code = code;
            return e;
        }
    }
}
