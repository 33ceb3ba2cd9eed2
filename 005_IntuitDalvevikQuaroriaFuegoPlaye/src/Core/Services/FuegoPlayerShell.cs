using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Fuego.Player.Utility;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;



namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services  
{
    /// <summary>
    /// Shell between the interview client and the navigation, data and painting managers. It hosts
    /// one ContentControl whose content is swapped on every painted view, and it forwards the
    /// navigation manager's topic, flow, screen and image events to its own subscribers.
    /// </summary>
    public class FuegoPlayerShell : IFuegoPlayerShell, IDisposable
    {
        /// <summary>
        /// Shared by every shell instance; the Logger setter ignores null, so this field is never
        /// left null.
        /// </summary>
        private static ILogger myLogger = new DefaultLogger();
        private String myTopic;
        private IPainter myUXPainter;
        private DataTemplateSelector myGroupTemplateSelector;
        private INavigationManager myNavManager;
        private IDataManager myDataManager;
        private ContentControl myContentControl;
        private Dictionary<String, String> myContext;
        private bool myDisposed;
        private static IImageLoader myImageLoader;
        private static IToolTip myToolTip;
        private static IHelp myPONHelp;

        public String ViewJson
        {
            get 
            {
                return myNavManager.ViewJson;
            }
        }

        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serializer">To be used to serialize new intialial answers that are no postDataToFuego on this end</param>
        public FuegoPlayerShell(IFuegoPlayerFlowController flowController, IInterviewService interviewService, IJsonSerializer serializer)
        {

            // A null service or serializer is only logged; construction still goes on, so a null
            // serializer is registered and a null service is handed to both managers.
            if (interviewService == null || serializer == null)
            {
                FuegoPlayerShell.Logger.Error("Not able to start the fuego player due to null Job service");
            }

            // inject JSON serializer
            Fondation.Ioc.Register<IJsonSerializer>(serializer);

            // init flow controller
            flowController.Init();

            // create data manager
            myDataManager = new DataManager(flowController, interviewService);

            // create navigation manager
            myNavManager = new NavigationManager(flowController, interviewService, myDataManager);

            // create painter
            myUXPainter = new Painter(myNavManager, myDataManager);
            
            // visual template selector
            myGroupTemplateSelector = new Fuego.Player.Utility.VisualTemplateUtility.FuegoPlayerGroupTemplateSelector();

            // install group template selector
            myUXPainter.SetGroupTemplateSelector(myGroupTemplateSelector);

            // Not focusable, so keyboard focus falls to the painted controls inside it rather than
            // to the host.
            myContentControl = new ContentControl
                                        {
                                            Focusable = false
                                        };

            // set UX Job View Name
            myContentControl.Name = "UXJobViewControl";

            // subscribe to navigation events
            myNavManager.PaintView += OnPaintView;

            // reset member attributes
            myContext = null;
            // Empty rather than null until Play sets the topic name.
            myTopic = "";
            
            // Each of these handlers re-raises the event on this shell with the original sender,
            // so subscribers see the navigation manager's sender, not the shell.
            myNavManager.TopicBegin += myNavManager_TopicBegin;
            myNavManager.TopicEnd += myNavManager_TopicEnd;
            myNavManager.TopicEndJumBack += myNavManager_TopicEndJumBack;
            myNavManager.FlowBegin += myNavManager_FlowBegin;
            myNavManager.FlowEnd += myNavManager_FlowEnd;
            myNavManager.ScreenBegin += myNavManager_ScreenBegin;
            myNavManager.ScreenEnd += myNavManager_ScreenEnd;
            // This subscription has no matching removal in Dispose, so the navigation manager
            // keeps a reference to this shell after disposal.
            myNavManager.ShowImageClicked += myNavManager_ShowImageClicked;
        }

        #region Event Handlers
        void myNavManager_ShowImageClicked(object sender, EventArgs e)
        {
            if (ShowImageClicked != null)
                ShowImageClicked(sender, e);
        }
        void myNavManager_ScreenEnd(object sender, EventArgs e)
        {
            if (ScreenEnd != null)
                ScreenEnd(sender, e);
        }
        void myNavManager_ScreenBegin(object sender, EventArgs e)
        {
            if (ScreenBegin != null)
                ScreenBegin(sender, e);
        }
        void myNavManager_FlowEnd(object sender, EventArgs e)
        {
            if (FlowEnd != null)
                FlowEnd(sender, e);
        }
        void myNavManager_FlowBegin(object sender, EventArgs e)
        {
            if (FlowBegin != null)
                FlowBegin(sender, e);
        }
        void myNavManager_TopicEndJumBack(object sender, EventArgs e)
        {
            if (TopicEndJumBack != null)
                TopicEndJumBack(sender, e);
        }
        void myNavManager_TopicEnd(object sender, EventArgs e)
        {
            if (TopicEnd != null)
                TopicEnd(sender, e);
        }
        void myNavManager_TopicBegin(object sender, EventArgs e)
        {
            if (TopicBegin != null)
                TopicBegin(sender, e);
        }
        #endregion

        #region Properties
        public static ILogger Logger
        {
            get 
            {
                return myLogger;
            }
            set
            {
                // A null assignment is silently ignored and the previous logger stays in place.
                if(value!=null)
                {
                    myLogger = value;
                }
            }
        }
        /// <summary>
        /// Static, so the image loader, tooltip and help providers are shared by every shell in the
        /// process and stay set after a shell is disposed.
        /// </summary>
        public static IImageLoader ImageLoader
        {
            get
            {
                return myImageLoader;
            }
            set
            {
                myImageLoader = value;
            }
        }
        public static IToolTip ToolTip
        {
            get
            {
                return myToolTip;
            }
            set
            {
                myToolTip = value;
            }
        }
        public static IHelp PONHelp
        {
            get
            {
                return myPONHelp;
            }
            set
            {
                myPONHelp = value;
            }
        }
        #endregion

        /// <summary>
        /// This method is called when a new view has been
        /// called, playing a new topic (or a Next() is performed)
        /// It paints the new view as per View Definition.
        /// </summary>
        void OnPaintView(object sender, PaintViewEventArgs e)
        {
            // A null view definition leaves the current content on screen instead of clearing it.
            if (e.ViewDefinition != null) 
            { 
                object result = myUXPainter.Paint(e.ViewDefinition);
                myContentControl.Content = result;
            }
        }

        /// <summary>
        /// Interview client calls this method to start a new topic.
        /// 
        /// The artifacts needed to execute the new topic are retrieved
        /// from data manager using Job Service
        /// </summary>
        /// <param name="topicName">The new topic to play</param>
        /// <param name="contextParams">The context parameters loaded from outside</param>
        public object Play(string topicName, Dictionary<string, string> contextParams)
        {
            // activate basic navigation management (start topic)
            myNavManager.Init(contextParams);

            // start new topic
            IViewDefinition viewDefinition = myNavManager.StartTopic(topicName);

            // save context for future operations (saving)
            myContext = contextParams;
            // The context and topic are stored only after StartTopic returns; if it throws, Save
            // keeps using the previous context.
            myTopic = topicName;

            // the first UX view content is painted
            object result = myUXPainter.Paint(viewDefinition);
            // The first view is painted here directly rather than through the PaintView handler;
            // later views arrive through OnPaintView.
            myContentControl.Content = result;
         
            // The same ContentControl instance is returned on every call, so callers can host it
            // once and see each new view appear in it.
            return myContentControl;
        }

        /// <summary>
        /// Interview Client call
        /// Saves all answers, validates them and if error occurs, returns 
        /// that view's definition
        /// </summary> 
        public bool Save()
        {
            // UnRegister events
            EventBroadcaster.Instance.Publish(BroadcasterConstants.DisposeAndUnsubscribe, this, new EventArgs());

            // Runs after the dispose-and-unsubscribe broadcast has gone out, so listeners of that
            // broadcast are detached before answers are saved.
            FuegoPlayerShell.Logger.Info("FuegoPlayerShell::Save()");
            // save all answers not yet saved
            bool result = myNavManager.Save(myContext);
            // Whatever the navigation manager reports is passed straight through; myContext is
            // null if Play was never called.
            return result;
        }

        /// <summary>
        /// Gets the FuegoJS Version
        /// </summary>
        /// <returns>An object indicating what version of Fuego JS we are in</returns>
        public object GetFuegoJSVersion()
        {
            if (myDataManager != null)
            {
                return myDataManager.GetFuegoJSVersion();
            }

            // Empty string once Dispose has cleared the data manager.
            return String.Empty;
        }

        /// <summary>
        /// Gets the UX Player Version
        /// </summary>
        /// <returns>An object indicating what version of FlowPlayer we are in</returns>
        public object GetUXPlayerVersion()
        {
            if (myDataManager != null)
            {
                return myDataManager.GetUXPlayerVersion();
            }

            // Empty string once Dispose has cleared the data manager.
            return String.Empty;
        }


        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Runs only once; myDisposed is set only on the disposing path, so a call with false
        /// leaves the shell able to be disposed later.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (myDisposed)
            {
                return;
            }

            if (disposing)
            {
                // A second Dispose after a failure here does nothing, because myDisposed is set
                // after the catch either way.
                try
                {
                    // cleanup members
                    myUXPainter = null;
                    myGroupTemplateSelector = null;
                    // Clearing the content lets the painted view tree be released, even if the
                    // host keeps the ContentControl.
                    if (myContentControl != null)
                    {
                        myContentControl.Content = null;
                    }

                    // unsubscribe events
                    myNavManager.PaintView -= OnPaintView;
                    myNavManager.TopicBegin -= myNavManager_TopicBegin;
                    myNavManager.TopicEnd -= myNavManager_TopicEnd;
                    myNavManager.TopicEndJumBack -= myNavManager_TopicEndJumBack;
                    myNavManager.FlowBegin -= myNavManager_FlowBegin;
                    myNavManager.FlowEnd -= myNavManager_FlowEnd;
                    myNavManager.ScreenBegin -= myNavManager_ScreenBegin;
                    myNavManager.ScreenEnd -= myNavManager_ScreenEnd;

                    // clean up managers
                    myNavManager = null;
                    myDataManager = null;
                }
                catch (Exception e)
                {
                    // Failures are logged through the core Logger singleton, not the static Logger
                    // property, and are not rethrown.
                    Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Logger.Instance().Error("UXPlayerShell::Dispose(): exception while disposing");
                    Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Logger.Instance().Error(e);
                }
               

                // Set even when cleanup threw partway, so members may remain half cleared.
                myDisposed = true;
            }
        }

        public bool Disposed
        {
            get
            {
                return myDisposed;
            }
        }


        #endregion

        #region Events
        /// <summary>
        /// PaintView is declared here but never raised in this class; painting is handled
        /// internally by OnPaintView.
        /// </summary>
        public event PaintViewEventHandler PaintView;
        public event EventHandler TopicBegin;
        public event EventHandler TopicEnd;
        public event EventHandler TopicEndJumBack;
        public event EventHandler FlowBegin;
        public event EventHandler FlowEnd;
        public event EventHandler ScreenBegin;
        public event EventHandler ScreenEnd;
        /// <summary>
        /// HelpLinkClicked is never raised in this class.
        /// </summary>
        public event EventHandler HelpLinkClicked;
        public event EventHandler ShowImageClicked;
        #endregion

    }
}
