using System.ComponentModel;

namespace Intuit.Dalvevik.Quaroria.Service.Interview.Interview.ViewModel
{
    ///<summary>
    /// The interview screen's model: the content the player paints.
    ///</summary>
    public class InterviewViewModel : INotifyPropertyChanged
    {
        private object myContent;

        public InterviewViewModel(object content)
        {
            myContent = content;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        ///<summary>Gets or sets the content shown.</summary>
        public object Content
        {
            get { return myContent; }
            set
            {
                myContent = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Content"));
            }
        }

        ///<summary>Lets go of the content.</summary>
        public void Release()
        {
            Content = null;
        }
    }

    ///<summary>
    /// The side bar's model: expanded or collapsed.
    ///</summary>
    public class SideBarViewModel : INotifyPropertyChanged
    {
        private bool myIsExpanded = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsExpanded
        {
            get { return myIsExpanded; }
            set
            {
                myIsExpanded = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsExpanded"));
            }
        }

        ///<summary>Gets a value indicating whether the side bar was unloaded.</summary>
        public bool IsUnloaded { get; private set; }

        public void Unload()
        {
            IsUnloaded = true;
            PropertyChanged = null;
        }
    }
}
