namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    using System;
    using System.Collections.Generic;
    using Intuit.Dalvevik.Quaroria.Service.Interview;

    /// <remarks>
    /// The NavigationChangeEventArgs class tells whether the outline
    /// switched to the interview or to another section and carries
    /// the title and community tags of the new location.
    /// </remarks>
    public class NavigationChangeEventArgs : EventArgs
    {
        #region Data Members
        /// <summary>
        /// Starts true, but every constructor shown overwrites it from its argument.
        /// </summary>
        private bool isInterview = true;
        #endregion

        #region Instance Initialization
        public NavigationChangeEventArgs(bool isInterview)
        {
            // Goes through the setter, so a derived class sees the same stored flag.
            IsInterview = isInterview;
        }
        #endregion

        #region Attributes
        public bool IsInterview
        {
            get
            {
                return isInterview;
            }
            set
            {
                isInterview = value;
            }
        }

        /// <summary>
        /// Null unless the raiser sets it; the constructor does not take a title.
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        public string LiveCommunityTags
        {
            get;
            set;
        }
        #endregion
    }

    /// <remarks>
    /// The EZStepChangeEventArgs class describes a change to a location
    /// in the EZSTEP section of the interview outline.
    /// </remarks>
    public class EZStepChangeEventArgs : NavigationChangeEventArgs
    {
        #region Instance Initialization
        /// <summary>
        /// Always passes false, since an EZStep location is never the interview section.
        /// </summary>
        public EZStepChangeEventArgs() : base(false)
        {
        }
        #endregion

        #region Attributes
        public string DialogId
        {
            get;
            set;
        }

        public string TopicId
        {
            get;
            set;
        }

        public string EntryPointId
        {
            get;
            set;
        }

        public string FormsetId
        {
            get;
            set;
        }

        /// <summary>
        /// Tells the receiver whether the new EZStep location may be bookmarked.
        /// </summary>
        public bool BookmarkEnabled
        {
            get;
            set;
        }
        #endregion
    }

    /// <remarks>
    /// The NavigatedEventArgs class carries the context reached
    /// after a navigation request.
    /// </remarks>
    public class NavigatedEventArgs : EventArgs
    {
        #region Attributes
        public BookmarkElement NewContext
        {
            get;
            set;
        }
        #endregion

        #region Instance Initialization
        public NavigatedEventArgs(BookmarkElement context)
        {
            // Stored as given, so a null context reaches handlers unchanged.
            NewContext = context;
        }
        #endregion
    }

    /// <remarks>
    /// The NavigationEventArgs class wraps the arguments used to pass
    /// information about a request to navigate the interview outline
    /// as well as the result of the navigation request.
    /// </remarks>
    public abstract class NavigationEventArgs : EventArgs
    {
        #region Base Implementation
        /// <summary>
        /// Double dispatch: each subclass calls the visitor overload for its own type, so the
        /// visitor handles each kind of request without casting.
        /// </summary>
        public abstract bool accept(INavigationLocationVisitor visitor);
        #endregion

        #region Data Members
        private string title;
        #endregion

        #region Attributes
        /// <summary>
        /// Read-only; set once through the constructor and null for explicit and bookmark requests.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                return title;
            }
        }
        #endregion

        #region Instance Initialization
        public NavigationEventArgs(string dialogTitle)
        {
            this.title = dialogTitle;
        }
        #endregion
    }

    /// <remarks>
    /// The InterviewNavigationEventArgs class wraps the arguments used to pass
    /// information about a request to navigate the INTERVIEW section of
    /// the interview outline as well as the result of the navigation request.
    /// </remarks>
    public class InterviewNavigationEventArgs : NavigationEventArgs
    {
        #region Attributes
        /// <summary>
        /// The collection is kept by reference, so later changes by the caller show here.
        /// </summary>
        public ICollection<OutlineItem> PathToCurrentItem
        {
            get
            {
                return path;
            }
        }

        public string Tags
        {
            get
            {
                return tags;
            }
        }
        #endregion

        #region Data Members
        private ICollection<OutlineItem> path;

        private string tags;
        #endregion

        #region Instance Initialization
        public InterviewNavigationEventArgs(ICollection<OutlineItem> pathToCurrentItem, string dialogTitle, string communityTags) : base (dialogTitle)
        {
            path = pathToCurrentItem;
            tags = communityTags;
        }
        #endregion

        #region Base Implementation
        /// <summary>
        /// Returns whatever the visitor reports for this location.
        /// </summary>
        public override bool  accept(INavigationLocationVisitor visitor)
        {
            return visitor.visit(this);
        }
        #endregion
    }

    /// <remarks>
    /// The EZStepNavigationEventArgs class wraps the arguments used to pass
    /// information about a request to navigate the EZSTEP section of
    /// the interview outline as well as the result of the navigation request.
    /// </remarks>
    public class EZStepNavigationEventArgs : NavigationEventArgs
    {
        #region Attributes
        public string TopicId
        {
            get
            {
                return topicId;
            }
        }

        public string EntryPointId
        {
            get
            {
                return entryPointId;
            }
        }
        #endregion

        #region Data Members
        private string topicId;

        private string entryPointId;
        #endregion

        #region Instance Initialization
        public EZStepNavigationEventArgs(string topicId, string entryPointId, string dialogTitle)
            : base(dialogTitle)
        {
            this.topicId = topicId;

            this.entryPointId = entryPointId;
        }
        #endregion

        #region Base Implementation
        public override bool accept(INavigationLocationVisitor visitor)
        {
            return visitor.visit(this);
        }
        #endregion
    }

    /// <summary>
    /// Requests navigation to a location named by a tag rather than by an outline path; no dialog
    /// title is passed.
    /// </summary>
    public class ExplicitNavigationEventArgs : NavigationEventArgs
    {
        /// <summary>
        /// The tag is stored without checking; null or empty is passed on as is.
        /// </summary>
        public ExplicitNavigationEventArgs(string wellDefinedTag) : base(null)
        {
            myTag = wellDefinedTag;
        }

        public string Tag
        {
            get
            {
                return myTag;
            }
        }

        #region Base Implementation
        public override bool accept(INavigationLocationVisitor visitor)
        {
            return visitor.visit(this);
        }
        #endregion

        private string myTag;
    }

    /// <summary>
    /// Requests a jump to a bookmark the user created; the bookmark data is opaque here.
    /// </summary>
    public class NavigateToUserCreatedBookmarkArgs : NavigationEventArgs
    {
        public NavigateToUserCreatedBookmarkArgs(object data) : base(null)
        {
            bookmarkData = data;
        }

        public object BookmarkData
        {
            get
            {
                return bookmarkData;
            }
        }

        #region Base Implementation
        /// <summary>
        /// Never visits; always returns false, so visitor-based handling skips this request and a
        /// receiver must check the type directly.
        /// </summary>
        public override bool accept(INavigationLocationVisitor visitor)
        {
            return false;
        }
        #endregion

        private object bookmarkData;
    }

    /// <summary>
    /// Stores information about an item in the outline
    /// that matched the search term.
    /// </summary>
    public class SearchItem
    {
        #region Attributes

        public string Description
        {
            get { return this.myDescription; }
            set { this.myDescription = value; }
        }

        public OutlineItem Item
        {
            get { return this.myOutlineItem; }
            set { this.myOutlineItem = value; }
        }

        #endregion

        #region Data Members

        private string myDescription;

        private OutlineItem myOutlineItem;

        #endregion
    }
}
