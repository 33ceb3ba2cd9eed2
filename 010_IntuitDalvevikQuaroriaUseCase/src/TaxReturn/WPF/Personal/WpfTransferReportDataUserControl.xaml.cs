using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF.Personal
{
    /// <summary>
    /// Interaction logic for WpfTransferReportDataUserControl.xaml
    /// </summary>
    public partial class WpfTransferReportDataUserControl : UserControl
    {
        /// <summary>
        /// Holds the rows bound to the ListView; it is replaced with a new empty collection on
        /// every Loaded event.
        /// </summary>
        ObservableCollection<TransferReportDataInfo> myReportDataCollection;
        /// <summary>
        /// The {0} placeholder takes a possessive phrase such as "Ann's", "Ann and Bob's" or
        /// "your".
        /// </summary>
        private string myBodyTextUnformatted = "Here's a look at what we've already entered into {0} 2015 return:";

        public WpfTransferReportDataUserControl()
        {
            InitializeComponent();

            // Register for the loaded event
            this.Loaded += new RoutedEventHandler(WpfTransferReportDataUserControl_Loaded);
        }

        /// <summary>
        /// Whenever this UserControl is loaded, create the collection to store the data for the report
        /// and add it to the ListView.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void WpfTransferReportDataUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A new collection on each load keeps rows from piling up when the control is loaded
            // more than once.
            ReportDataCollection = new ObservableCollection<TransferReportDataInfo>();

            // Set the collection as the data source for the list view
            TransferReportDataListView.ItemsSource = ReportDataCollection;

            // populate the rows in the grid
            this.SetTransferData();
        }

        /// <summary>
        /// Set the tax year 2014 data values on the TransferReportDataInfo collection. 
        /// These values will then be displayed to the customer in the ListView
        /// </summary>
        internal void SetTransferData()
        {
            // get the data context assoiciated with this UserControl
            TransferFilesViewModel transferfileFilesVM = this.DataContext as TransferFilesViewModel;

            // Need to get the transfer report data from the view model
            if (transferfileFilesVM != null && transferfileFilesVM.ReportData != null)
            {
                // The body text is set before the rows, but it goes to the view model rather than
                // into the grid.
                this.SetBodyText(transferfileFilesVM.ReportData.TaxPayerFirstName, transferfileFilesVM.ReportData.SpouseFirstName);

                // first set the name
                this.SetStringValue("Name:", transferfileFilesVM.ReportData.TaxPayerFullName());

                // Only set if there's a fullname
                if (transferfileFilesVM.ReportData.HasSpouseName())
                    this.SetStringValue("Spouse's name:", transferfileFilesVM.ReportData.SpouseFullName());

                // Add data for the Address
                StringBuilder sb = new StringBuilder();
                // Address and city/state/zip are put on two lines within a single cell; a null
                // part simply adds nothing.
                sb.Append(transferfileFilesVM.ReportData.Address);
                sb.Append(System.Environment.NewLine);
                sb.Append(transferfileFilesVM.ReportData.CityStateZip);
                this.SetStringValue("Address: ", sb.ToString());

                this.SetStringValue("Filing status:", transferfileFilesVM.ReportData.FilingStatus);

                // Add data for the dependents
                this.SetValueList("Dependents:", transferfileFilesVM.ReportData.Dependents, false, ';');

                // Add data ofr the forms taken from last year's tax return
                this.SetValueList("Forms from last year:", transferfileFilesVM.ReportData.FormsEnteredOrImported, false, ',');

                // Add deductions
                this.SetValueList("Deductions:", transferfileFilesVM.ReportData.DeductionsTaken, false, ',');

                // Add data ofr the credits taken from last year's tax return
                this.SetValueList("Credits:", transferfileFilesVM.ReportData.Credits, false, ',');
                
                // This comes last, so the refund or balance due row is always at the bottom of the
                // grid.
                this.SetFederalRefundOrBalanceDue(transferfileFilesVM.ReportData.FederalRefund, transferfileFilesVM.ReportData.FederalBalanceDue);
            }
        }

        internal void SetBodyText(string taxpayer, string spouse)
        {
            string fullname = "";

            // A spouse name without a taxpayer name is ignored, and the text falls back to "your".
            if ((taxpayer != null) && (spouse != null))
                fullname = taxpayer + " and " + spouse + "'s";
            else if (taxpayer != null)
                fullname = taxpayer + "'s";
            else
                fullname = "your";


            var bodyText = this.myBodyTextUnformatted;
            // get the data context assoiciated with this UserControl
            TransferFilesViewModel transferfileFilesVM = this.DataContext as TransferFilesViewModel;
            if (transferfileFilesVM != null)
            {
                // Nothing is shown when there is no TransferFilesViewModel data context.
                transferfileFilesVM.TransferReportDataBodyText = string.Format(bodyText, fullname);
            }
        }

        /// <summary>
        /// Set a string value
        /// </summary>
        /// <param name="reportItem">The report item</param>
        /// <param name="value">The value</param>
        private void SetStringValue(string reportItem, string value)
        {
            // A null value is shown as "None", but an empty string is shown as an empty cell.
            string displayValue = (value == null) ? "None" : value;
            this.AddDataToCollection(reportItem, displayValue);
        }




        /// <summary>
        /// This method will add the data strings to the ObservableCollection.
        /// </summary>
        /// <param name="reportItem">String representing tax data type</param>
        /// <param name="displayValue">String representing the value matching the tax data type</param>
        private void AddDataToCollection(string reportItem, string displayValue)
        {
            TransferReportDataInfo transferReportDataInfo = new TransferReportDataInfo(reportItem, displayValue);

            this.ReportDataCollection.Add(transferReportDataInfo);
        }

        #region table lines

        /// <summary>
        ///  Sets the string value that represents the input value of the item that is passed in.  
        ///  The values in the line are split by the given separator.
        /// </summary>
        /// <param name="item">The item</param>
        /// <param name="value">The value</param>
        /// <param name="toLower">Indicates whether to convert to lower case</param>
        /// <param name="separator">The value separator</param>
        internal void SetValueList(string item, string value, bool toLower, char separator)
        {
            if (value != null)
            {
                char[] delimiters = { separator };
                // Leading and trailing separators are removed first, so a value like ";A;B;" does
                // not count an empty piece at either end.
                string trimmed = value.Trim(delimiters);
                if (Logger.Instance().IsDebugEnabled())
				{
					Logger.Instance().Debug(string.Format("Setting value: {0} '{1}'", item, trimmed));
				}
                // The pieces are also trimmed of whitespace and separators, and empty ones are
                // skipped.
                string[] strings = trimmed.Split(separator);

                StringBuilder sb = new StringBuilder();

                int count = 1;
                foreach (string s in strings)
                {
                    string sTrimmed = s.Trim().Trim(delimiters);
                    if (sTrimmed.Length > 0)
                    {
                        if (toLower)
                            sb.Append(sTrimmed.ToLower());
                        else
                            sb.Append(sTrimmed);
                        // The check compares against the total piece count, not the count of
                        // non-empty pieces. For "A;;B" the pieces are A, "", B, so "A, B" is
                        // produced with no trailing comma.
                        if (count < strings.Count())
                            sb.Append(", ");
                    }
                    count++;
                }

                // If every piece was empty, the row shows "None" instead of a blank.
                if (sb.ToString().Length > 0)
                    this.AddDataToCollection(item, sb.ToString());
                else
                    this.AddDataToCollection(item, "None");
            }
            else
                this.AddDataToCollection(item, "None");
                
        }


        /// <summary>
        /// Sets the refund or balance due line in the grid based on the following:
        /// If the refund amount is &gt; 0, the refund line is shown with the refund value.
        /// Otherwise the balance due line is shown with the balance due value.
        /// Nothing is shown if the refund is null.
        /// </summary>
        /// <param name="federalRefund"></param>
        /// <param name="federalBalanceDue"></param>
        internal void SetFederalRefundOrBalanceDue(string federalRefund, string federalBalanceDue)
        {
            if (federalRefund != null)
            {
                double amount = 0;
                try
                {
                    // Text that cannot be parsed leaves amount at 0, so the balance due row is
                    // shown instead.
                    amount = double.Parse(federalRefund);
                }
                catch (FormatException)
                {
                    // error: conversion issue
                }
                catch (OverflowException)
                {
                    // error: conversion issue
                }

                // Zero or a negative refund shows the balance due line, even when the balance due
                // value is null.
                if (amount > 0)
                {
                    this.SetValue("Federal refund:", federalRefund);
                }
                else
                {
                    this.SetValue("Federal balance due:", federalBalanceDue);
                }
            }
        }

        /// <summary>
        /// Set a value that is of currency.  If the value is null, then set the value to "None"
        /// </summary>
        /// <param name="item">The report item</param>
        /// <param name="value">The amount to format</param>
        internal void SetValue(string item, string value)
        {
            string newValue;
            if (value != null)
            {
                char[] delimiters = { ',' };
                // Stray leading or trailing commas are removed before parsing, so ",1234.5,"
                // becomes "$1,234.50".
                newValue = value.Trim().Trim(delimiters);

                try
                {
                    // Text that cannot be parsed is shown as the trimmed raw text, without
                    // currency formatting.
                    double dValue = double.Parse(newValue);
                    
                    // format this as a currency
                    newValue = string.Format("{0,0:$#,##0.00}", dValue);
                }
                catch (FormatException)
                {
                    // error: conversion issue
                }
                catch (OverflowException)
                {
                    // error: conversion issue
                }
            }
            else
                newValue = "None";

            this.AddDataToCollection(item, newValue);
        }

        #endregion


        /// <summary>
        /// Observable collection to hold prior year tax summary data values
        /// </summary>
        public ObservableCollection<TransferReportDataInfo> ReportDataCollection
        {
            // The value is null until the Loaded event runs, so Add calls made before that would
            // throw.
            get { return myReportDataCollection; }
            set { myReportDataCollection = value; }
        }
    }


    #region TransferReportDataInfo.cs

    /// <summary>
    /// Class for the "report data" for the prior year     
    /// </summary>
    public class TransferReportDataInfo
    {
        // report data item
        string myReportDataItem;
        // report data value
        string myReportDataValue;

        /// <summary>
        /// Method to return the report data item
        /// </summary>
        public string ReportDataItem
        {
            get { return myReportDataItem; }
            set { myReportDataItem = value; }
        }

        /// <summary>
        /// Method to return the report data value
        /// </summary>
        public string ReportDataValue
        {
            get { return myReportDataValue; }
            set { myReportDataValue = value; }
        }

        /// <summary>
        /// Constructor to create the "report data items" for the prior year   
        /// <param name="dataItem">String represents prior year tax information</param>
        /// <param name="dataValue">String represents the display value for the item</param>
        /// </summary>
        public TransferReportDataInfo(string dataItem, string dataValue)
        {
            // The values are stored as given; null is not replaced here.
            myReportDataItem = dataItem;
            myReportDataValue = dataValue;
        }
    }
    #endregion
}
