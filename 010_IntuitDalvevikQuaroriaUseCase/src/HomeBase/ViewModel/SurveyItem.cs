/*
 * Holds one survey question with its ID, answer choices and current answer.
 * SelectedItemChangedCommand, bound to a combo box selection change, copies the chosen item into
 * SelectedAnswer.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    /// <summary>
    /// Data structure for a Survey Question and properties
    /// </summary>
    public class SurveyItem
    {
        #region Fields

        RelayCommand<object> mySelectedItemChangedCommand;

        #endregion

        #region Properties

        public string Question
        {
            get;
            set;
        }

        public string QuestionID
        {
            get;
            set;
        }

        public ObservableCollection<SimpleNameValue> Answers
        {
            get;
            set;
        }

        public SimpleNameValue SelectedAnswer
        {
            get;
            set;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Set Selected Answer based on the event that is triggered 
        /// when combobox changes selected item
        /// </summary>
        public ICommand SelectedItemChangedCommand
        {
            get
            {
                if (mySelectedItemChangedCommand == null)
                {
                    // Created once on first read, so every binding gets the same command instance.
                    mySelectedItemChangedCommand = new RelayCommand<Object>(o =>
                    {
                        ExecuteSelectedItemChanged(o);
                    });
                }
                return mySelectedItemChangedCommand;
            }
        }

        private void ExecuteSelectedItemChanged(object param)
        {
            // The as-cast turns a null parameter, or any object that is not a SimpleNameValue,
            // into null; SelectedAnswer raises no change notification.
            SelectedAnswer = param as SimpleNameValue;
        }

        #endregion

    }
}
