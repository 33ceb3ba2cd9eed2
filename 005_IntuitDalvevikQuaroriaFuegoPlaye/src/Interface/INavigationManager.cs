/*
 * Declares the contract that starts topics, carries out navigation actions, and syncs and saves
 * data. It raises the paint and topic, flow and screen lifecycle events that `IFuegoPlayerShell`
 * also exposes. Choice view models write `IsNavQandAScreen`, so it carries state shared between
 * templates and navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Documents;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface
{
    /// <summary>
    /// Drives the navigation through topics, flows and screens.
    /// </summary>
    public interface INavigationManager
    {
        void Init(Dictionary<string, string> contextParams);

        void NavigateAction(string actionName);

        /// <summary>
        /// Returns the view definition for the named topic's starting point.
        /// </summary>
        IViewDefinition StartTopic(string topicName);

        string ViewJson { get; }

        event PaintViewEventHandler PaintView;
        event EventHandler TopicBegin;
        event EventHandler TopicEnd;
        event EventHandler TopicEndJumBack;
        event EventHandler FlowBegin;
        event EventHandler FlowEnd;
        event EventHandler ScreenBegin;
        event EventHandler ScreenEnd;
        event EventHandler HelpLinkClicked;
        event EventHandler ShowImageClicked;

        /// <summary>
        /// `ChoiceTemplateVM.Type` sets this each time it is read.
        /// </summary>
        bool IsNavQandAScreen { get; set; }

        void OnHelpLinkClicked(string ponId, ObservableCollection<Inline> inlines, string screenId);

        void OnShowImageClicked(IMetaData metadata);

        /// <summary>
        /// The result carries a status and content, as `ValidateDataVal` results do in
        /// `ChoiceTemplateVM`.
        /// </summary>
        SetDataValueResult DataSync(Dictionary<string, string> context);

        bool Save(Dictionary<string, string> context);
    }
}
