using System.ComponentModel;

namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// Base of the view models: property change notification and design-time detection, with no
    /// WPF types, so view models run wherever plain .NET does.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// True while a designer, not the application, hosts the view model.
        /// </summary>
        public bool IsInDesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Tells apart design, debug and run time, so view models can act differently in each.
    /// </summary>
    public enum ViewExecutionContext
    {
        DesignTime,
        DebugTime,
        RunTime
    }
}
