/*
 * Holds a header name-to-value map exposed as a settable dictionary property.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    internal class WebHeader
    {
        public Dictionary<string, string> headers { get; set; }
    }
}
