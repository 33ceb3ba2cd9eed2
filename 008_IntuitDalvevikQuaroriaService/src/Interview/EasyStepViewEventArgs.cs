namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
   using System;

   /// <summary>
   /// ViewFile stays null until a handler sets it.
   /// </summary>
   public class EasyStepViewEventArgs : EventArgs
   {
      /// <summary>
      /// if file already on the file system  (as designated by ExecuteNow ="true")
      /// </summary>
      public string ViewFile { get; set; }
   }
}
