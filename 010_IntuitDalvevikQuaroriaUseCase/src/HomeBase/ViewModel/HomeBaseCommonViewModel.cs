/*
 * Shared view-model base for the home-base screens: it exposes a fixed year string and a LaunchURL
 * command that looks up a product URL from configuration by key and opens it in a browser.
 */
using System;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Quaroria.Kernel;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    /// <summary>
    /// Data Model for the Command Bar
    /// </summary>
    public class HomeBaseCommonViewModel : ViewModelBase
    {
        #region Fields
        private RelayCommand<String> myLaunchURLCommand;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public HomeBaseCommonViewModel()
        {
        }
        #endregion

       #region Properties
        /// <summary>
        /// CY 4Digit
        /// </summary>
       public string CY4Digit
       {
           get
           {
               return "2015";
           }
       }
        
       /// <summary>
       /// Command used to launch URL on program help button.
       /// </summary>
       public ICommand LaunchURL
       {
           get
           {
               // Created on first access, so every later read returns the same command.
               if (myLaunchURLCommand == null)
               {
                   myLaunchURLCommand = new RelayCommand<string>(o => { this.ExecuteLaunchURLCommand(o); });
               }
               return myLaunchURLCommand;
           }
       }
        #endregion

       #region Event Handlers
        protected void ExecuteLaunchURLCommand(String param)
        {
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(String.Format("ExecuteLaunchURLCommand: {0}", param));

            // A null or empty key does nothing and logs nothing.
            if (String.IsNullOrEmpty(param)) return;
            // The key is looked up in the product-URL configuration. A missing key yields an empty
            // string, which is logged as an error below instead of opening a browser.
            string url = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, param, String.Empty);

            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(String.Format(" - URL={0}", url));
            if (url.Length > 0)
                JumpToUrl.StartBrowserAtUrl(url);
            else
                Logger.Instance().Error(String.Format("HomeBaseCommonViewModel.ExecuteLaunchURLCommand: Empty URL, looking for {0}", param));
        }
        #endregion
    }
}
