using System;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    /// <summary>
    /// Class defines the properties of a tax return file.
    /// </summary>
    public class TRMFileInfoItem
    {
        /// <summary>
        /// Compares every displayed field except IsStatusVisible. It must stay in step with
        /// GetHashCode.
        /// </summary>
        protected bool Equals(TRMFileInfoItem other)
        {
            return string.Equals(FileName, other.FileName) && string.Equals(LastModified, other.LastModified) &&
                string.Equals(FullFileName, other.FullFileName) && string.Equals(Status, other.Status) &&
                EFiled.Equals(other.EFiled) && string.Equals(TemplateID, other.TemplateID) &&
                string.Equals(LastCloudBackupDate, other.LastCloudBackupDate) &&
                IsLastCloudBackupDateVisible.Equals(other.IsLastCloudBackupDateVisible) &&
                string.Equals(IconPath, other.IconPath);
        }

        /// <summary>
        /// Combines fields with the 397 multiplier; integer overflow just wraps. IsStatusVisible is
        /// left out to match Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = FileName != null ? FileName.GetHashCode() : 0;
            hashCode = (hashCode * 397) ^ (LastModified != null ? LastModified.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (FullFileName != null ? FullFileName.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Status != null ? Status.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ EFiled.GetHashCode();
            hashCode = (hashCode * 397) ^ (TemplateID != null ? TemplateID.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (IconPath != null ? IconPath.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (LastCloudBackupDate != null ? LastCloudBackupDate.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ IsLastCloudBackupDateVisible.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Name of the file containing return data. 
        /// </summary>
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Date the file was last modified
        /// </summary>
        public string LastModified
        {
            get;
            set;
        }

        /// <summary>
        /// Full name of the file, typically a path.
        /// </summary>
        public string FullFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Status of the return, as it relates to submission.
        /// </summary>
        public string Status
        {
            get;
            set;
        }

        /// <summary>
        /// Represents whether the return was filed electronically or not
        /// </summary>
        public bool EFiled
        {
            get;
            set;
        }

        /// <summary>
        /// Id representing the template type of this return
        /// </summary>
        public string TemplateID
        {
            get;
            set;
        }

        public string IconPath
        {
            get;
            set;
        }

        public string LastCloudBackupDate
        {
            get;
            set;
        }

        public bool IsLastCloudBackupDateVisible
        {
            get;
            set;
        }

        public bool IsStatusVisible
        {
            get;
            set;
        }
        
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((TRMFileInfoItem)obj);
        }

        /// <summary>
        /// This method is created and set Empty Object.
        /// </summary>
        /// <returns>Empty TRMFileInfoItem</returns>
        public static TRMFileInfoItem GetEmptyTRMItem()
        {
            // Same shape as the placeholder row FileListViewModel builds; IsEmpty recognises both.
            return new TRMFileInfoItem
            {
                FileName = "No Files Found"
            };
        }

        /// <summary>
        /// This method will check for any empty TRM Info
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // The file name must be the exact placeholder text and every other field empty; the
            // cloud and visibility fields are not checked.
            return (FileName == "No Files Found" && string.IsNullOrEmpty(LastModified) && string.IsNullOrEmpty(FullFileName) && 
                string.IsNullOrEmpty(Status) && !EFiled && string.IsNullOrEmpty(TemplateID) && string.IsNullOrEmpty(IconPath));
        }

    }
}
