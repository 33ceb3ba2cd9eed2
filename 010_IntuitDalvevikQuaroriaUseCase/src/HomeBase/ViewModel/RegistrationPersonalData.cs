using System;
using System.Text.RegularExpressions;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    /// <summary>
    /// Registration fields start empty, never null, so the Length checks below do not throw unless
    /// a caller assigns null.
    /// </summary>
    public class RegistrationPersonalData
    {
        #region Constructor
        public RegistrationPersonalData()
        {
            // Set empty strings to all fields in initialize
            FirstName = string.Empty;
            MiddleInitial = string.Empty;
            LastName = string.Empty;
            Address1 = string.Empty;
            Address2 = string.Empty;
            City = string.Empty;
            State = string.Empty;
            ZipCode = string.Empty;
            Email = string.Empty;
            DayPhoneNumber = string.Empty;
        }
        #endregion

        #region Data Storage for Registration
        public string FirstName
        {
            get;
            set;
        }

        public string MiddleInitial
        {
            get;
            set;
        }

        public string LastName
        {
            get;
            set;
        }

        public string Address1
        {
            get;
            set;
        }

        public string Address2
        {
            get;
            set;
        }

        public string City
        {
            get;
            set;
        }

        public string State
        {
            get;
            set;
        }

        public string ZipCode
        {
            get;
            set;
        }

        public string DayPhoneNumber
        {
            get;
            set;
        }

        public string Email
        {
            get;
            set;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Check to see if all required fields such as FirstName, LastName, 
        /// Address1, City, State, ZipCode and Email is enterd.
        /// These are minimum required info needed to create a user account.
        /// No other field in this class instance is needed to create an account
        /// yet in the future. Each can be set
        /// </summary>
        /// <returns>Boolean to let user know all required data is there</returns>
        public bool HasMinimumInfo()
        {
            // Required fields must contain non-whitespace text. Email needs only to be non-empty
            // here; its format is checked by HasValidData.
            if (FirstName.Length == 0 || String.IsNullOrWhiteSpace(FirstName) || LastName.Length == 0 || String.IsNullOrWhiteSpace(LastName) ||
                Address1.Length == 0 || String.IsNullOrWhiteSpace(Address1) || City.Length == 0 || String.IsNullOrWhiteSpace(City) ||
                State.Length == 0 || String.IsNullOrWhiteSpace(State) || ZipCode.Length == 0 || String.IsNullOrWhiteSpace(ZipCode) || Email.Length == 0)
            {
                return false;
            }

            return true;
        }

        public bool HasValidData()
        {
            // Ensures that email address has to have in the format and order as follows
            // 1. string before at symbol that can't have symbols like <, >, (, ), [, ], space, new line
            // 2. period or not optional
            // 3. has to have at symbol
            // 4. has to have bracket at least one number
            // 5. has to have period
            // 6. last {2,} = length has to be greater than 2 characters
            string emailmatch = "^(([^<>()[\\]\\\\.,;:\\s@\\\"]+(\\.[^<>()[\\]\\\\.,;:\\s@\\\"]+)*)|(\\\".+\\\"))@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\])|(([a-zA-Z\\-0-9]+\\.)+[a-zA-Z]{2,}))$";
            // An empty email passes, since a missing email is HasMinimumInfo's concern. A null
            // Email throws here.
            if (this.Email.Length > 0)
            {
                Regex regex = new Regex(emailmatch);
                Boolean match = regex.IsMatch(this.Email);
                return match;
            }

            return true;
        }

        #endregion

    }
}
