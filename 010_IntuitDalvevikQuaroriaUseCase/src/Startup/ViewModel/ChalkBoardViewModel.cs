/*
 * View model for a set of chalkboard overlays. Creating it writes a preference flag that marks the
 * chalkboard disabled. NextCommand takes the name of the overlay to show and updates four
 * visibility properties that the view binds to. It then passes the same name to the
 * NavigateToNextOverlay callback when one is attached. CancelCommand ignores its parameter and
 * publishes a service-mediator command that hides the app overlay.
 */
using System;
using System.Windows.Input;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Quaroria.UseCase.Startup.ViewModel
{
    public class ChalkBoardViewModel : ViewModelBase
    {
        /// <summary>
        /// Preference key that DisableChalkBoard sets to true.
        /// </summary>
        public const string CHALKBOARD_DISABLE_KEY = "Intuit.Dalvevik.Quaroria.UseCase.Startup.ViewModel.ChalkBoardViewModel.IsChalkBoardDisabled";
        /// <summary>
        /// Optional callback, called with the overlay name after the visibility properties change,
        /// including for names the switch does not match.
        /// </summary>
        public Action<string> NavigateToNextOverlay;
        private RelayCommand<string> myNextCommand;
        private RelayCommand<string> myCancelCommand;

        public ChalkBoardViewModel()
            : base()
        {
            Logger.Instance().Info("ChalkBoardViewModel - Initialized ChalkBoardViewModel");

            DisableChalkBoard();
        }

        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance.
        /// </summary>
        public ICommand NextCommand
        {
            get
            {
                if (myNextCommand == null)
                {
                    myNextCommand = new RelayCommand<string>((parameter) =>
                    {
                        ExecuteNextCommand(parameter);
                    });                        
                }

                return myNextCommand;
            }            
        }

        /// <summary>
        /// Each case hides the overlays that come before its target and shows the target. Overlays
        /// after the target are not reset: moving to FLAGS after HELPOTHERS leaves HelpOthers
        /// visible. A name not in the switch changes no property.
        /// </summary>
        private void ExecuteNextCommand(string currentOverlay)
        {
            Logger.Instance().Info("ChalkBoardViewModel:ExecuteNextCommand - Execute Next Overlay - " + currentOverlay);
            switch (currentOverlay)
            {
                case "FLAGS":
                    {
                        IsWelcomeOverlayVisible = false;
                        IsFlagsOverlayVisible = true;
                        break;
                    }
                case "SEARCH":
                    {
                        IsWelcomeOverlayVisible = false;
                        IsFlagsOverlayVisible = false;
                        IsSearchOverlayVisible = true;
                        break;
                    }
                case "HELPOTHERS":
                    {
                        IsWelcomeOverlayVisible = false;
                        IsFlagsOverlayVisible = false;
                        IsSearchOverlayVisible = false;
                        IsHelpOthersOverlayVisible = true;
                        break;
                    }
            }
                
            if(NavigateToNextOverlay != null)
            {
                Logger.Instance().Info("ChalkBoardViewModel:ExecuteNextCommand - Change Overlay");
                NavigateToNextOverlay(currentOverlay);
            }
        }

        /// <summary>
        /// Created on first read and cached, like NextCommand.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (myCancelCommand == null)
                {
                    myCancelCommand = new RelayCommand<string>((parameter) =>
                    {
                        ExecuteCancelCommand(parameter);
                    });
                }

                return myCancelCommand;
            }
        }
        
        private void ExecuteCancelCommand(string currentOverlay)
        {
            Logger.Instance().Info("ChalkBoardViewModel:ExecuteCancelCommand - Skip Overlay");
            // Publishes with null EventArgs; the overlay name passed in is not used.
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.HideAppOverlay", this, null);
        }

        /// <summary>
        /// The welcome overlay starts visible and the other three start hidden.
        /// </summary>
        private bool isWelcomeOverlayVisible = true;
        public bool IsWelcomeOverlayVisible
        {
            get
            {
                return isWelcomeOverlayVisible;
            }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                isWelcomeOverlayVisible = value;
                OnPropertyChanged("IsWelcomeOverlayVisible");
            }
        }

        private bool isFlagsOverlayVisible = false;
        public bool IsFlagsOverlayVisible
        {
            get
            {
                return isFlagsOverlayVisible;
            }
            set
            {
                isFlagsOverlayVisible = value;
                OnPropertyChanged("IsFlagsOverlayVisible");
            }
        }

        private bool isSearchOverlayVisible = false;
        public bool IsSearchOverlayVisible
        {
            get
            {
                return isSearchOverlayVisible;
            }
            set
            {
                isSearchOverlayVisible = value;
                OnPropertyChanged("IsSearchOverlayVisible");
            }
        }

        private bool isHelpOthersOverlayVisible = false;
        public bool IsHelpOthersOverlayVisible
        {
            get
            {
                return isHelpOthersOverlayVisible;
            }
            set
            {
                isHelpOthersOverlayVisible = value;
                OnPropertyChanged("IsHelpOthersOverlayVisible");
            }
        }

        /// <summary>
        /// Sets the flag on the preferences configuration and writes it back through
        /// Map.ConfigManager. A null configuration skips the write, and any exception is logged
        /// rather than thrown, so a failed write does not stop the constructor.
        /// </summary>
        private void DisableChalkBoard()
        {
            try
            {
                Logger.Instance().Info("ChalkBoardViewModel::DisableChalkBoard - Set chalkboard setting in WntaPreferences file");
                IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                if (config != null)
                {
                    config.SetBoolean(CHALKBOARD_DISABLE_KEY, true);
                    Map.ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("ChalkBoardViewModel::DisableChalkBoard - Failed to set chalkboard setting in WntaPreferences file", e);
            }            
        }
    }
}
