// Stand-in for System.Windows.Interactivity (the Blend SDK assembly, served by no package registry):
// Behavior<T> and Interaction.GetBehaviors, the members the interview player uses. A behavior is
// attached when it joins an element's behavior collection.
namespace System.Windows.Interactivity
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// A piece of behavior attached to one element; a dependency object, so behaviors can hold
    /// dependency properties.
    /// </summary>
    public abstract class Behavior : DependencyObject
    {
        internal abstract void Attach(DependencyObject associatedObject);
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
            this.OnAttached();
        }
    }

    /// <summary>
    /// The behaviors of one element; adding attaches.
    /// </summary>
    public sealed class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(this.owner);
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
