using System;
using System.Collections.Generic;
using System.ComponentModel;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Quaroria.Service.Fuego;

namespace Intuit.Dalvevik.Quaroria.Service.Interview.Interview.ViewModel
{
    ///<summary>
    /// The interview screen's model: the content the player paints. It follows the screen of the
    /// registered interview presenter until released.
    ///</summary>
    public class InterviewViewModel : INotifyPropertyChanged
    {
        private object myContent;
        private InterviewPresenter myPresenter;

        public InterviewViewModel(object content)
        {
            myContent = content;
            myPresenter = Ioc.TryResolve<InterviewPresenter>();
            if (myPresenter != null)
            {
                myPresenter.ContentChanged += Presenter_ContentChanged;
            }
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

        ///<summary>The topics the interview offers.</summary>
        public IList<string> Topics
        {
            get { return FuegoServiceConfig.Topics; }
        }

        ///<summary>Plays a topic in the interview player.</summary>
        public void PlayTopic(string topic)
        {
            if (myPresenter != null)
            {
                myPresenter.PlayTopic(topic);
            }
        }

        ///<summary>Leaves the interview for the forms.</summary>
        public void GoToForms()
        {
            if (myPresenter != null)
            {
                myPresenter.GoToForms();
            }
        }

        ///<summary>Lets go of the content and of the presenter.</summary>
        public void Release()
        {
            if (myPresenter != null)
            {
                myPresenter.ContentChanged -= Presenter_ContentChanged;
                myPresenter = null;
            }

            Content = null;
        }

        private void Presenter_ContentChanged(object sender, EventArgs e)
        {
            Content = ((InterviewPresenter)sender).Content;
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

        public void Unload()
        {
            PropertyChanged = null;
        }
    }
}
