using System;

namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
    /// <summary>
    /// Event argument passed to the ZoomEvent
    /// </summary>
    public class ZoomEventArgs : EventArgs
    {
        /// <summary>
        /// zoom in
        /// </summary>
        public static readonly ZoomType In = ZoomType.In;
        /// <summary>
        /// zoom out
        /// </summary>
        public static readonly ZoomType Out = ZoomType.Out;
        ///<summary>
        /// reset
        ///</summary>
        public static readonly ZoomType Reset = ZoomType.Reset;
        /// <summary>
        /// specific zoom level
        /// </summary>
        public static readonly ZoomType Specific = ZoomType.Specific;

        /// <summary>
        /// Null unless set; only meaningful when the indicator is Specific.
        /// </summary>
        private string myAmount;
        private ZoomType myType;

        /// <summary>
        /// The string representation of a the data entry number to be used
        /// as the zoom level amount. Not required or applicable to lesser zoom levels
        /// </summary>
        public string SpecificAmount
        {
            get
            {
                return myAmount;
            }
            set
            {
                myAmount = value;
            }
        }

        /// <summary>
        /// the zoom level
        /// </summary>
        public ZoomType ZoomIndicator
        {
            get
            {
                return myType;
            }
            set
            {
                myType = value;
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="type">the zoom level</param>
        public ZoomEventArgs(ZoomType type)
        {
            // SpecificAmount is left null; callers using Specific must set it separately.
            ZoomIndicator = type;
        }
    }
}
