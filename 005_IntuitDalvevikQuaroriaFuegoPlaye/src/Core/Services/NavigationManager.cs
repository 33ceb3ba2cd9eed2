namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Documents;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility;
    using JSONSerializer.Model;

    /// <summary>
    /// The navigation manager
    /// </summary>
    public class NavigationManager : INavigationManager
    {
        #region Members
        /// <summary>
        /// The profile name
        /// </summary>
        private string myProfile;

        /// <summary>
        /// The topic name
        /// </summary>
        private string myTopic;

        /// <summary>
        /// The context as json string
        /// </summary>
        private string myContextJSON;

        /// <summary>
        /// The wrapped flow controller
        /// </summary>
        private IFuegoPlayerFlowController myFlowController;

        /// <summary>
        /// The data manager
        /// </summary>
        private IDataManager myDataManager;

        /// <summary>
        /// The wrapped job service
        /// </summary>
        private IInterviewService myJobService;

        /// <summary>
        /// The view json
        /// </summary>
        private string myViewJson;

        /// <summary>
        /// The context parameters
        /// </summary>
        private Dictionary<string, string> myContextParameters;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the NavigationManager class
        /// </summary>
        /// <param name="flowController">The wrapped user experience player controller</param>
        /// <param name="jobService">The wrapped job service</param>
        /// <param name="dataManager">The data manager interface</param>
        public NavigationManager(IFuegoPlayerFlowController flowController, IInterviewService jobService, IDataManager dataManager)
        {
            myFlowController = flowController;
            myJobService = jobService;
            // Controller callbacks are wired here, so a forced DoNext from the controller runs the
            // same path as a user action through NavigateAction.
            myFlowController.ForceDoNextCallback += ForceDoNextCallback;
            myFlowController.UiUpdateCallback += UiUpdateCallback;
            myDataManager = dataManager;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the Navigation screen type is Q&A
        /// </summary>
        /// <value><c>true</c> if the screen is for Q&A; otherwise, <c>false</c>.</value>
        public bool IsNavQandAScreen { get; set; }

        /// <summary>
        /// Gets the view json
        /// </summary>
        public string ViewJson
        {
            get
            {
                return myViewJson;
            }

            private set
            {
                myViewJson = value;
            }
        }
        #endregion
        
        #region Events
        /// <summary>
        /// Event to handle PaintView
        /// </summary>
        public event PaintViewEventHandler PaintView;

        /// <summary>
        /// Event to handle TopicBegin
        /// </summary>
        public event EventHandler TopicBegin;

        /// <summary> 
        /// Event to handle TopicEnd
        /// </summary>
        public event EventHandler TopicEnd;

        /// <summary> 
        /// Event to handle FlowBegin
        /// </summary>
        public event EventHandler FlowBegin;
        
        /// <summary> 
        /// Event to handle FlowEnd
        /// </summary>
        public event EventHandler FlowEnd;

        /// <summary> 
        /// Event to handle ScreenBegin
        /// </summary>
        public event EventHandler ScreenBegin;

        /// <summary> 
        /// Event to handle ScreenEnd
        /// </summary>
        public event EventHandler ScreenEnd;

        /// <summary> 
        /// Event to handle TopicEndJumpBack
        /// </summary>
        public event EventHandler TopicEndJumBack;
        
        /// <summary> 
        /// Event to handle HelpLinkClicked
        /// </summary>
        public event EventHandler HelpLinkClicked;

        /// <summary> 
        /// Event to handle ShowImageClicked
        /// </summary>
        public event EventHandler ShowImageClicked;
        #endregion

        #region Methods
        /// <summary>
        /// Initialize the navigation manager
        /// </summary>
        /// <param name="contextParams">The context parameters</param>
        public void Init(Dictionary<string, string> contextParams)
        {
            // set the context parameters
            myContextParameters = contextParams;

            // the ioc resolver
            var jsonSerializer = Ioc.Resolve<IJsonSerializer>();

            // the json representation of the context
            myContextJSON = jsonSerializer.CreateJsonFromDictionary(contextParams);
        }

        /// <summary>
        /// Start executing the topic
        /// </summary>
        /// <param name="topicName">The topic name</param>
        /// <returns>View definition</returns>
        public IViewDefinition StartTopic(string topicName)
        {
            myTopic = topicName;
            // The first request of a topic has empty data, no screen ID and no outcome. The flow
            // service is expected to choose the entry screen.
            var flowRequest = new FlowRequest
            {
                Topic = myTopic, 
                Profile = myProfile, 
                ContextJson = "\"context\":" + myContextJSON, 
                DataJson = "\"data\":{}", 
                ScreenID = string.Empty,
                OutCome = string.Empty
            };

            try
            {
                // get the flow definition
                var flowDefinition = myJobService.GetFlowDefinition(flowRequest, flowRequest.ScreenID);

                // TopicBegin is raised only after the flow definition was obtained. If the service
                // call fails, no begin events fire.
                OnTopicBegin(new EventArgs());
                var viewDefinition = StartFlow(flowDefinition);
                OnScreenBegin(viewDefinition);

                return viewDefinition;
            }
            catch (FuegoPlayerServiceOperationException)
            {
                // Service exceptions pass through without extra logging, since StartFlow has
                // already logged the ones it wrapped.
                throw;
            }
            catch (Exception e)
            {
                Logger.Instance().Error("NavigationManager->StartTopic(): Failed to Create FlowDefinition or ViewDefinition");
                Logger.Instance().Error(e);
                throw;
            }
        }

        /// <summary>
        /// Perform the action
        /// </summary>
        /// <param name="actionName">the name of the action perfomed</param>
        public void NavigateAction(string actionName)
        {
            var actionResult = this.PerformAction(actionName);
            // A null result means DoNext returned nothing, or the data node was null but not the
            // "no previous response" case. Either way this is treated as the user backing out past
            // the start of the topic.
            if ((actionResult == null) || 
                ((actionResult.Data == null) && (actionResult.Status == "error") && (actionResult.Message == "No previous response in stack")))
            {
                OnTopicEndJumpBack(new EventArgs());
                return;
            }

            // A cross-field validation failure has already been published to the screen by
            // PerformAction, so the current view stays as it is and no navigation events fire.
            if ((actionResult != null) && (actionResult.Status == "error") && (actionResult.Message == "Page contains invalid entries"))
            {
                // do nothing
                return;
            }

            // From here on Data is assumed non-null. The only null-Data results that return
            // normally are caught by the two checks above.
            var type = actionResult.Data.Type;
            var outcome = actionResult.Data.Outcome;
            var screenId = string.Empty;

            if (type == "JUMP")
            {
                screenId = actionResult.Data.ScreenID;
            }

            // END and JUMP both leave the current flow. Only JUMP carries a target screen ID; for
            // END the request goes out with an empty screen ID and only the outcome.
            if (type == "END" || type == "JUMP")
            {
                var serializedDataModels = myFlowController.GetSerializedDataModels();
                // The raw serialized models are reduced to the data portion before being sent. An
                // empty result skips the service call and only the end-of-topic events below can
                // fire.
                serializedDataModels = JSONHelper.GetData(serializedDataModels);
                if (!string.IsNullOrEmpty(serializedDataModels))
                {
                    var flowRequest = new FlowRequest()
                    {
                        Topic = myTopic,
                        Profile = myProfile,
                        ContextJson = "\"context\":" + myContextJSON,
                        DataJson = serializedDataModels,
                        ScreenID = screenId,
                        OutCome = outcome
                    };

                    var flowDefinition = myJobService.GetFlowDefinition(flowRequest, flowRequest.ScreenID);
                    // The service is always asked for the next flow definition first, even when
                    // the outcome ends the topic. The definition is simply not started in that
                    // case.
                    if (outcome == "doneWithTopic")
                    {
                        // Closing order is screen, then flow, then topic, so listeners unwind from
                        // the innermost scope outward.
                        OnScreenEnd(new EventArgs());
                        OnFlowEnd(new EventArgs());
                        OnTopicEnd(new EventArgs());
                    }
                    else if (outcome == "backBeforeTopic")
                    {
                        OnScreenEnd(new EventArgs());
                        OnFlowEnd(new EventArgs());
                        OnTopicEndJumpBack(new EventArgs());
                    }
                    else
                    {
                        // StartFlow can return null when no JSON serializer is registered. In that
                        // case no screen-begin or paint event is raised for the new flow.
                        var viewDefinition = StartFlow(flowDefinition);
                        if (viewDefinition != null)
                        {
                            OnScreenBegin(viewDefinition);
                            var paintViewEventArg = new PaintViewEventArgs
                            {
                                ViewDefinition = viewDefinition
                            };

                            OnPaintView(paintViewEventArg);
                        }
                    }
                }
                else
                {
                    // Done with Topic
                    if (outcome == "doneWithTopic")
                    {
                        OnScreenEnd(new EventArgs());
                        OnFlowEnd(new EventArgs());
                        OnTopicEnd(new EventArgs());
                    }

                    // Back Before Topic
                    if (outcome == "backBeforeTopic")
                    {
                        OnScreenEnd(new EventArgs());
                        OnFlowEnd(new EventArgs());
                        OnTopicEndJumpBack(new EventArgs());
                    }
                }
            }
            else if (type == "VIEW")
            {
                var viewDefinition = actionResult.ViewDefinition;
                // For a plain VIEW step the view is painted before ScreenBegin fires, the reverse
                // of the order used when a new flow starts above.
                OnPaintView(new PaintViewEventArgs { ViewDefinition = viewDefinition });
                this.OnScreenBegin(viewDefinition);
            }
        }

        /// <summary>
        /// Occurs when a link within a help description segment is clicked
        /// </summary>
        /// <param name="ponId">The PONID of the help description segment that was clicked</param>
        /// <param name="inlines">The collection of inline objects</param>
        /// <param name="screenID">The screenID</param>
        public void OnHelpLinkClicked(string ponId, ObservableCollection<Inline> inlines, string screenID)
        {
            if (HelpLinkClicked != null)
            {
                // The current topic is attached so listeners can locate the help entry without
                // tracking topic state themselves.
                HelpLinkClicked(this, new HelpEventArgs { PONID = ponId, InlineItems = inlines, ScreenID = screenID, Topic = myTopic });                
            }
        }

        /// <summary>
        /// Occurs when a show image link is clicked
        /// </summary>
        /// <param name="metadata">Metadata object to serialize and send to the invoke action for selection</param>
        public void OnShowImageClicked(IMetaData metadata)
        {
            if (ShowImageClicked != null)
            {
                ShowImageClicked(this, new ShowImageEventArgs { Metadata = metadata });
            }
        }

        /// <summary>
        /// Start the flow
        /// </summary>
        /// <param name="flowDefinition">The flow definition</param>
        /// <returns>View definition</returns>
        private IViewDefinition StartFlow(string flowDefinition)
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            IViewDefinition viewDefinition = null;
            try
            {
                myFlowController.SetFlowDefinition(flowDefinition);
                ViewJson = myFlowController.StartFlow();

                var serializer = Ioc.Resolve<IJsonSerializer>();

                if (serializer != null)
                {
                    // ViewJson is set before deserializing, so it holds the latest flow JSON even
                    // if deserialization throws.
                    viewDefinition = serializer.DeserializeInto(typeof(IViewDefinition), ViewJson);
                }
                else
                {
                    Logger.Instance().Error("NavigationManager->StartFlow(): Failed to find JSON serializer");
                }

                // FlowBegin is raised after the view is built but before StartTopic raises
                // ScreenBegin. The order is topic, flow, then screen.
                OnFlowBegin(new EventArgs());
            }
            catch (FuegoPlayerServiceOperationException)
            {
                // Service exceptions are rethrown unchanged so they are not wrapped a second time.
                throw;
            }
            catch (Exception e)
            {
                Logger.Instance().Error("NavigationManager->StartFlow(): Failed to Create ViewDefinition");
                Logger.Instance().Error(e);
                // Every other failure is wrapped as a service operation exception with code 90001.
                // Callers therefore only need to catch that one exception type; the original
                // exception is kept as the inner one.
                throw FuegoPlayerServiceOperationException.BuildException(
                    90001,
                    e.Message,
                    "NavigationManager",
                    "StartFlow",
                    e);
            }

            return viewDefinition;
        }

        /// <summary>
        /// Perform the action
        /// </summary>
        /// <param name="actionName">the name of the action to perform</param>
        /// <returns>The navigation action result</returns>
        private INavigationActionResult PerformAction(string actionName)
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IFuegoPlayerFlowController is not available");
            }

            var jsonSerializer = Ioc.Resolve<IJsonSerializer>();
            INavigationActionResult navigationActionResult = null;

            try
            {
                // cross field validation
                var validationResult = myFlowController.ValidateView(actionName);
                if (validationResult != null)
                {
                    try
                    {
                        // Validation output is parsed loosely with a null target type, so fields
                        // are read by key. A parse failure is only logged and navigation continues
                        // to DoNext.
                        var validationJson = jsonSerializer.DeserializeInto(null, validationResult);
                        if (validationJson != null)
                        {
                            // Only this exact status and message pair blocks navigation. Any other
                            // validation result falls through and the action proceeds.
                            if ((string)validationJson["status"] == "error" && (string)validationJson["message"] == "Page contains invalid entries")
                            {
                                EventBroadcaster.Instance.Publish(BroadcasterConstants.ScreenValidation, this, new CrossFieldValidationEventArgs
                                {
                                    ValidationErrorsArray = validationJson["data"]
                                });

                                return new NavigationActionResult
                                {
                                    Status = (string)validationJson["status"],
                                    Message = (string)validationJson["message"]
                                };
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance().Error("Cross field validation failed with Exception: " + e);
                    }
                }

                // The second argument is always false on this path.
                var activeStateJsonAsString = myFlowController.DoNext(actionName, false);
                if (string.IsNullOrEmpty(activeStateJsonAsString))
                {
                    return null;
                }

                var activeStateJson = jsonSerializer.DeserializeInto(null, activeStateJsonAsString);
                // "No previous response in stack" with no data means the user went back from the
                // first screen. Listeners are told to dispose before the result is returned, and
                // NavigateAction turns this into a jump-back event.
                if (activeStateJson["data"] == null &&
                    ((string)activeStateJson["status"] == "error" && (string)activeStateJson["message"] == "No previous response in stack"))
                {
                    EventBroadcaster.Instance.Publish(BroadcasterConstants.DisposeAndUnsubscribe, this, new EventArgs());
                    return jsonSerializer.DeserializeInto(typeof(INavigationActionResult), activeStateJsonAsString);
                }

                if ((string)activeStateJson["status"] == "error")
                {
                    if ((string)activeStateJson["message"] == "Page contains invalid entries")
                    {
                        EventBroadcaster.Instance.Publish(BroadcasterConstants.ScreenValidation, this, new CrossFieldValidationEventArgs
                        {
                            ValidationErrorsArray = activeStateJson["data"]
                        });

                        // Returned as a validation stop, as for the cross-field validation above,
                        // so NavigateAction keeps the current view.
                        return new NavigationActionResult
                        {
                            Status = (string)activeStateJson["status"],
                            Message = (string)activeStateJson["message"]
                        };
                    }
                }

                // Subscribers of the current screen are disposed before the next step is built, so
                // handlers of the old screen do not receive events from the new one.
                EventBroadcaster.Instance.Publish(BroadcasterConstants.DisposeAndUnsubscribe, this, new EventArgs());
                
                if (activeStateJson["data"] != null)
                {
                    var type = (string)activeStateJson["data"]["type"];
                    if (type == "VIEW")
                    {
                        // view def stored here needed for jump back to complete view
                        ViewJson = activeStateJsonAsString;
                        IViewDefinition viewDefinition = null;
                        viewDefinition = jsonSerializer.DeserializeInto(typeof(IViewDefinition), activeStateJsonAsString);
                        navigationActionResult = new NavigationActionResult { ViewDefinition = viewDefinition, Status = "success" };
                        navigationActionResult.Data = new NavigationActionResultData
                        {
                            Type = "VIEW"
                        };
                    }
                    else if (type == "EXTERNAL")
                    {
                        var dataSyncResult = DataSync(myContextParameters);
                        // The host sync result becomes the next action name, so the flow
                        // controller is advanced again with the status text as the script names
                        // it ("true" or "false"). This recursion repeats for as long as the flow
                        // keeps returning EXTERNAL steps.
                        navigationActionResult = PerformAction(dataSyncResult.Status.ToString().ToLower());
                    }
                    else
                    {
                        // Any other step type, including END and JUMP, is deserialized as-is so
                        // NavigateAction can read its type, outcome and screen ID.
                        navigationActionResult = jsonSerializer.DeserializeInto(typeof(INavigationActionResult), activeStateJsonAsString);
                    }
                }

                return navigationActionResult;
            }
            catch (FuegoPlayerServiceOperationException)
            {
                throw;
            }
            catch (Exception e)
            {
                Logger.Instance().Error("NavigationManager->PerformAction(): Failed to Perform action");
                Logger.Instance().Error(e);
                throw FuegoPlayerServiceOperationException.BuildException(
                    90001,
                    e.Message,
                    "NavigationManager",
                    "PerformAction",
                    e);
            }
        }
        #endregion

        #region Operations
        /// <summary>
        /// Sync data with host application
        /// </summary>
        /// <param name="context">The context data</param>
        /// <returns>the synced data result</returns>
        public SetDataValueResult DataSync(Dictionary<string, string> context)
        {
            // ScreenEnd is raised with null event args before the guard checks, so it fires even
            // when nothing is synced.
            if (this.ScreenEnd != null)
            {
                this.ScreenEnd(this, null);
            }

            // The result starts as failed. It is returned as failed when there is no active topic,
            // no context or no data manager, and also when an exception is thrown.
            var result = new SetDataValueResult { Status = false };
            if (string.IsNullOrEmpty(myTopic) || context == null || myDataManager == null)
            {
                return result;
            }

            try
            {
                var json = Ioc.Resolve<IJsonSerializer>();
                var contextJson = json.CreateJsonFromDictionary(context);

                var flowRequest = new FlowRequest()
                {
                    Topic = myTopic,
                    Profile = string.Empty,
                    ContextJson = "\"context\":" + contextJson,
                    ScreenID = string.Empty,
                    OutCome = "dataSaveOnly"
                };

                result = myDataManager.DataSync(flowRequest);
            }
            catch (Exception e)
            {
                Logger.Instance().Error("NavigationManager.DataSync(): exception while saving");
                Logger.Instance().Error(e);
            }

            return result;
        }

        /// <summary>
        /// Save data with host application
        /// </summary>
        /// <param name="context">The context data</param>
        /// <returns>true if the data was saved</returns>
        public bool Save(Dictionary<string, string> context)
        {
            if (ScreenEnd != null)
            {
                ScreenEnd(this, null);
            }
            
            bool result = false;
            if (string.IsNullOrEmpty(myTopic) || context == null || myDataManager == null)
            {
                // Without a started topic there is nothing to save. StartTopic must have run
                // first.
                return false;
            }

            try   
            {
                var json = Ioc.Resolve<IJsonSerializer>();
                var contextJson = json.CreateJsonFromDictionary(context);

                var flowRequest = new FlowRequest()
                {
                    Topic = myTopic,
                    Profile = string.Empty,
                    ContextJson = "\"context\":" + contextJson,
                    ScreenID = string.Empty,
                    OutCome = "dataSaveOnly"
                };

                result = myDataManager.Save(flowRequest);
            }
            catch (Exception e)
            {
                Logger.Instance().Error("NavigationManager.DataSync(): exception while saving");
                Logger.Instance().Error(e);
            }

            return result;
        }
        #endregion
        
        #region CallBacks
        /// <summary>
        /// the update callback
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event args</param>
        private void UiUpdateCallback(object sender, EventArgs e)
        {
            EventBroadcaster.Instance.Publish(BroadcasterConstants.UiUpdate, this, e);
        }

        /// <summary>
        /// The forced do next callback
        /// </summary>
        /// <param name="sender">The sender as a flow controller</param>
        /// <param name="e">The event arguments</param>
        private void ForceDoNextCallback(object sender, EventArgs e)
        {
            // Only CallbackEventArgs carry an action name. Any other argument type is ignored.
            var callbackEvent = e as CallbackEventArgs;
            if (callbackEvent != null)
            {
                this.NavigateAction(callbackEvent.Parameter);
            }
        }
        #endregion
        
        #region Event Handlers
        /// <summary>
        /// Handles PaintView
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnPaintView(PaintViewEventArgs e)
        {
            if (this.PaintView != null)
            {
                PaintView(this, e);
            }
        }

        /// <summary>
        /// Handles TopicBegin
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnTopicBegin(EventArgs e)
        {
            if (TopicBegin != null)
            {
                TopicBegin(this, e);
            }
        }

        /// <summary>
        /// Handles TopicEnd
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnTopicEnd(EventArgs e)
        {
            if (TopicEnd != null)
            {
                TopicEnd(this, e);
            }
        }

        /// <summary>
        /// Handles TopicEndJumpBack
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnTopicEndJumpBack(EventArgs e)
        {
            if (TopicEndJumBack != null)
            {
                TopicEndJumBack(this, e);
            }
        }

        /// <summary>
        /// Handles FlowBegin
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnFlowBegin(EventArgs e)
        {
            if (FlowBegin != null)
            {
                FlowBegin(this, e);
            }
        }

        /// <summary>
        /// Handles FlowEnd
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnFlowEnd(EventArgs e)
        {
            if (FlowEnd != null)
            {
                FlowEnd(this, e);
            }
        }

        /// <summary>
        /// Handles ScreenBegin
        /// </summary>
        /// <param name="viewDefinition">the view definition</param>
        protected virtual void OnScreenBegin(IViewDefinition viewDefinition)
        {
            if (ScreenBegin != null)
            {
                var scbe = new ScreenBeginEventArgs();

                // With a null view definition the event still fires, but with an empty topic and
                // screen ID.
                if (viewDefinition != null)
                {
                    scbe.Topic = myTopic;

                    if ((viewDefinition.Data != null) && (viewDefinition.Data.GroupInfo != null))
                    {
                        // The screen ID comes from the group info of the view's data. It stays
                        // unset when either part is missing.
                        scbe.ScreenID = viewDefinition.Data.GroupInfo.Id;
                    }
                }

                ScreenBegin(this, scbe);
            }
        }

        /// <summary>
        /// Handles ScreenEnd
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnScreenEnd(EventArgs e)
        {
            if (ScreenEnd != null)
            {
                ScreenEnd(this, e);
            }
        }
        #endregion
    }
}
