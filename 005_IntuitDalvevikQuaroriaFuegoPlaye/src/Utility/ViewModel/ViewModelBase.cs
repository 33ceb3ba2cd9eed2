using System;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using System.Reflection;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel
{
    /// <summary>
    /// Base class for all ViewModel classes in the application.
    /// It provides support for property change notifications 
    /// and has a DisplayName property.  This class is abstract.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private INavigationManager myNavManager;
        private IDataManager myDataManager;

        public ViewModelBase(IDataManager dataManager, INavigationManager navManager = null)
        {
            this.myNavManager = navManager;
            this.myDataManager = dataManager;
        }

        /// <summary>
        /// Property to access the navigation manager of the current module player
        /// </summary>
        public INavigationManager NavigationManager
        {
            get
            {
                return this.myNavManager;
            }
        }

        /// <summary>
        /// Property to access the data manager
        /// </summary>
        public IDataManager DataManager
        {
            get
            {
                return this.myDataManager;
            }
        }

        /// <summary>
        /// ID of the template used to define the project asset ID to use
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Checks if the ID is present in the given applicability XML document
        /// </summary>
        /// <param name="ID">ID of te template</param>
        /// <returns>Boolean if has to show or hide</returns>
        protected bool GetVisibility(string ID)
        {
            // Any asset the applicability data does not decide stays visible, so a null ID, a
            // missing data manager or missing data all fall through to true.
            if (ID != null && DataManager != null)
            {
                // The data is dynamic, so the Name and Value members are bound at run time and a
                // missing member throws at run time, not at compile time.
                dynamic applicability = DataManager.GetApplicability();

                if (applicability != null)
                {
                    foreach (var asset in applicability)
                    {
                        // The first matching asset whose value parses as a boolean decides the
                        // result; a match whose value does not parse is skipped and the search
                        // goes on.
                        if (asset.Name == ID)
                        {
                            bool returnValue;

                            // Boolean.TryParse accepts only "true" or "false" in any case, with
                            // surrounding whitespace, so a value such as "1" or "yes" is ignored.
                            if (Boolean.TryParse(asset.Value.ToString(), out returnValue))
                            {
                                return returnValue;
                            }
                        }
                    }
                }
            }

            // Reached when nothing matched or no match held a boolean, so the default is to show
            // the asset.
            return true;
        }
        
        /// <summary>
        /// Returns the user-friendly name of this object.
        /// Child classes can set this property to a new value,
        /// or override it to determine the value on-demand.
        /// </summary>
        public virtual string DisplayName { get; protected set; }

        /// <summary>
        /// Warns the developer if this object does not have
        /// a public property with the specified name. This 
        /// method does not exist in a Release build.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                // With the default of false an unknown name is only built into a message and never
                // reported.
                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
            }
        }

        /// <summary>
        /// Returns whether an exception is thrown when an invalid property name
        /// is passed to the VerifyPropertyName method.
        /// The default value is false, but subclasses used by unit tests might 
        /// override this property's getter to return true.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        /// <summary>
        /// Returns true if this object is in design-time mode.
        /// </summary>
        public bool IsInDesignMode
        {
            get
            {
                // This reads the default value of the design-mode property metadata, which a
                // designer host overrides, so it is true at design time and false at run time.
                return (bool)DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty, typeof(DependencyObject)).Metadata.DefaultValue;
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed by another thread between the
            // check and the call cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                PropertyChangedEventArgs e = new System.ComponentModel.PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        #endregion
    }
}
