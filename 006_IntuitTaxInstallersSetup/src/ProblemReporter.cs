/*
 * Builds an error report for an exception caught during setup, shows it in a modal problem-report
 * dialog and can send it in the background. Each constructor sets the shared handled flag, builds
 * product info from the entry assembly version and install variables, creates the report and then
 * calls PrepReport. PrepReport attaches log files, fills the query template to build the feedback
 * URL, adds exception details as custom fields on the sender, and configures the view and the
 * controller. Callers then pick ShowDialogCheckForSolution, ShowDialogSend or UserInitiatedReport,
 * and can add a message field through SetMessage.
 */
using System;
using System.Text;
using System.Configuration;
using System.Reflection;

#region Map ProblemReporter

using Intuit.Spc.Map.Features.Reporter;
using Intuit.Spc.Esd.WinClient.Api.Install;

#endregion


namespace Intuit.Tax.Installers.Setup
{
    class ProblemReporter
    {
        /// <summary>
        /// AddCustomField splits any field value longer than this many characters into numbered
        /// pieces of at most this length.
        /// </summary>
        private const int maxCustomDataPacketSize = 4000;

        #region Map Problem Reporter

        /// <summary>
        /// Query-string template appended to the base report URL; PrepReport replaces each brace
        /// token with the error code or a value from the report's product info.
        /// </summary>
        public const string ReporterParamters = "?reporttype=error&actionoverride=lookup&errorcode={ErrorCode}&product={ProductName}&version={ProductVersion}&subproduct={SubproductName}&release={ProductRelease}";

        /// <summary>
        /// App settings keys; a missing, empty or whitespace-only setting falls back to the
        /// matching default below.
        /// </summary>
        private const string ProblemReporterUrlKey = "OnLine.ProblemReporter";
        private const string ProblemReporterSupportUrlKey = "OnLine.ProblemReporterSupport";
        private const string ProblemReporterPrivacyUrlKey = "OnLine.ProblemReporterPrivacy";

        private const string ProblemReporterUrlDefault = "https://feedback.example/j/sfloop";
        private const string ProblemReporterSupportUrlDefault = "http://support.example/support";
        private const string ProblemReporterPrivacyUrlDefault = "http://security.example/privacy";

        /// <summary>
        /// Names of the custom fields sent with the report; a value that gets split is sent under
        /// the name plus a "_n_of_m" suffix.
        /// </summary>
        private const string OperatingSystemCustomField = "OperatingSystem";
        private const string ReportSourceCustomField = "ReportSource";
        private const string StackTraceCustomField = "StackTrace";
        private const string InnerExceptionCustomField = "InnerException";
        private const string TargetSiteCustomField = "TargetSite";
        private const string ExceptionSourceCustomField = "ExceptionSource";
        private const string MessageCustomField = "ErrorMessage";
         
        private const string ProductName = "TurboTax";
        private const string SubProductName = "Installer";

        private ProductInfo productInfo;
        private SimpleFeedbackLoopReportSender sfLoopReportSender;
        private ProblemReport report;
        private ProblemReportController reportController;
        private IInstallerDataDictionary owner;
        /// <summary>
        /// Static, so it is shared by all instances; each constructor sets it to true, and it
        /// changes otherwise only through the ErrorHandled setter.
        /// </summary>
        private static bool errorHandled = false;
 
