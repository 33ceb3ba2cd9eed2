/*
 * Fills an inline collection for a text asset by parsing its Type into AssetTemplateTypes.
 * Replacement assets produce formatted runs or hyperlinks, one per modifier, and help, note and
 * prohibited assets produce plain text. The navigation manager and group info are static fields
 * shared by every call, so the latest FillInline decides which manager and screen id every link
 * click uses. Clicks go through link_Click to PONHelper.RaiseHelp. A DisposeAndUnsubscribe
 * broadcast clears the manager and removes the subscription.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Documents;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;

using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility
{
    public static class TextInlineHelper
    {
        /// <summary>
        /// Set at the end of FillInline, cleared by InlineUnsubscribeHandler, and passed to
        /// RaiseHelp on each link click.
        /// </summary>
        static INavigationManager m_NavManager;
        /// <summary>
        /// Its Id becomes the screen id for every link click, whichever call created the link.
        /// </summary>
        static IGroupInfo m_GroupInfo;
        /// <summary>
        /// Fills the observable collection of Inline with Asset
        /// </summary>
        /// <param name="Inlines">Observable collection of Inline</param>
        /// <param name="Asset">Asset</param>
        /// <param name="NavManager">Navigation manager</param>
        public static void FillInline(ObservableCollection<Inline> Inlines, ITextAsset Asset, IDataManager DataManager, INavigationManager NavManager, IGroupInfo groupInfo)
        {
            if (Asset == null || Asset.Type == null || Inlines == null)
                return;

            // Subscribes before the type is parsed, so an asset with an unknown type still
            // registers the handler and replaces m_GroupInfo.
            EventBroadcaster.Instance.Subscribe(BroadcasterConstants.DisposeAndUnsubscribe, InlineUnsubscribeHandler);
            m_GroupInfo = groupInfo;
            AssetTemplateTypes eAssetType;
            // Type is lowercased first, so it matches lowercase enum names; "Replacement" becomes
            // "replacement" and parses. An unknown type returns before m_NavManager is updated.
            if (!Enum.TryParse(Asset.Type.ToLower(), out eAssetType))
                return;

            switch (eAssetType)
            {
                case AssetTemplateTypes.replacement:
                    {
                        // Only this branch resolves variables. Runs built from modifiers use the
                        // raw Asset.Value.
                        if (Asset.Modifiers == null || Asset.Modifiers.Count <= 0)
                        {
                            if (DataManager != null)
                                Inlines.Add(new Run(DataManager.Resolve(Asset.Value)));
                            else
                                Inlines.Add(new Run(Asset.Value)); // Do not resolve variables when no data manager
                        }
                        else
                        {
                            // Each modifier adds its own inline, so an "important" tag plus a link
                            // modifier shows the text twice: once bold, then as a hyperlink. A
                            // modifier of another type, or a tag with another value, adds nothing.
                            foreach (IModifier modifier in Asset.Modifiers)
                            {
                                if (modifier.Type == null)
                                {
                                    // A modifier without a type still shows the value,
                                    // unformatted.
                                    Inlines.Add(new Run(Asset.Value));
                                    continue;
                                }
                                else
                                {
                                    switch (modifier.Type.ToLower())
                                    {
                                        case "tag":
                                            // Tag values are compared case-insensitively;
                                            // "important" and "subtitle" both give bold.
                                            switch (modifier.Value.ToLower())
                                            {
                                                case "important":
                                                case "subtitle":
                                                    {
                                                        Inlines.Add(new Run(Asset.Value) { FontWeight = FontWeights.Bold });
                                                        break;
                                                    }
                                                case "superseded":
                                                    {
                                                        Inlines.Add(new Run(Asset.Value) { TextDecorations = TextDecorations.Strikethrough });
                                                        break;
                                                    }
                                            }
                                            break;
                                        case "link":
                                            {
                                                Hyperlink link = new Hyperlink(new Run(Asset.Value));

                                                if (Application.Current != null)
                                                {
                                                    // If the key is absent or its value is not a Style,
                                                    // the hyperlink keeps its default look.
                                                    Style myStyle = Application.Current.Resources["interviewHyperlinkStyle"] as Style;
                                                    if (myStyle != null)
                                                    {
                                                        link.Style = myStyle;
                                                    }
                                                }

                                                // PONHelper reads TargetName back as the help key.
                                                link.TargetName = modifier.MetaData.Ref;
                                                link.Click += link_Click;
                                                Inlines.Add(link);
                                                // Holds the owning collection so link_Click can pass
                                                // it to RaiseHelp.
                                                link.Tag = Inlines;
                                            }
                                            break;
                                    }
                                }
                            }
                        }

                        break;
                    }
                case AssetTemplateTypes.help:
                case AssetTemplateTypes.note:
                case AssetTemplateTypes.prohibited:
                    {
                        Inlines.Add(new Run(Asset.Value));
                        break;
                    }
            }
            // Assigned last, so any early return leaves the previous manager in place.
            m_NavManager = NavManager;
        }

        static void link_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink h = sender as Hyperlink;

            // Stays empty when no group info has been given.
            string screenID = string.Empty;
            if (m_GroupInfo != null)
                screenID = m_GroupInfo.Id;

            if (h != null)
            {
                ObservableCollection<Inline> inlines = h.Tag as ObservableCollection<Inline>;
                PONHelper.RaiseHelp(sender, e, inlines, m_NavManager, screenID);
            }
        }

        /// <summary>
        /// Removes itself on the first broadcast and clears the manager. m_GroupInfo keeps its
        /// value.
        /// </summary>
        static void InlineUnsubscribeHandler(object sender, EventArgs e)
        {
            EventBroadcaster.Instance.Unsubscribe(BroadcasterConstants.DisposeAndUnsubscribe, InlineUnsubscribeHandler);
            m_NavManager = null;
        }
    }
}
