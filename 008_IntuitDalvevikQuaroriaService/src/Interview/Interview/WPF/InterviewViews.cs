/*
 * Builds the interview screen and its side bar in code rather than markup. InterviewViewUC puts a
 * row of topic buttons and a Forms button on top, the side bar on the left and a content area that
 * fills the rest, bound to the Content of its DataContext. Button clicks reach the
 * InterviewViewModel only when it is the DataContext. The side bar gets its own SideBarViewModel,
 * which its expanded and collapsed forms inherit and flip through IsExpanded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Intuit.Dalvevik.Quaroria.Service.Fuego;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview.WPF.SideBar;

namespace Intuit.Dalvevik.Quaroria.Service.Interview.Interview.WPF
{
    ///<summary>
    /// The interview screen: the side bar (named "sideBar") beside the content of its model, and
    /// above them a button per topic of the interview and one that goes to the forms.
    ///</summary>
    public class InterviewViewUC : UserControl
    {
        public InterviewViewUC()
        {
            // RegisterName needs a name scope to register into, and a control built in code has
            // none of its own, so one is set before any name is registered.
            NameScope.SetNameScope(this, new NameScope());
            DockPanel panel = new DockPanel();
            WrapPanel topics = new WrapPanel();
            // The topics are read once, when the control is built, so a flow file added later gets
            // no button until a new view is made.
            foreach (string topic in FuegoServiceConfig.Topics)
            {
                string name = topic;
                Button play = new Button { Content = name, Margin = new Thickness(2) };
                // The click goes through Model, so it does nothing while the DataContext is not an
                // InterviewViewModel.
                play.Click += (s, e) => Model(model => model.PlayTopic(name));
                topics.Children.Add(play);
            }

            Button forms = new Button { Content = "Forms", Margin = new Thickness(2) };
            forms.Click += (s, e) => Model(model => model.GoToForms());
            topics.Children.Add(forms);
            // DockPanel docks children in the order they are added: the topic row takes the full
            // width on top before the side bar docks left, and the content, added last, fills what
            // remains.
            DockPanel.SetDock(topics, Dock.Top);
            panel.Children.Add(topics);
            SideBarUC sideBar = new SideBarUC { DataContext = new SideBarViewModel() };
            RegisterName("sideBar", sideBar);
            DockPanel.SetDock(sideBar, Dock.Left);
            panel.Children.Add(sideBar);
            ContentControl content = new ContentControl();
            // The path resolves against the inherited DataContext, so the area follows
            // InterviewViewModel.Content as the presenter changes it and PropertyChanged is
            // raised.
            content.SetBinding(ContentControl.ContentProperty, new Binding("Content"));
            panel.Children.Add(content);
            Content = panel;
        }

        private void Model(System.Action<InterviewViewModel> action)
        {
            InterviewViewModel model = DataContext as InterviewViewModel;
            if (model != null)
            {
                action(model);
            }
        }
    }
}

namespace Intuit.Dalvevik.Quaroria.Service.Interview.Interview.WPF.SideBar
{
    ///<summary>
    /// The side bar: its expanded and collapsed forms (named "sideBarExpandedUC" and
    /// "sideBarCollapsedUC"), one shown at a time by the model's IsExpanded.
    ///</summary>
    public class SideBarUC : UserControl
    {
        public SideBarUC()
        {
            NameScope.SetNameScope(this, new NameScope());
            Grid grid = new Grid();
            SideBarExpandedUC expanded = new SideBarExpandedUC();
            SideBarCollapsedUC collapsed = new SideBarCollapsedUC();
            RegisterName("sideBarExpandedUC", expanded);
            RegisterName("sideBarCollapsedUC", collapsed);
            // Both forms sit in the same grid cell; true shows the expanded form and collapses the
            // other, and false does the reverse, so only one is visible.
            expanded.SetBinding(VisibilityProperty, new Binding("IsExpanded") { Converter = new BooleanToVisibilityConverter() });
            collapsed.SetBinding(VisibilityProperty, new Binding("IsExpanded") { Converter = new InverseBooleanToVisibilityConverter() });
            grid.Children.Add(expanded);
            grid.Children.Add(collapsed);
            Content = grid;
        }

        private class InverseBooleanToVisibilityConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Anything other than a true bool, null included, gives Visible.
                return value is bool && (bool)value ? Visibility.Collapsed : Visibility.Visible;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Visible maps back to false and any other value to true.
                return !(value is Visibility && (Visibility)value == Visibility.Visible);
            }
        }
    }

    ///<summary>
    /// The expanded side bar: a button that collapses it.
    ///</summary>
    public class SideBarExpandedUC : UserControl
    {
        public SideBarExpandedUC()
        {
            ToggleButton toggle = new ToggleButton { Content = "<<", Width = 160 };
            // Setting IsExpanded on the inherited model lets the bindings in SideBarUC swap this
            // 160-wide form for the 24-wide collapsed one.
            toggle.Click += (s, e) => { SideBarViewModel model = DataContext as SideBarViewModel; if (model != null) { model.IsExpanded = false; } };
            Content = toggle;
        }
    }

    ///<summary>
    /// The collapsed side bar: a button that expands it.
    ///</summary>
    public class SideBarCollapsedUC : UserControl
    {
        public SideBarCollapsedUC()
        {
            ToggleButton toggle = new ToggleButton { Content = ">>", Width = 24 };
            toggle.Click += (s, e) => { SideBarViewModel model = DataContext as SideBarViewModel; if (model != null) { model.IsExpanded = true; } };
            Content = toggle;
        }
    }
}
