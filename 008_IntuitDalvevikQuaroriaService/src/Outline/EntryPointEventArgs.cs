namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
   using System;

   /// <summary>
   /// EntryPointEventArgs EventHandler
   /// </summary>
   public class EntryPointEventArgs : EventArgs
   {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="entryPointFile">The entry point file.</param>
      public EntryPointEventArgs(string entryPointFile)
      {
         // The path may be null; it is stored as given without checking the file.
         EntryPointFile = entryPointFile;
      }

      /// <summary>
      /// If file already on the file system.
      /// </summary>
      /// <value>The view file.</value>
      public string EntryPointFile { get; set; }
   }
}
