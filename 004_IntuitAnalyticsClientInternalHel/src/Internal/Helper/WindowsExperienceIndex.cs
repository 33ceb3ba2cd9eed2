using System;

namespace Intuit.Analytics.Client.Internal.Helper
{
    /// <summary>
    /// The Windows Experience Index scores, read once from WMI's Win32_WinSAT. Without that class
    /// (or on any failure) InfoAvailable is false and the scores are null.
    /// </summary>
    internal class WindowsExperienceIndex
    {
        public WindowsExperienceIndex()
        {
            try
            {
                if (WmiUtilities.DoesWmiClassExist("Win32_WinSAT"))
                {
                    CpuScore = Score("CPUScore");
                    MemoryScore = Score("MemoryScore");
                    DiskScore = Score("DiskScore");
                    GraphicsScore = Score("GraphicsScore");
                    D3DScore = Score("D3DScore");
                    // The base score comes from the WinSPRLevel field.
                    BaseScore = Score("WinSPRLevel");
                    // True only when all six scores were read. One missing score makes it false,
                    // but the scores that were read stay set.
                    InfoAvailable = CpuScore != null && MemoryScore != null && DiskScore != null &&
                                    GraphicsScore != null && D3DScore != null && BaseScore != null;
                }
            }
            catch (Exception e)
            {
                // A failure part way through leaves the scores read before it in place.
                Logger.Error(e);
                InfoAvailable = false;
            }
        }

        private static float? Score(string field)
        {
            object value = WmiUtilities.QueryWmi("Win32_WinSAT", field);
            // Null when WMI gives no value; any other value must convert to float or the
            // constructor's catch takes over.
            return value == null ? (float?)null : Convert.ToSingle(value);
        }

        public bool InfoAvailable { get; private set; }

        public float? CpuScore { get; private set; }

        public float? MemoryScore { get; private set; }

        public float? DiskScore { get; private set; }

        public float? GraphicsScore { get; private set; }

        public float? D3DScore { get; private set; }

        public float? BaseScore { get; private set; }
    }
}
