using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface
{
    /// <summary>
    /// The façade for Fuego Player SDK which allows for basic player control.
    /// </summary>
    public interface IFuegoPlayerShell
    {
        #region Commands

        /// <summary>
        /// Play the requested topic. If no topicName parameter is passed will attempt to get the first topic
        /// </summary>
        /// <param name="topicName">The topic to play, null if you want the first topic</param>
        /// <param name="contextParams">Additional context params</param>
        object Play(string topicName, Dictionary<string, string> contextParams);

        /// <summary>
        /// Save the current player state
        /// </summary>
        /// <returns></returns>
        bool Save();
        #endregion

        #region Properties
        /// <summary>
        /// Json representation of the current Binding Repository
        /// </summary>
        string ViewJson { get; }
        #endregion Propteries

        #region BroadCaster Events
        /// <summary>
        /// This event is raised when the View Definitions for a screen/summary screen is determined by Player and passed back for rendering
        /// </summary>
        event PaintViewEventHandler PaintView;
        #endregion
        /// <summary>
        /// The version value is returned untyped, as object.
        /// </summary>
        object GetFuegoJSVersion();

        /// <summary>
        /// The version value is returned untyped, as object.
        /// </summary>
        object GetUXPlayerVersion();
        #region Events
        /// <summary>
        /// The event is raised when a topic is begined.
        /// This event notifies the fuego player about the service operation begining.
        /// </summary>
        event EventHandler TopicBegin;
        /// <summary>
        /// The event is raised when a topic is ended.
        /// This event notifies the fuego player about the service operation ending.
        /// </summary>
        event EventHandler TopicEnd;

        /// <summary>
        /// The event is raised when a topic is ended.
        /// This event notifies the fuego player about the service operation with jump back to previous topic.
        /// </summary>
        event EventHandler TopicEndJumBack;
        /// <summary>
        /// The event is raised when a flow is begined.
        /// This event notifies the fuego player about the service operation begining.
        /// </summary>
        event EventHandler FlowBegin;
        /// <summary>
        /// The event is raised when a flow is ended.
        /// This event notifies the fuego player about the service operation ending.
        /// </summary>
        event EventHandler FlowEnd;
        /// <summary>
        /// The event is raised when a screen is begined.
        /// This event notifies the fuego player about the service operation begining.
        /// </summary>
        event EventHandler ScreenBegin;
        /// <summary>
        /// The event is raised when a screen is begined.
        /// This event notifies the fuego player about the service operation ending.
        /// </summary>
        event EventHandler ScreenEnd;
        /// <summary>
        /// The event is raised when Help Link button is Clicked
        /// </summary>
        event EventHandler HelpLinkClicked;

        /// <summary>
        /// Raised when an image link is clicked; it matches ShowImageClicked on the navigation
        /// manager.
        /// </summary>
        event EventHandler ShowImageClicked;
        #endregion
    }
}
