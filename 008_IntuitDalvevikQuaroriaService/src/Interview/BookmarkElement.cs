using System.ComponentModel;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
   /// <summary>
   /// A bookmark: the context a navigation reaches (see <see cref="InterviewBookmarkElement"/>).
   /// </summary>
   [System.SerializableAttribute()]
   [DesignerCategory("code")]
   [XmlType(Namespace = "intuit:tax:bookmarks", IncludeInSchema = true)]
   [XmlInclude(typeof(InterviewBookmarkElement))]
   public abstract class BookmarkElement
   {
   }
}
