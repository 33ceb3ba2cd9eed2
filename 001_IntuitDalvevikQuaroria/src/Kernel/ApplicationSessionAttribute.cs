namespace Intuit.Dalvevik.Quaroria.Kernel
{
    /// <summary>
    /// What is known about the current run of the application.
    /// </summary>
    public interface IApplicationSessionAttribute
    {
        bool IsFirstLaunchAfterInstallation { get; set; }
    }

    /// <summary>
    /// The session attributes of this run.
    /// </summary>
    public class ApplicationSessionAttribute : IApplicationSessionAttribute
    {
        private static readonly ApplicationSessionAttribute sInstance = new ApplicationSessionAttribute();

        private ApplicationSessionAttribute()
        {
        }

        public static ApplicationSessionAttribute Instance
        {
            get { return sInstance; }
        }

        public bool IsFirstLaunchAfterInstallation { get; set; }
    }
}
