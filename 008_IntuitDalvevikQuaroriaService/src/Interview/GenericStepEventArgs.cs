/*
 * Event data for a generic step, carrying an action name and a list of strings to the handler.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
   public class GenericStepEventArgs : EventArgs
   {
      #region Private member variables

      string myAction;
      IList<string> myKeyValueList;

      #endregion

      #region Properties

      public string Action
      {
         get { return myAction; }
         set { myAction = value; }
      }

      /// <summary>
      /// No constructor sets this, so handlers see null unless the code raising the event assigns a
      /// list.
      /// </summary>
      public IList<string> KeyValueList
      {
         get { return myKeyValueList; }
         set { myKeyValueList = value; }
      }

      #endregion
   }
}
