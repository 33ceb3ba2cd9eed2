using System;

namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// PersistenceException corresponding to the IO container.
    /// </summary>
    [Serializable]
    public class PersistenceException : Exception
    {
        /// <summary>
        /// Constructors without an error code leave this at the enum's default value.
        /// </summary>
        private ContainerErrorCodes containerExceptionErrorCode;

        /// <summary>
        /// Container exception 
        /// </summary>
        public ContainerErrorCodes ContainerExceptionErrorCode
        {
            get
            {
                // Only base Exception state passes through the serialization constructor, so after
                // a serialization round trip this returns the default code.
                return containerExceptionErrorCode;
            }
        }

        /// <summary>
        /// Constructor of PersistenceException
        /// </summary>
        public PersistenceException()
        { }

        /// <summary>
        /// Constructor of PersistenceException
        /// </summary>
        /// <param name="message"></param>
        public PersistenceException(string message)
            : base(message)
        { }

        /// <summary>
        /// Constructor of PersistenceException.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public PersistenceException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor of PersistenceException.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected PersistenceException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context):
            base(info, context)
        {}

        /// <summary>
        /// Constructor of PersistenceException taking ContainerErrorCodes as an input.
        /// </summary>
        /// <param name="exceptionErrorCode"></param>
        public PersistenceException(ContainerErrorCodes exceptionErrorCode)
        {
            // No message is passed on, so Message is the default Exception text.
            this.containerExceptionErrorCode = exceptionErrorCode;
        }

        /// <summary>
        /// Constructor of PersistenceException taking message and ContainerErrorCodes as an input.
        /// </summary>
        /// <param name="exceptionErrorCode"></param>
        /// <param name="errorMessage"></param>
        public PersistenceException(ContainerErrorCodes exceptionErrorCode, string errorMessage)
            : base(errorMessage)
        {
            // The message goes to the base Exception, and the code is kept separately for callers
            // to switch on.
            this.containerExceptionErrorCode = exceptionErrorCode;
        }


        /// <summary>
        /// Constructor of PersistException taking message, innerexception and ContainerErrorCodes as input
        /// </summary>
        /// <param name="exceptionErrorCode"></param>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public PersistenceException(ContainerErrorCodes exceptionErrorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            // The inner exception is preserved, so the original I/O or crypto failure stays
            // reachable.
            this.containerExceptionErrorCode = exceptionErrorCode;
        }
    }
}
