namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
    using System;
    using System.Windows.Forms;

    /// <remarks>
    /// Contains the event arguments sent or returned from an interview
    /// presenter to some display manager that asked for something to show.
    /// </remarks>
    public class ShowUserControlEventArgs : EventArgs
    {
        #region Attributes
        /// <value>
        /// Returns the UserControl that was requested by an
        /// event cosumer/receiver in another place/component.
        /// </value>
        public UserControl InterviewUserControl
        {
            // Filled in by whichever receiver supplies the control; null until then.
            get;
            set;
        }

        /// <summary>
        /// With ControlName, tells the receiver which control to supply when InterviewUserControl
        /// is still empty.
        /// </summary>
        public string AssemblyName
        {
            get;
            set;
        }

        public string ControlName
        {
            get;
            set;
        }
        #endregion
    }

    /// <remarks>
    /// Contains the event arguments sent or returned from an interview
    /// presenter to some display manager that asked for the interview
    /// to go into split-mode, i.e. showing the interview screen and an
    /// interview section at the same time.
    /// </remarks>
    public class SwitchToSplitModeEventArgs : EventArgs
    {
        #region Instance Initialization
        /// <summary>
        /// False means the split view was asked for explicitly rather than chosen automatically.
        /// </summary>
        public SwitchToSplitModeEventArgs(bool automaticMode)
        {
            AutomaticMode = automaticMode;
        }
        #endregion

        #region Attributes
        /// <value>
        /// Returns whether automatic split mode was requested by the interview presenter.
        /// </value>
        public bool AutomaticMode
        {
            get;
            set;
        }
        #endregion
    }

    /// <remarks>
    /// Contains the event arguments carrying the edit value of an
    /// interview control.
    /// </remarks>
    public class TextValueEventArgs : EventArgs
    {
        #region Attributes
        /// <summary>
        /// Numeric id of the interview control whose value changed.
        /// </summary>
        public int ControlId
        {
            get;
            set;
        }

        public string EditValue
        {
            get;
            set;
        }

        /// <value>
        /// Returns whether to save the edit value in the return data model.
        /// </value>
        public bool UpdateValue
        {
            // When false, receivers are not to store EditValue in the return data model.
            get;
            set;
        }
        #endregion
    }

    /// <remarks>
    ///   <para>Contains the event arguments sent or returned from an interview page</para>
    ///   <para>to some display manager that asked for a total update of form Id.</para>
    /// </remarks>
    public class UpdateValuesEventArgs : EventArgs
    {
        #region Attributes
        /// <value>
        /// Returns the FormId whose values were requested to be updated.
        /// </value>
        public string ChangedForm
        {
            // Null or empty names no form; receivers decide how to treat that.
            get;
            set;
        }
        #endregion
    }

    /// <remarks>
    /// Contains the event arguments naming the assembly and the
    /// control of a user control.
    /// </remarks>
    public class UserControlEventArgs : EventArgs
    {
        #region Attributes
        /// <summary>
        /// Names the assembly and control only; no control instance is carried.
        /// </summary>
        public string AssemblyName
        {
            get;
            set;
        }

        public string ControlName
        {
            get;
            set;
        }
        #endregion
    }
}
