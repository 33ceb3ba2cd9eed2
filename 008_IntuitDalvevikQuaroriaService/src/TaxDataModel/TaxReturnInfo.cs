using System;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This class provides data about a return file.
    /// </summary>
    /// <remarks>WI112077: Need a mnemonic way to say - what documents do we have?</remarks>
    public class ReturnInfo
    {
        ///<summary>
        /// A constant well known status value.
        ///</summary>
        public const string StatusPending = "Check E-file Status Now";

        ///<summary>
        /// A constant well known status value.
        ///</summary>
        public const string StatusAccepted = "Return Accepted";

        ///<summary>
        /// A constant well known status value.
        ///</summary>
        public const string StatusRejected = "Return Rejected";

        ///<summary>
        /// A constant well known status value.
        ///</summary>
        public const string StatusPrintedForFiling = "Return Printed for Filing";

        ///<summary>
        /// A constant well known status value.
        ///</summary>
        public const string StatusNotPrintedOrEfiled = "Not Printed or E-filed";

        ///<summary>
        /// A constant well known status value.
        ///</summary>
        public const string StatusUnknown = "Unknown";

        private string myFileName = null;
        private string myDisplayName = null;
        private bool myEFiled = false;
        private string myStatusText = null;
        private string myModDate = null;
        private string myModTime = null;
        private string myTemplateId = null;

        ///<summary>
        /// Initializes a new instance of the <see cref="ReturnInfo"/> class.
        ///</summary>
        ///<param name="fileName">The name of the file found on disk.</param>
        ///<param name="statusText">The status of the return.</param>
        ///<param name="templateId">The Tax return group template Id.</param>
        /// <remarks>This is primarily used when creating a set of unamed return info objects.</remarks>
        public ReturnInfo(string fileName, string statusText, string templateId)
        {
            // The path is stored even when the file is missing; every other field then stays null
            // and EFiled false.
            myFileName = fileName;
            // FileInfo throws for a null, empty or malformed path, so a bad name fails here rather
            // than yielding an empty object.
            System.IO.FileInfo file = new System.IO.FileInfo(myFileName);
            if (file.Exists)
            {
                myDisplayName = file.Name;
                if (!string.IsNullOrEmpty(file.Extension))
                {
                    // Replace removes every occurrence of the extension text, not just the
                    // trailing one, e.g. "a.tax.b.tax" becomes "a.b".
                    myDisplayName = myDisplayName.Replace(file.Extension, "");
                }

                myStatusText = statusText;
                // Formatted with the current culture, so the text differs between machines.
                myModDate = file.LastWriteTime.ToShortDateString();
                myModTime = file.LastWriteTime.ToShortTimeString();

                // Only the pending, accepted and rejected statuses count as e-filed; matching is
                // exact and case-sensitive.
                myEFiled = (myStatusText == StatusPending || myStatusText == StatusAccepted || myStatusText == StatusRejected);
                myTemplateId = templateId;
            }
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="ReturnInfo"/> class.
        ///</summary>
        ///<param name="displayName">The name for display.</param>
        ///<param name="modDate">The last modified date.</param>
        ///<param name="fileName">The filename for the return.</param>
        ///<param name="statusText">The status of the return.</param>
        ///<param name="efiled">A flag whether we consider the return efiled or not.</param>
        ///<param name="templateId">The tax return group template Id.</param>
        /// <remarks>This is primarily used when creating a named return info object.</remarks>
        public ReturnInfo(string displayName, string modDate, string fileName, string statusText, bool efiled,
                           string templateId)
        {
            // No file check here: values are taken as given and ModTime stays null.
            myDisplayName = displayName;
            myModDate = modDate;
            myFileName = fileName;
            myStatusText = statusText;
            myEFiled = efiled;
            myTemplateId = templateId;
        }

        ///<summary>
        /// Gets filename.
        ///</summary>
        public string FileName
        {
            get
            {
                return myFileName;
            }
        }

        ///<summary>
        /// Gets displaye name.
        ///</summary>
        public string DisplayName
        {
            get
            {
                return myDisplayName;
            }
        }

        ///<summary>
        /// Gets a value indicating whether this instance is EFiled.
        ///</summary>
        ///<value><c>true</c> if this instance is EFiled; otherwise, <c>false</c>.</value>
        public bool EFiled
        {
            get
            {
                return myEFiled;
            }
        }

        ///<summary>
        /// Gets the status.
        ///</summary>
        public string StatusText
        {
            get
            {
                return myStatusText;
            }
        }

        ///<summary>
        /// Gets the last modified date.
        ///</summary>
        public string ModDate
        {
            get
            {
                return myModDate;
            }
            internal set
            {
                myModDate = value;
            }
        }

        ///<summary>
        /// Gets the last modified time.
        ///</summary>
        public string ModTime
        {
            get
            {
                return myModTime;
            }
            internal set
            {
                myModTime = value;
            }
        }

        ///<summary>
        /// Gets the tax return template Id.
        ///</summary>
        public string TemplateId
        {
            get
            {
                return myTemplateId;
            }
        }

        ///<summary>Returns a string that represents the current object. </summary>
        ///<filterpriority>2</filterpriority>
        ///<returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return myFileName;
        }

        ///<summary>Determines whether the specified Object is equal to the current Object. </summary>
        ///<returns>true if the specified Object  is equal to the current Object; otherwise, false.</returns>
        ///<param name="obj">The Object to compare with the current Object. </param>
        ///<filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            bool returnValue = false;
            if (obj != null)
            {
                // Exact type match, so subclasses never compare equal to this class.
                if (obj.GetType() == typeof(ReturnInfo))
                {
                    ReturnInfo compareTo = obj as ReturnInfo;
                    if (compareTo != null)
                    {
                        // Equality rests only on the file name, compared ordinally and
                        // case-sensitively; two instances with null names are never equal, not
                        // even to themselves.
                        if ((myFileName != null) && (myFileName.Equals(compareTo.myFileName)))
                        {
                            returnValue = true;
                        }
                    }
                }
            }
            return returnValue;
        }

        ///<summary>Serves as a hash function for a particular type. </summary>
        ///<returns>A hash code for the current Object.</returns>
        ///<filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Throws NullReferenceException when the file name is null, e.g. from the display-name
            // constructor given null.
            return myFileName.GetHashCode();
        }

        ///<summary>
        /// Compares two return info objects for equality.
        ///</summary>
        ///<param name="obj1">Left of the equal sign.</param>
        ///<param name="obj2">Right of the equal sign.</param>
        ///<returns>True, if obj1 equals obj2. False, otherwise.</returns>
        public static bool operator ==(ReturnInfo obj1, ReturnInfo obj2)
        {
            // The casts to object avoid recursing into this operator.
            if ((object)obj1 != null)
            {
                return obj1.Equals(obj2);
            }
            else
            {
                // If you're here the obj1 is null. So what about obj2?
                return ((object)obj2 == null);
            }
        }

        ///<summary>
        /// Compares two return info objects for equality.
        ///</summary>
        ///<param name="obj1">Left of the inequality operator.</param>
        ///<param name="obj2">Right of the inequality operator.</param>
        ///<returns>True if obj1 does not equal obj2.  False, otherwise.</returns>
        public static bool operator !=(ReturnInfo obj1, ReturnInfo obj2)
        {
            if ((object)obj1 != null)
            {
                // Defined as the negation of Equals, so it stays consistent with ==.
                return !(obj1.Equals(obj2));
            }
            else
            {
                // Right of the inequality, obj1 is null.  Left of the inequality Does obj2 have null to compare against?
                return !((object)obj2 == null);
            }
        }
    }

    ///<summary>
    /// Constants used by tax return document states.
    ///</summary>
    /// <remarks>QUARORIA104115: Need to add code to detect which states are installed.</remarks>
    public static class TaxReturnStatesConsts
    {
        ///<summary>
        /// State added to return. Key used in the Message Bus Q.
        ///</summary>
        public static readonly string StateAddedToReturn =
            "Intuit.Dalvevik.Quaroria.Service.TaxDataModel.ITaxReturnStates.StateAddedToReturn";

        ///<summary>
        /// State Installed. Key used in QuaroriaEnvironment message bus q.
        ///</summary>
        public static readonly string StateInstalled =
            "Intuit.Dalvevik.Quaroria.Service.TaxDataModel.ITaxReturnStates.StateInstalled";
    }
}
