// Stand-in for System.Windows.Interactivity (the Blend SDK assembly, served by no package registry):
// Behavior<T> and Interaction.GetBehaviors, the members the interview player uses. A behavior is
// attached when it joins an element's behavior collection, or when the element is loaded if it is not
// yet; behaviors and their collection are freezables, so bindings on a behavior's properties see the
// element's data context.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// A piece of behavior attached to one element; a freezable, so behaviors can hold bound
    /// dependency properties.
    /// </summary>
    public abstract class Behavior : Freezable
    {
        internal bool IsAttached { get; set; }

        internal abstract void Attach(DependencyObject associatedObject);

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// A behavior for elements of type T; OnAttached hooks its handlers.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        internal override void Attach(DependencyObject associatedObject)
        {
            this.AssociatedObject = (T)associatedObject;
            this.IsAttached = true;
            this.OnAttached();
        }
    }

    /// <summary>
    /// The behaviors of one element; adding attaches, once the element is loaded (in its tree, so
    /// the behaviors' bindings see its data context).
    /// </summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void OnChanged()
        {
            base.OnChanged();
            FrameworkElement element = this.owner as FrameworkElement;
            if (element != null && !element.IsLoaded)
            {
                element.Loaded -= this.AttachAll;
                element.Loaded += this.AttachAll;
            }
            else
            {
                this.AttachAll(this.owner, null);
            }
        }

        private void AttachAll(object sender, RoutedEventArgs e)
        {
            foreach (Behavior item in this)
            {
                if (!item.IsAttached)
                {
                    item.Attach(this.owner);
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection(this.owner);
        }
    }

    /// <summary>
    /// Holds each element's behavior collection in an attached property.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }
    }
}
