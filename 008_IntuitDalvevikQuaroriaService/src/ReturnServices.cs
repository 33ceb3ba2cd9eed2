namespace Intuit.Dalvevik.Quaroria.Service
{
    ///<summary>
    /// Bookmarks of the open return.
    ///</summary>
    public interface IBookmarks
    {
        ///<summary>Loads the bookmarks of the return just opened.</summary>
        void Initialize();
    }

    ///<summary>
    /// Values kept with a return outside its forms.
    ///</summary>
    public interface IPersistentStore
    {
        ///<summary>Loads the values of the return just opened.</summary>
        void LoadPersistence();
    }

    ///<summary>
    /// PDF documents attached to a return.
    ///</summary>
    public interface IPDFAttachments
    {
        ///<summary>Tells whether the return has attachments.</summary>
        bool HasAttachment();
    }
}
