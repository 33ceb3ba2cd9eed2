using System;
using Microsoft.ClearScript.V8;
using Xunit;

namespace Intuit.Dalvevik.Tests
{
    /// <summary>
    /// A test that needs V8: skipped, with the reason, where ClearScript's native V8 cannot load
    /// (no build of it is served for Arm).
    /// </summary>
    public sealed class V8FactAttribute : FactAttribute
    {
        private static readonly string Unavailable = Probe();

        public V8FactAttribute()
        {
            if (Unavailable != null)
            {
                Skip = "V8 cannot load here: " + Unavailable;
            }
        }

        private static string Probe()
        {
            try
            {
                using (new V8ScriptEngine())
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return e.GetBaseException().Message;
            }
        }
    }
}
