/*
 * Keeps a running total, an operator waiting for its right operand, and the entry being typed, all
 * seen through the Display string. Digits edit that string. An operator or equals parses it back
 * into a decimal, combines it with the total through the pending operator, and writes the result
 * back. The display is therefore both the view and the source of each operand.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.Forms;

namespace Intuit.Dalvevik.Quaroria.UseCase.Forms.ViewModel
{
    /// <summary>
    /// A four-function calculator: digits build the entry, an operator applies the pending one
    /// to the running total (left to right, no precedence), Paste sends the display to the form
    /// field through the CalculatorPaste command.
    /// </summary>
    public class CalculatorViewModel : ViewModelBase
    {
        private const string DivideByZeroText = "Cannot divide by zero";

        private string myDisplay = "0";
        /// <summary>
        /// Null until the first entry is applied, and again after Clear; while it is null, an
        /// operator press is not remembered.
        /// </summary>
        private decimal? myTotal;
        /// <summary>
        /// Calculate clears this, so after equals the next typed number and operator start over
        /// from that number instead of combining with the old result.
        /// </summary>
        private string myPendingOperator;
        /// <summary>
        /// True after clear, an operator or equals: the next digit replaces the display, and a
        /// following operator skips parsing, so pressing + then * just swaps the pending operator.
        /// </summary>
        private bool myStartNewEntry = true;
        private RelayCommand<string> myDigitCommand;
        private RelayCommand<string> myOperatorCommand;
        private RelayCommand myEqualsCommand;
        private RelayCommand myClearCommand;
        private RelayCommand myPasteCommand;

        public string Display
        {
            get { return myDisplay; }
            private set
            {
                myDisplay = value;
                OnPropertyChanged("Display");
            }
        }

        public ICommand DigitCommand
        {
            // Each command is built on first read and cached, so bindings always get the same
            // instance.
            get { return myDigitCommand ?? (myDigitCommand = new RelayCommand<string>(EnterDigit)); }
        }

        public ICommand OperatorCommand
        {
            get { return myOperatorCommand ?? (myOperatorCommand = new RelayCommand<string>(EnterOperator)); }
        }

        public ICommand EqualsCommand
        {
            get { return myEqualsCommand ?? (myEqualsCommand = new RelayCommand(Calculate)); }
        }

        public ICommand ClearCommand
        {
            get { return myClearCommand ?? (myClearCommand = new RelayCommand(Clear)); }
        }

        public ICommand PasteCommand
        {
            get { return myPasteCommand ?? (myPasteCommand = new RelayCommand(Paste)); }
        }

        /// <summary>
        /// Adds a digit ("0"-"9") or the decimal point to the entry.
        /// </summary>
        public void EnterDigit(string digit)
        {
            // A leading point becomes "0." so the display always parses; ".", "5" gives "0.5".
            if (myStartNewEntry)
            {
                Display = digit == "." ? "0." : digit;
                myStartNewEntry = false;
            }
            else if (digit != "." || !Display.Contains("."))
            {
                // A second point is ignored, and a lone "0" is replaced rather than extended: "0",
                // "7" shows "7", not "07".
                Display = (Display == "0" && digit != ".") ? digit : Display + digit;
            }
        }

        /// <summary>
        /// "+", "-", "*" or "/": applies the pending operator to the entry, then waits for the
        /// next one. Operators pressed in a row keep the last.
        /// </summary>
        public void EnterOperator(string op)
        {
            if (!myStartNewEntry)
            {
                ApplyPending();
            }
            if (myTotal.HasValue)
            {
                myPendingOperator = op;
            }
        }

        public void Calculate()
        {
            if (!myStartNewEntry)
            {
                ApplyPending();
            }
            myPendingOperator = null;
        }

        public void Clear()
        {
            myTotal = null;
            myPendingOperator = null;
            myStartNewEntry = true;
            Display = "0";
        }

        private void Paste()
        {
            CommandTargetManager.Execute(Map.Mediator.Commands.CalculatorPaste, new CalculatorPasteEventArgs { PasteValue = Display });
        }

        private void ApplyPending()
        {
            decimal entry = decimal.Parse(Display, CultureInfo.InvariantCulture);
            myStartNewEntry = true;
            try
            {
                // Left to right: 2 + 3 * 4 = applies + when * is pressed (total 5, shown), then *
                // on equals, giving 20 rather than 14.
                myTotal = (myTotal.HasValue && myPendingOperator != null) ? Apply(myTotal.Value, myPendingOperator, entry) : entry;
                // At most twelve decimals, trailing zeros dropped: 1/3 shows 0.333333333333 and
                // 2.50 shows 2.5.
                Display = myTotal.Value.ToString("0.############", CultureInfo.InvariantCulture);
            }
            catch (DivideByZeroException)
            {
                // Decimal division by zero throws. Clear marks a new entry, so the next digit
                // replaces the message, and an operator or equals never parses it.
                Clear();
                Display = DivideByZeroText;
            }
        }

        private static decimal Apply(decimal total, string op, decimal entry)
        {
            switch (op)
            {
                case "+": return total + entry;
                case "-": return total - entry;
                case "*": return total * entry;
                case "/": return total / entry;
                default: throw new ArgumentException("Unknown operator " + op, "op");
            }
        }
    }
}
