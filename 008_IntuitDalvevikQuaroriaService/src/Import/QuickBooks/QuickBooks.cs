using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Quaroria.Service.Import.QuickBooks
{
    ///<summary>
    /// The outcome of reaching QuickBooks; SUCCESS, Success and Installed are one value.
    ///</summary>
    public enum QBConnectStatus
    {
        SUCCESS = 0,
        Success = SUCCESS,
        Installed = SUCCESS,
        NotInstalled,
        FileNotFound,
        InvalidFile,
    }

    ///<summary>
    /// The kinds of QuickBooks connector.
    ///</summary>
    public enum ConnectorType
    {
        Desktop,
    }

    ///<summary>
    /// A QuickBooks company file.
    ///</summary>
    public class CompanyInfo
    {
        ///<summary>Gets or sets the company name.</summary>
        public string CompanyName { get; set; }

        ///<summary>Gets or sets the tax form the company files (1065, 1120, 1120S...).</summary>
        public string TaxForm { get; set; }

        ///<summary>Gets or sets the file name.</summary>
        public string FileName { get; set; }

        ///<summary>Gets or sets the folder of the file.</summary>
        public string FileLocation { get; set; }

        ///<summary>Gets or sets the full path of the file.</summary>
        public string FilePath { get; set; }

        ///<summary>Gets or sets when the file was last changed.</summary>
        public DateTime LastModifiedDate { get; set; }
    }

    ///<summary>
    /// A connection to QuickBooks.
    ///</summary>
    public interface IQBConnector
    {
        ///<summary>Gets the company of the open connection.</summary>
        CompanyInfo CurrentCompanyInfo { get; }

        ///<summary>Gets a value indicating whether a company file is open.</summary>
        bool IsConnectionOpen { get; }

        ///<summary>Tells whether QuickBooks can be reached.</summary>
        QBConnectStatus CanConnect();

        ///<summary>Lists the company files found.</summary>
        IList<CompanyInfo> GetCompanies();

        ///<summary>Opens a company file.</summary>
        QBConnectStatus Connect(string fileName);

        ///<summary>Closes the company file.</summary>
        void Disconnect();
    }

    ///<summary>
    /// Makes QuickBooks connectors.
    ///</summary>
    public static class QBConnectorFactory
    {
        ///<summary>Makes a connector of a kind.</summary>
        public static IQBConnector CreateConnector(ConnectorType type)
        {
            return new QBDesktopConnector();
        }
    }

    ///<summary>
    /// Reports import errors.
    ///</summary>
    public static class QBImportUtil
    {
        ///<summary>Raised with the message of each error reported.</summary>
        public static event EventHandler<ImportErrorEventArgs> ErrorReported;

        ///<summary>Logs the error and tells the listeners.</summary>
        public static void ReportError(string message)
        {
            Logger.Instance().Error(message);
            EventHandler<ImportErrorEventArgs> handler = ErrorReported;
            if (handler != null)
            {
                handler(null, new ImportErrorEventArgs(message));
            }
        }
    }

    ///<summary>
    /// Carries an import error message.
    ///</summary>
    public class ImportErrorEventArgs : EventArgs
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="ImportErrorEventArgs"/> class.
        ///</summary>
        public ImportErrorEventArgs(string message)
        {
            Message = message;
        }

        ///<summary>Gets the message.</summary>
        public string Message { get; private set; }
    }
}
