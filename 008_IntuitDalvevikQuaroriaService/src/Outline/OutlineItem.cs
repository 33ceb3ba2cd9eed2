using System;
using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    /// <summary>
    /// represents an item/category in the outline
    /// </summary>
    public class OutlineItem
    {
        private string myCategoryname;
        private bool myActiveState;
        private bool myMarkedAsDone;
        private string myDescription;
        private bool myCurrentItem;
        private bool myIsCategory;
        private int myVisualDepth;
        private int myIndex;
        private string myIdentifier;
        /// <summary>
        /// Holds the caller's array as given; no copy is taken.
        /// </summary>
        private byte[] mySig;

        /// <summary>
        /// category name
        /// </summary>
        public string CategoryName
        {
            get
            {
                return myCategoryname;
            }
            set
            {
                myCategoryname = value;
            }
        }

        /// <summary>
        /// indication of whether the category or item is active
        /// </summary>
        public bool ActiveState
        {
            get
            {
                return myActiveState;
            }
            set
            {
                myActiveState = value;
            }
        }

        /// <summary>
        /// indication of whether the category is marked as done
        /// </summary>
        public bool MarkedAsDone
        {
            get
            {
                return myMarkedAsDone;
            }
            set
            {
                myMarkedAsDone = value;
            }
        }

        /// <summary>
        /// category description
        /// </summary>
        public string Description
        {
            get
            {
                return myDescription;
            }
            set
            {
                myDescription = value;
            }
        }

        /// <summary>
        /// the current category or item
        /// </summary>
        public bool CurrentItem
        {
            get
            {
                return myCurrentItem;
            }
            set
            {
                myCurrentItem = value;
            }
        }

        /// <summary>
        /// indication of whether or not this is a category
        /// </summary>
        public bool IsCategory
        {
            get
            {
                return myIsCategory;
            }
            set
            {
                myIsCategory = value;
            }
        }

        /// <summary>
        /// depth of the item or the indentation level
        /// </summary>
        public int VisualDepth
        {
            get
            {
                return myVisualDepth;
            }
            set
            {
                myVisualDepth = value;
            }
        }

        /// <summary>
        /// Index of the item from the original ordering
        /// </summary>
        public int Index
        {
            get
            {
                return myIndex;
            }
            set
            {
                myIndex = value;
            }
        }

        /// <summary>
        /// outline item identifier
        /// </summary>
        public string Identifier
        {
            get
            {
                return myIdentifier;
            }
            set
            {
                myIdentifier = value;
            }
        }

        /// <summary>
        /// Used to set the signature internaly. 
        /// </summary>
        /// <param name="sig">The byte array to set for the signature</param>
        public void SetSignature(byte[] sig)
        {
            // The array reference is stored as is, so later changes to the caller's array show
            // through Signature.
            mySig = sig;
        }

        /// <summary>
        /// Gets the signature.
        /// </summary>
        public System.Collections.Generic.ICollection<byte> Signature
        {
            get
            {
                // An array exposes ICollection of byte, but its Add and Remove throw, so callers
                // can read and copy entries but not resize. Null until SetSignature is called.
                return (mySig);
            }
        }


    }
}
