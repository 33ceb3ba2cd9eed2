/*
 * Merges XAML resource dictionaries from component URIs in the Fuego.Player assembly into the
 * running WPF application's resources, so their styles and templates resolve across the whole app.
 * LoadDefaultTemplates does nothing without a current Application. Otherwise it can add the
 * utility styles, then adds the group, field and asset templates. LoadTemplatesFromUri merges
 * whatever URI the caller passes.
 */
using System;
using System.Windows;

namespace Intuit.Dalvevik.Quaroria.Service.Fuego.Player.Core
{
    public static class TemplateManager
    {
        public static void LoadDefaultTemplates(bool LoadUtilityTemplate = true)
        {
            if (Application.Current == null) // Not in context of an Host Application
                return;

            // Order matters: among merged dictionaries a later one wins on a key clash, so the
            // templates added after the utility styles override any resources with the same keys.
            if (LoadUtilityTemplate)
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Intuit.Dalvevik.Quaroria.Fuego.Player;component/Templates/UtilityStyles.xaml", UriKind.RelativeOrAbsolute) });

            // Each call adds new dictionaries, so calling it twice merges the same files twice.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Intuit.Dalvevik.Quaroria.Fuego.Player;component/Templates/Groups/GroupVisualTemplate.xaml", UriKind.RelativeOrAbsolute) });
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Intuit.Dalvevik.Quaroria.Fuego.Player;component/Templates/Fields/FieldVisualTemplate.xaml", UriKind.RelativeOrAbsolute) });
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Intuit.Dalvevik.Quaroria.Fuego.Player;component/Templates/Assets/AssetVisualTemplate.xaml", UriKind.RelativeOrAbsolute) });
        }

        public static void LoadTemplatesFromUri(string Uri)
        {
            // Requires a running Application, which is not checked here; a relative or absolute
            // URI string is accepted.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(Uri, UriKind.RelativeOrAbsolute) });
        }
    }
}
