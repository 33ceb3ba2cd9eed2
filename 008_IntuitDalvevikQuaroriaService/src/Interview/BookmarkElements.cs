using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;
using Intuit.Dalvevik.Quaroria.Service.Outline;


namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
   /// <summary>
   /// The element node
   /// </summary>
   [System.SerializableAttribute()]
   [DesignerCategoryAttribute("code")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
   [XmlType(Namespace = "intuit:tax:bookmarks", IncludeInSchema = true)]
   public class FormFieldElement
   {
      private string identifierField;

      private int copyField;

      private bool copyFieldSpecified;

      private bool isMultiCopyField;

      private string parentTopicField;

      private string valueField;

      /// <summary>
      /// Gets or sets the identifier.
      /// </summary>
      /// <value>The identifier.</value>
      [XmlAttribute]
      public string Identifier
      {
         get
         {
            return this.identifierField;
         }
         set
         {
            this.identifierField = value;
         }
      }

      /// <summary>
      /// The copy number of the item
      /// </summary>
      [XmlAttribute]
      public int Copy
      {
         get
         {
            return this.copyField;
         }

         set
         {
            this.copyField = value;
         }
      }

      [XmlIgnore]
      public bool CopySpecified
      {
         get
         {
            return this.copyFieldSpecified;
         }

         set
         {
            this.copyFieldSpecified = value;
         }
      }

      [XmlAttribute]
      public bool IsMultiCopy
      {
         get
         {
            return this.isMultiCopyField;
         }

         set
         {
            this.isMultiCopyField = value;
         }
      }

      [XmlAttribute]
      public string ParentTopic
      {
         get
         {
            return this.parentTopicField;
         }

         set
         {
            this.parentTopicField = value;
         }
      }

      [XmlText]
      public string Value
      {
         get
         {
            return this.valueField;
         }

         set
         {
            this.valueField = value;
         }
      }

      public override bool Equals(object obj)
      {
         if (obj == null)
         {
            return false;
         }
         if (object.ReferenceEquals(this, obj))
         {
            return true;
         }
         if (GetType() != obj.GetType())
         {
            return false;
         }
         return CompareMembers((FormFieldElement)(obj));
      }

      public override int GetHashCode()
      {
         string useForHash = (Identifier == null || Identifier.Length == 0) ? "unknown" : Identifier;
         return BookmarkHelper.GetHashFromString(useForHash);
      }

      private bool CompareMembers(FormFieldElement right)
      {
         bool retval = true;

         if (!Identifier.Equals(right.Identifier))
         {
            return false;
         }
         if (IsMultiCopy != right.IsMultiCopy)
         {
            return false;
         }
         if (IsMultiCopy)
         {
            if (CopySpecified != right.CopySpecified)
            {
               return false;
            }
            if (CopySpecified)
            {
               if (Copy != right.Copy)
               {
                  return false;
               }
            }
         }
         if (!String.IsNullOrEmpty(ParentTopic))
         {
            if (String.IsNullOrEmpty(right.ParentTopic))
            {
               return false;
            }
            if (!ParentTopic.Equals(right.ParentTopic))
            {
               return false;
            }

         }
         else
         {
            return String.IsNullOrEmpty(right.ParentTopic);
         }
         return retval;
      }
   }

   /// <summary>
   /// Interview Context Type
   /// </summary>
   [System.SerializableAttribute()]
   [DesignerCategory("code")]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
   [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:bookmarks")]
   public class InterviewContextType
   {

      private FormFieldElement formField;

      private FormFieldElement fieldField;

      private int fileCopyField;

      private bool fileCopyFieldSpecified;


      public FormFieldElement Form
      {
         get
         {
            return this.formField;
         }
         set
         {
            this.formField = value;
         }
      }

      public FormFieldElement Field
      {
         get
         {
            return this.fieldField;
         }
         set
         {
            this.fieldField = value;
         }
      }

      [System.Xml.Serialization.XmlAttributeAttribute()]
      public int FileCopy
      {
         get
         {
            return this.fileCopyField;
         }
         set
         {
            this.fileCopyField = value;
         }
      }

      [System.Xml.Serialization.XmlIgnoreAttribute()]
      public bool FileCopySpecified
      {
         get
         {
            return this.fileCopyFieldSpecified;
         }
         set
         {
            this.fileCopyFieldSpecified = value;
         }
      }

      public override int GetHashCode()
      {
         if (Form != null)
         {
            return Form.GetHashCode();
         }
         else
         {
            return BookmarkHelper.GetHashFromString("unknown");
         }
      }

      public override bool Equals(object obj)
      {
         if (obj == null)
         {
            return false;
         }
         if (object.ReferenceEquals(this, obj))
         {
            return true;
         }
         if (GetType() != obj.GetType())
         {
            return false;
         }
         return this.CompareMembers((InterviewContextType)(obj));
      }

      private bool CompareMembers(InterviewContextType right)
      {
         bool retval = true;
         if (FileCopySpecified == right.FileCopySpecified && FileCopySpecified)
         {
            if (FileCopy == right.FileCopy)
            {
               return true;
            }
         }

         if (Form != null)
         {
            if (!Form.Equals(right.Form))
            {
               return false;
            }
         }
         else if (right.Form != null)
         {
            return false;
         }
         return retval;
      }
   }


   /// <summary>
   /// The Bookmark node, this is the Interview bookmark
   /// </summary>
   [System.SerializableAttribute()]
   [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
   [XmlType(Namespace = "intuit:tax:bookmarks", IncludeInSchema = true)]
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [DesignerCategory("code")]
   public class InterviewBookmarkElement : BookmarkElement
   {
      private string topicIdField;

      private string formSetIdField;

      private InterviewContextType contextField;

      private int interviewTypeField;

      private bool interviewTypeFieldSpecified;

      private string myAbsoluteInterviewTopicUrlEntry;

      /// <summary>
      /// Gets or sets the topic id.
      /// </summary>
      /// <value>The topic id.</value>
      public string TopicId
      {
         get
         {
            return this.topicIdField;
         }
         set
         {
            this.topicIdField = value;
         }
      }

      public string FormSetId
      {
         get
         {
            return this.formSetIdField;
         }
         set
         {
            this.formSetIdField = value;
         }
      }

      /// <summary>
      /// Gets or sets the interview context.
      /// </summary>
      /// <value>The interview context.</value>
      public InterviewContextType Context
      {
         get
         {
            return this.contextField;
         }
         set
         {
            this.contextField = value;
         }
      }

      [XmlAttribute]
      public int InterviewType
      {
         get
         {
            return this.interviewTypeField;
         }

         set
         {
            this.interviewTypeField = value;
         }
      }

      [XmlIgnore]
      public bool InterviewTypeSpecified
      {
         get
         {
            return this.interviewTypeFieldSpecified;
         }

         set
         {
            this.interviewTypeFieldSpecified = value;
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is EF interview.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is EF interview; otherwise, <c>false</c>.
      /// </value>
      [XmlIgnore]
      public bool IsEFInterview { get; set; }

      /// <summary>
      /// Gets a value indicating whether this instance has context.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance has context; otherwise, <c>false</c>.
      /// </value>
      public bool HasContext
      {
         get
         {
            return this.Context != null;
         }
      }
      /// <summary>
      /// Specialized version of GetHashCode so that we can put
      /// bookmarks into collections without having to match up
      /// their contexts.
      /// </summary>
      public override int GetHashCode()
      {
         string useForHash = (TopicId == null || TopicId.Length == 0) ? "unknown" : TopicId;
         return BookmarkHelper.GetHashFromString(useForHash);
      }

      public override bool Equals(object obj)
      {
         if (obj == null)
         {
            return false;
         }
         if (object.ReferenceEquals(this, obj))
         {
            return true;
         }
         if (GetType() != obj.GetType())
         {
            return false;
         }
         return CompareMembers((InterviewBookmarkElement)(obj));
      }

      private bool CompareMembers(InterviewBookmarkElement right)
      {
         bool retval = true;

         if (!String.Equals(TopicId, right.TopicId))
         {
            return false;
         }
         if (InterviewType != right.InterviewType)
         {
            return false;
         }
         if (!String.Equals(FormSetId, right.FormSetId))
         {
            return false;
         }
         if (HasContext != right.HasContext)
         {
            return false;
         }
         if (HasContext)
         {
            if (!Context.Equals(right.Context))
            {
               return false;
            }
         }
         return retval;
      }

      public bool HasTemplateContext
      {
         get
         {
            bool retval = false;
            if (HasContext && !String.IsNullOrEmpty(FormSetId) &&
               Context.Form != null && !String.IsNullOrEmpty(Context.Form.Identifier))
            {
               retval = true;
            }
            return retval;
         }
      }
      public string TemplateContextUrlEntry
      {
         get
         {
            string retval = null;
            if (HasContext)
            {
               retval = FormSetId + ":" + Context.Form.Identifier;
               if (Context.Field != null)
               {
                  retval += "." + Context.Field.Identifier;
               }
            }
            return retval;
         }
      }

      public bool HasCopyContext
      {
         get
         {
            bool retval = false;
            if (HasContext)
            {
               if (Context.Form != null)
               {
                  if (Context.Form.IsMultiCopy || (Context.Field != null && Context.Field.IsMultiCopy))
                  {
                     if (!String.IsNullOrEmpty(FormSetId) && !String.IsNullOrEmpty(Context.Form.Identifier))
                     {
                        retval = true;
                     }
                  }
               }
            }
            return retval;
         }
      }

      public string CopyContextUrlEntry
      {
         get
         {
            StringBuilder sb = new StringBuilder();
            if (HasContext)
            {
               sb.Append(FormSetId);
               sb.Append(':');
               sb.Append(Context.Form.Identifier);
               if (Context.Form.CopySpecified)
               {
                  sb.Append('[');
                  sb.Append(Context.Form.Copy.ToString());
                  sb.Append(']');
               }
               if (Context.Field != null)
               {
                  sb.Append('.');
                  sb.Append(Context.Field.Identifier);
                  if (Context.Field.CopySpecified)
                  {
                     sb.Append('[');
                     sb.Append(Context.Field.Copy.ToString());
                     sb.Append(']');
                  }
               }
               return sb.ToString();
            }
            return null;
         }
      }

      public bool HasAbsoluteContext
      {
         get
         {
            bool retval = false;
            if (Context != null)
            {
               retval = !String.IsNullOrEmpty(FormSetId) && Context.FileCopySpecified;
            }
            return retval;
         }
      }

      public string AbsoluteContextUrlEntry
      {
         get
         {
            StringBuilder sb = new StringBuilder();
            if (Context != null)
            {
               sb.Append(FormSetId);
               sb.Append(':');
               sb.Append(Context.FileCopy.ToString());
               if (Context.Field != null)
               {
                  sb.Append('.');
                  sb.Append(Context.Field.Identifier);
                  if (Context.Field.CopySpecified)
                  {
                     sb.Append('[');
                     sb.Append(Context.Field.Copy.ToString());
                     sb.Append(']');
                  }
               }
               return sb.ToString();
            }
            return null;
         }
      }
      /// <summary>
      /// Gets or sets a value indicating whether this instance is interview type mapping needed.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is interview type mapping needed; otherwise, <c>false</c>.
      /// </value>
      [XmlIgnore]
      public bool IsInterviewTypeMappingNeeded { get; set; }

      /// <summary>
      /// Absolutes the interview topic URL entry.
      /// </summary>
      public string AbsoluteInterviewTopicUrlEntry
      {
         get
         {
            return myAbsoluteInterviewTopicUrlEntry;
         }
         set
         {
            if (!string.IsNullOrEmpty(value) &&
                myAbsoluteInterviewTopicUrlEntry != value)
            {
               myAbsoluteInterviewTopicUrlEntry = value;
               string[] parts = value.Split(new char[] { ':' });
               if (parts.Length == 3)
               {
                  FormSetId = parts[0].ToUpper();
                  TopicId = parts[2].ToUpper();
                  try
                  {
                     InterviewType =
                        (int)Enum.Parse(typeof(InterviewTypes), parts[1], true);
                     InterviewTypeSpecified = true;
                     IsInterviewTypeMappingNeeded = true;
                  }
                  catch (ArgumentException)
                  {
                     IsInterviewTypeMappingNeeded = false;
                     InterviewTypeSpecified = false;
                     InterviewType = 0;
                  }
               }
            }
         }
      }
   }

   /// <summary>
   /// Various helper methods for working with QUARORIA bookmarks.
   /// </summary>
   public class BookmarkHelper
   {
      private static readonly int myMultiplier = 89;

      /// <summary>
      /// Gets the hash code from string.
      /// </summary>
      /// <param name="useForHash">The use for hash.</param>
      public static int GetHashFromString(string useForHash)
      {
         int hashCode = 0;
         int length = useForHash.Length;
         if (length > 0)
         {
            char first = useForHash[0];
            char last = useForHash[length - 1];
            int hashBase = first + length;
            hashCode = (myMultiplier * hashBase) + last + length;
         }
         return hashCode;
      }
   }
}
