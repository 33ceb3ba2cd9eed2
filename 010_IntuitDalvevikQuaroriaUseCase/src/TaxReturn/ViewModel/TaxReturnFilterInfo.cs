/*
 * Holds the details of one transferable return for display and selection. Each instance carries a
 * file name, a modified date kept as text and the full path. Transfer code reads only
 * FullFileName, so the other two fields serve display alone.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel
{
    public class TaxReturnFilterInfo
    {
        private string myFileName;
        private string myModifiedDate;
        private string myFullFileName;

        public string FileName
        {
            get
            {
                return myFileName;
            }

            set
            {
                myFileName = value;
            }
        }

        public string ModifiedDate
        {
            get
            {
                return myModifiedDate;
            }

            set
            {
                myModifiedDate = value;
            }
        }

        public string FullFileName
        {
            get
            {
                return myFullFileName;
            }
            set
            {
                myFullFileName = value;
            }
        }

        /// <summary>
        /// Stores the three values exactly as given, with no checks, so any of them may be null or
        /// empty.
        /// </summary>
        public TaxReturnFilterInfo(string filename, string date, string fullFileName)
        {
            myFileName = filename;
            myModifiedDate = date;
            myFullFileName = fullFileName;
        }
    }
}
