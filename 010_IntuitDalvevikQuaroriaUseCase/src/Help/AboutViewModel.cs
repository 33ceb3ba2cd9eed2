using System.IO;
using System.Text;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.Delivery;
using Intuit.Dalvevik.Quaroria.Service.Reporter;

namespace Intuit.Dalvevik.Quaroria.UseCase.Help
{
    public class AboutViewModel : ViewModelBase
    {
        /// <summary>
        /// Bare file names. The Default*Path properties below combine them with the calling
        /// assembly's directory.
        /// </summary>
        private const string COPYRIGHT_FILE_NAME = "version.dat";
        private const string LICENSE_FILE_NAME = "license.rtf";
        private const string PRIVACY_FILE_NAME = "PrivacyInfo.rtf";   

        // paths for data
        private string myCopyrightPath;
        /// <summary>
        /// These paths are assigned once in the constructor and exposed read-only through the
        /// properties below.
        /// </summary>
        private string myLicenseFilePath;
        private string myPrivacyFilePath;
        public string CopyrightPath { get { return myCopyrightPath; } }
        public string LicenseFilePath { get { return myLicenseFilePath; } }
        public string PrivacyFilePath { get { return myPrivacyFilePath; } }

        // Data
        public string CopyrightText
        {
            get
            {
                try
                {
                    // The file is reread on every get. Only a missing file becomes empty text, and
                    // any other I/O error propagates to the binding or caller.
                    return File.ReadAllText(CopyrightPath, Encoding.Default);
                }
                catch (FileNotFoundException e)
                {
                    Logger.Instance().Error(e);
                    return string.Empty;
                }
            }
        }
        

        /// <summary>
        /// initializes ViewModel for About Dialog
        /// </summary>
        public AboutViewModel() : this(string.Empty, string.Empty, string.Empty) {}

        /// <summary>
        /// A null or empty argument selects the matching default path. Internal details are
        /// gathered before external details.
        /// </summary>
        internal AboutViewModel(string CopyrightPath, string LicensePath, string PrivacyPath)
        {
            myCopyrightPath = string.IsNullOrEmpty(CopyrightPath)? DefaultCopyrightPath: CopyrightPath;
            myLicenseFilePath = string.IsNullOrEmpty(LicensePath)? DefaultLicenseFilePath: LicensePath;
            myPrivacyFilePath = string.IsNullOrEmpty(PrivacyPath)? DefaultPrivacyFilePath: PrivacyPath;
            GatherInternalVersionDetails();
            GatherExternalVersionDetails();
        }


        //Copyright Path 
        private string DefaultCopyrightPath
        {
            get
            {
                return PathFinder.CombineWithAbsolutePathOfCallingAssembly(COPYRIGHT_FILE_NAME);
            }

        }

        private string DefaultLicenseFilePath
        {
            get
            {
                return PathFinder.CombineWithAbsolutePathOfCallingAssembly(@"..\" + LICENSE_FILE_NAME);
            }
        }

        private string DefaultPrivacyFilePath
        {
            get
            {
                return PathFinder.CombineWithAbsolutePathOfCallingAssembly(@"..\" + PRIVACY_FILE_NAME);
            }
        }

        
        /// <summary>
        /// Turn on/off metrix event service.
        /// </summary>
        public bool ToggleMetricsSendingSwitch
        {            
            get 
            {
                try
                {
                    // A FileNotFoundException from the metrics service is logged, and the switch
                    // then reports false.
                    return MetricsEventService.Instance.EnableService;
                }
                catch (FileNotFoundException e)
                {
                    Logger.Instance().Error("Metrix Event Service Disabled");
                    Logger.Instance().Error(e);
                }
                return false;
                }

            set 
            {
                //Turn off/on Metrix service
                try
                {
                    // A failing set is logged and otherwise ignored, so the switch may silently
                    // keep its previous state.
                    MetricsEventService.Instance.EnableService = value;
                }
                catch (FileNotFoundException e)
                {
                    Logger.Instance().Error("Metrix Event Service Disabled");
                    Logger.Instance().Error(e);
                }
            }
        }

        private DeliveryServiceVersionList myExternalVersionDetails = new DeliveryServiceVersionList();
        public DeliveryServiceVersionList ExternalVersionDetails
        {
            get { return myExternalVersionDetails; }
            set
            {
                // A null assignment is ignored, keeping the current list and raising no change
                // notification.
                if (value != null)
                {
                    myExternalVersionDetails = value;
                    OnPropertyChanged("ExternalVersionDetails");
                }
            }
        }

        public void GatherExternalVersionDetails()
        {
            // Without a delivery service, the initial empty list stays in place.
            IDeliveryService deliveryService = Ioc.TryResolve<IDeliveryService>();
            if (deliveryService != null)
            {
                ExternalVersionDetails = deliveryService.GetInstalledList();
            }
        }

        private DeliveryServiceVersionList myInternalVersionDetails = new DeliveryServiceVersionList();
        public DeliveryServiceVersionList InternalVersionDetails
        {
            get { return myInternalVersionDetails; }
            set
            {
                // Unlike ExternalVersionDetails, this setter accepts null and always raises a
                // change notification.
                myInternalVersionDetails = value;
                OnPropertyChanged("InternalVersionDetails");
            }
        }

        public void GatherInternalVersionDetails()
        {
            try
            {
                IDeliveryService deliveryService = Ioc.TryResolve<IDeliveryService>();
                if (deliveryService != null)
                {
                    // Only this call is guarded against FileNotFoundException. The external
                    // gathering has no such guard.
                    InternalVersionDetails = deliveryService.GetInternalVersionDetails();
                }
            }
            catch (FileNotFoundException e)
            {
                Logger.Instance().Error(e);
            }
        }

    }
}
