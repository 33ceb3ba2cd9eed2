using System;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// This class represent Tax Data Model Runtime.
    ///</summary>
    public class TdmRuntime
    {
        /// <summary>
        /// Empty rather than null by default, but the constructor and setter can store null.
        /// </summary>
        private string myId = string.Empty;
        private string myTaxYear = string.Empty;

        ///<summary>
        /// Initializes a new instance of the <see cref="TdmRuntime"/> class.
        ///</summary>
        ///<param name="id">The id.</param>
        public TdmRuntime(string id)
        {
            Id = id;
        }

        ///<summary>
        /// Gets or sets the id.
        ///</summary>
        public string Id
        {
            get
            {
                return myId;
            }

            set
            {
                myId = value;
            }
        }

        ///<summary>
        /// Gets or sets the tax year.
        ///</summary>
        public string TaxYear
        {
            get
            {
                return myTaxYear;
            }

            set
            {
                myTaxYear = value;
            }
        }

        ///<summary>Determines whether the specified Object is equal to the current Object. </summary>
        ///<returns>true if the specified Object  is equal to the current Object; otherwise, false.</returns>
        ///<param name="obj">The Object to compare with the current Object. </param>
        ///<filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Exact type match; a subclass instance is never equal to a TdmRuntime.
            if (obj.GetType() != typeof(TdmRuntime))
            {
                return false;
            }

            TdmRuntime runtime = obj as TdmRuntime;
            if (runtime != null)
            {
                // Only the id matters; TaxYear is ignored, and a null id makes the object unequal
                // to everything, itself included.
                if (null != myId && myId.Equals(runtime.myId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The objects hash code.</returns>
        public override int GetHashCode()
        {
            // Throws NullReferenceException when Id is null. Changing Id after the object is
            // placed in a hash set or dictionary loses it there.
            return myId.GetHashCode();
        }

        ///<summary>
        /// The equal equal operator for the TdmRuntime class.
        ///</summary>
        ///<param name="obj1">The first object to compare.</param>
        ///<param name="obj2">The second object to compare.</param>
        ///<returns>True, if equal False, if not.</returns>
        public static bool operator ==(TdmRuntime obj1, TdmRuntime obj2)
        {
            // Casting to object keeps the null test from calling this operator again.
            if ((object)obj1 != null)
            {
                return obj1.Equals(obj2);
            }
            else
            {
                // If you're here the obj1 is null. So what about obj2?
                return ((object)obj2 == null);
            }
        }

        ///<summary>
        /// The not equal operator for the TdmRuntime class.
        ///</summary>
        ///<param name="obj1">The first object to compare.</param>
        ///<param name="obj2">The second object to compare.</param>
        ///<returns>True, if not equal False, if equal.</returns>
        public static bool operator !=(TdmRuntime obj1, TdmRuntime obj2)
        {
            if ((object)obj1 != null)
            {
                return !(obj1.Equals(obj2));
            }
            else
            {
                // Right of the inequality, obj1 is null.  Left of the inequality Does obj2 have null to compare against?
                return !((object)obj2 == null);
            }
        }
    }
}
