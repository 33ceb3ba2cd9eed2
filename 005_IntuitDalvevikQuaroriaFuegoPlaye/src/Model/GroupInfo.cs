/*
 * Group model for a screen section with a title, tip, fields, summary, actions and child groups.
 * Groups holds child IGroupInfo items, so groups can form a tree. Actions is typed as object, so
 * readers must cast it; for example, the action converters treat anything other than a
 * List<IAction> as no actions.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Model
{
    public class GroupInfo : IGroupInfo
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public ITitle Title { get; set; }
        public ITitleImage TitleImage { get; set; }
        public ITip Tip { get; set; }
        public IPrimaryInfo PrimaryInfo { get; set; }
        public IFields Fields { get; set; }
        public ISummary Summary { get; set; }
        public object Actions { get; set; }
        public List<IGroupInfo> Groups { get; set; }
        public IAdditionalInfo AdditionalInfo { get; set; }
        public bool IsSubGroupInfo { get; set; }
        public bool IsSubGroup { get; set; }
        public ICoveredTopics CoveredTopics { get; set; }
        public ICoveredForms CoveredForms { get; set; }
    }
}