        /// <summary>
        /// Creates a WPF view configuration on first read. PrepReport fills this object and hands
        /// it to the controller, so assigning a new object later changes only this property, not
        /// the one the controller already holds.
        /// </summary>
        public ViewConfiguration ReportViewConfig
        {
            get
            {
                if (myReportViewConfig == null)
                {
                    myReportViewConfig = new WpfViewConfiguration();
                }
                return myReportViewConfig;
            }
            set
            {
                myReportViewConfig = value;
            }
        }
        /// <summary>
        /// True only when the install variable exists as a RegistryVariable whose value's text is
        /// exactly "1"; values such as "true" or "01" give false.
        /// </summary>
        public bool AutoSendCrashReport
        { 
            get
            {
                RegistryVariable autoSendFlag = owner.getInstallVariableForKey<RegistryVariable>("AutoSendCrashReport") as RegistryVariable;

                if (autoSendFlag != null && string.Equals(autoSendFlag.Value.ToString(), "1"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Created anew for each background send and signalled by the send-completed handler.
        /// </summary>
        System.Threading.AutoResetEvent myAutoResetEvent;
        /// <summary>
        /// Longest time SendReportInBackground waits for the completed event, 60 seconds, before it
        /// goes on as if the send had finished.
        /// </summary>
        private TimeSpan myMaxWaitForReportToSent = TimeSpan.FromMilliseconds(60000);
        private ViewConfiguration myReportViewConfig;


        #endregion
        #region constructors

       
        /// <summary>
        /// The handled flag is set first, so it stays true even if building the report throws
        /// later.
        /// </summary>
        public ProblemReporter(Exception caughtException, IInstallerDataDictionary dataOwner)
        {
            ProblemReporter.errorHandled = true;
            this.owner = dataOwner;

            // Version(), SkuName() and ProductType() all read owner, which is why owner is
            // assigned on the line above.
            productInfo = new ProductInfo(ProductName, SubProductName, "2015", Version(), SkuName(), ProductType());//TY15
            report = new ProblemReport(caughtException, productInfo);

            this.PrepReport(caughtException);
		}


        /// <summary>
        /// Same steps as the other constructor, but the explicit error code is passed to the
        /// report, and from there it reaches the URL and the dialog's detail text.
        /// </summary>
        public ProblemReporter(int errorCode, Exception caughtException, IInstallerDataDictionary dataOwner)
        {
            ProblemReporter.errorHandled = true;
            this.owner = dataOwner;

            productInfo = new ProductInfo(ProductName, SubProductName, "2015", Version(), SkuName(), ProductType());//TY15
            report = new ProblemReport(errorCode, caughtException, productInfo);

            this.PrepReport(caughtException);
        }

        /// <summary>
        /// Appends extra data to the report, replaces the not-found header, clears its detail text,
        /// then shows the dialog in send-only mode with no solution lookup.
        /// </summary>
        public void UserInitiatedReport()
        {           
            IReportAppender appender = Intuit.Spc.Esd.WinClient.Api.Install.ProblemReporter.CreateReportAppender();
            appender.AppendToReport(report);
           
            this.ReportViewConfig.HeaderWhenSolutionNotFound = "Help Us Investigate TurboTax";
            this.ReportViewConfig.DetailWhenSolutionNotFound = "";
            
            reportController.ShowModal(ProblemReportOperation.Send);
        }


        /// <summary>
        /// The order of steps matters: the sender needs the finished URL, the custom fields need
        /// the sender, and the controller needs both the sender and the view configuration.
        /// </summary>
        private void PrepReport(Exception exception)
        {         

            // Attaches the setup logs folder under the common application data path.
            report.AddAttachments(ApplicationUtils.getCommonApplicationDataPath() + string.Format(@"\Intuit\TurboTax\MSI\{0}\Logs", "TY15"), true);//TY15

            #region Add .NET 4 logging if it exist
            // Attaches any .NET Framework 4 setup files found directly in the temp folder; any
            // failure, such as an unreadable folder, is written to the lite log and the report
            // goes on without them.
            try
            {
                //Find the .NET install file
                string[] dotnetFile = System.IO.Directory.GetFiles(System.IO.Path.GetTempPath(), "Microsoft .NET Framework 4*Setup*", System.IO.SearchOption.TopDirectoryOnly);
                foreach(string thefile in dotnetFile)
                {
                    report.AddAttachment(thefile);
                }              
            }
            catch (Exception ex)
            {
                #region Write Lite Logging 
                ApplicationUtils.WriteLiteLog("Exception adding .NET 4 Logging Information PrepReport: " + ex.Message + ":" + (ex.InnerException == null ? "[null]" : ex.InnerException.Message));

                #endregion
            }
            #endregion

            report.AddInfo(new InstalledProductsInfo(true) );

            string reportUrl = ConfigurationManager.AppSettings[ProblemReporterUrlKey];
            if (string.IsNullOrWhiteSpace(reportUrl))
            {
                reportUrl = ProblemReporterUrlDefault;
            }

            // Fills the template in place. For example, with error code 5 the URL becomes the base
            // URL followed by "?reporttype=error&actionoverride=lookup&errorcode=5&product=" plus
            // the product name, and so on for the other tokens.
            StringBuilder partialUrl = new StringBuilder();
            partialUrl.AppendFormat("{0}{1}", reportUrl, ReporterParamters);
            partialUrl.Replace("{ErrorCode}", report.ErrorCode.ToString());
            partialUrl.Replace("{ProductName}", report.ProductInfo.ProductName);
            partialUrl.Replace("{ProductVersion}", report.ProductInfo.ProductVersion);
            partialUrl.Replace("{SubproductName}", report.ProductInfo.SubproductName);
            partialUrl.Replace("{ProductRelease}", report.ProductInfo.ProductRelease);

            // The sender receives both the bare base URL and the URL with the parameters filled
            // in.
            sfLoopReportSender = new SimpleFeedbackLoopReportSender(report, reportUrl, partialUrl.ToString());

            // Each value goes through AddCustomField, so a null or empty value is sent as "[null]"
            // and a long stack trace is split into pieces.
            AddCustomField(sfLoopReportSender, OperatingSystemCustomField, Environment.OSVersion.ToString());
            AddCustomField(sfLoopReportSender, ReportSourceCustomField, report.ReportSource);
            AddCustomField(sfLoopReportSender, StackTraceCustomField, exception.StackTrace);
            // InnerException.ToString() includes the inner exception's own message and stack; a
            // missing one is sent as "[null]".
            AddCustomField(sfLoopReportSender, InnerExceptionCustomField, exception.InnerException == null ? "[null]" : exception.InnerException.ToString());
            AddCustomField(sfLoopReportSender, TargetSiteCustomField, exception.TargetSite == null ? "[null]" : exception.TargetSite.ToString());
            AddCustomField(sfLoopReportSender, ExceptionSourceCustomField, exception.Source);


            string customerSupportUrl = ConfigurationManager.AppSettings[ProblemReporterSupportUrlKey];
            if (string.IsNullOrWhiteSpace(customerSupportUrl))
            {
                customerSupportUrl = ProblemReporterSupportUrlDefault;
            }

            string privacyUrl = ConfigurationManager.AppSettings[ProblemReporterPrivacyUrlKey];
            if (string.IsNullOrWhiteSpace(privacyUrl))
            {
                privacyUrl = ProblemReporterPrivacyUrlDefault;
            }

            ViewConfiguration reportConfig = this.ReportViewConfig;
            reportConfig.Title = "TurboTax - Error";
            // new Uri throws if a configured value is not an absolute URI; nothing here catches
            // that, so the constructor would fail.
            reportConfig.CustomerSupportUri = new Uri(customerSupportUrl);
            reportConfig.PrivacyPolicyUri = new Uri(privacyUrl);
            reportConfig.HeaderWhenSolutionNotFound = ProblemReporter.IntroWhenSolutionNotFound;
            // The error code fills the {0} placeholder in the not-found detail text.
            reportConfig.DetailWhenSolutionNotFound = string.Format(DetailWhenSolutionNotFound, report.ErrorCode.ToString());
            reportConfig.HeaderWhenSolutionFound = ProblemReporter.IntroWhenSolutionFound;
            reportConfig.DetailWhenSolutionFound = ProblemReporter.DetailWhenSolutionFound;

            reportController = new ProblemReportController(sfLoopReportSender, reportConfig);

        }



        #endregion
        #region properties

        // Static variable that stores whether an error was handled 
       
        public static bool ErrorHandled
        {
            get { return ProblemReporter.errorHandled; }
            set { ProblemReporter.errorHandled = value; }
        }

        /// <summary>
        /// Dialog texts; the not-found detail is a format string whose {0} takes the error code.
        /// </summary>
        private const string DetailWhenSolutionNotFound = "If you were in the middle of something, the information you were working on might be lost. We apologize for the inconvenience. Error Code: {0}.";
        private const string DetailWhenSolutionFound = "Great news!  We have a solution for you!";
        private const string IntroWhenSolutionNotFound = "Please help the TurboTax team eliminate this error by telling us what you were doing when this error occurred.";
        private const string IntroWhenSolutionFound = "We have a solution for you!";
       
        #endregion

        #region private methods

        private Version GetCurrentVersion()
        {
            // Reads the version of the process's entry assembly, not necessarily the assembly that
            // holds this class.
            return Assembly.GetEntryAssembly().GetName().Version;
        }


        /// <summary>
        /// Drops the field when the name is empty and sends "[null]" for empty data. Example: a
        /// 9,500-character value gives ceiling(9500/4000) = 3 pieces, Name_1_of_3 (characters
        /// 0–3999), Name_2_of_3 (4000–7999) and Name_3_of_3 (8000–9499, 1,500 characters). A value
        /// of exactly 4,000 characters is one piece, sent under the plain name.
        /// </summary>
        private void AddCustomField(SimpleFeedbackLoopReportSender reportSender, string customFieldName, string customFieldData)
        {
            if (string.IsNullOrEmpty(customFieldName))
            {
                return;
            }
            if (string.IsNullOrEmpty(customFieldData))
            {
                customFieldData = "[null]";
            }

            int iNumPackets = (int)Math.Ceiling((double)customFieldData.Length / (double)maxCustomDataPacketSize);
            if (iNumPackets > 1)
            {
                for (int iPacket = 0; iPacket < iNumPackets; iPacket++)
                {
                    int startIndex = iPacket * maxCustomDataPacketSize;
                    // Every piece before the last is full size; the last piece takes whatever
                    // length remains.
                    int packetLength = customFieldData.Length < (iPacket + 1) * maxCustomDataPacketSize ? customFieldData.Length - iPacket * maxCustomDataPacketSize : maxCustomDataPacketSize;

                    reportSender.AddCustomFieldValue(customFieldName + "_" + (iPacket + 1) + "_of_" + iNumPackets, customFieldData.Substring(startIndex, packetLength));
                }
            }
            else
            {
                reportSender.AddCustomFieldValue(customFieldName, customFieldData);
            }
        }

        /// <summary>
        /// Shows the dialog with a solution lookup. The background send runs only when the dialog
        /// returns false (not null, not true) and the auto-send flag is on.
        /// </summary>
        public void ShowDialogCheckForSolution()
        {
            bool? returnValue = reportController.ShowModal(ProblemReportOperation.CheckForSolutionAndSend);

            if (returnValue.HasValue)
            {
                if (!returnValue.Value)
                {
                    if (AutoSendCrashReport)
                    {
                        this.PrepareAndSendReportInBackground();
                    }
                }
            }
        }
        
        /// <summary>
        /// Joins the worker thread, so the caller blocks until the send completes or the wait times
        /// out. The reset event is created before Start so that the worker and the completion
        /// handler both find it.
        /// </summary>
        private void PrepareAndSendReportInBackground()
        {    
            System.Threading.Thread thread;
            try
            {
                thread = new System.Threading.Thread(() => SendReportInBackground());
                myAutoResetEvent = new System.Threading.AutoResetEvent(false);
                thread.Start();
                thread.Join();
            }
            catch (Exception ex)
            {
                ApplicationUtils.WriteLiteLog("ProblemReportService::PrepareAndSendReportInBackground(): Exception occurred while sending problem report. Exception details: \n" + ex);
            }
        }

        /// <summary>
        /// The handler is subscribed before the async send starts so that an early completion is
        /// not missed, and it is removed in finally so repeated sends do not stack handlers. The
        /// result of WaitOne is ignored, so a timeout ends the same way as a completion.
        /// </summary>
        private object SendReportInBackground()
        {
            
            ReportSender reportSender = sfLoopReportSender;

            try
            {
                reportSender.SendReportCompleted += new EventHandler<SendReportCompletedEventArgs>(reportSender_SendReportCompleted);
                reportSender.SendReportAsync();
                myAutoResetEvent.WaitOne(this.myMaxWaitForReportToSent);
            }
            catch (Exception ex)
            {
                ApplicationUtils.WriteLiteLog("ProblemReportService::SendReportInBackground(): Exception occurred while sending problem report. Exception details: \n" + ex);
            }
            finally
            {
                reportSender.SendReportCompleted -= new EventHandler<SendReportCompletedEventArgs>(reportSender_SendReportCompleted);
            }
            return null;
        }

        /// <summary>
        /// Releases the wait in SendReportInBackground.
        /// </summary>
        private void reportSender_SendReportCompleted(object sender, SendReportCompletedEventArgs e)
        {
            this.myAutoResetEvent.Set();
        }

        /// <summary>
        /// Send-only dialog: no solution lookup, no header changes and no automatic send
        /// afterwards.
        /// </summary>
        public void ShowDialogSend()
        {
            reportController.ShowModal(ProblemReportOperation.Send);
        }


        /// <summary>
        /// The message goes through AddCustomField, so it is split like other long fields.
        /// </summary>
        public void SetMessage(string msg)
        {
            AddCustomField(sfLoopReportSender, MessageCustomField, msg);
        }

        private string Version()
        {
            Version version = this.GetCurrentVersion();
            string currentVersion = version.Build.ToString() + "." + version.Revision;
            return currentVersion;
        }

        /// <summary>
        /// Tests the lowercased SKU in order: "basic", "home", "business", "premier", and the first
        /// match wins, so "home and business" gives HomeAndBusiness before the "business" test. Any
        /// exception while reading the variable, or no match at all, gives "Deluxe".
        /// </summary>
        private string SkuName()
        {
            string retVal = "Deluxe";
            string defineddSku = null;

            try
            {
                defineddSku = ((InstallVariable)(owner.getInstallVariableForKey<InstallVariable>("SKUName"))).Value.ToString().ToLowerInvariant();
            }
            catch (Exception)
            {
                return retVal;
            }   

            if (defineddSku.Contains("basic"))
            {
                retVal = "Basic";
            }
            else if (defineddSku.Contains("home"))
            {
                retVal = "HomeAndBusiness";
            }
            else if (defineddSku.Contains("business"))
            {
                retVal = "SmallBusiness";
            }
            else if (defineddSku.Contains("premier"))
            {
                retVal = "Premier";
            }

            return retVal;
        }

        /// <summary>
        /// Returns "Download" when the install variable is defined and "CD" otherwise; an exception
        /// is logged and also gives "Download".
        /// </summary>
        private string ProductType()
        {
            try
            {
                bool isDownloadProduct = owner.isInstallVariableDefined("Download");

                if (isDownloadProduct)
                {
                    return "Download";
                }

                return "CD";
            }
            catch (Exception)
            {
                 ApplicationUtils.WriteLiteLog("Returning Download on Exception");
                 return "Download";
            }
        }
        #endregion


    }
}
