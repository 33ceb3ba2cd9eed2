/*
 * Holds two static read-only strings: a fully qualified notification name and a lookup request
 * name.
 */
namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
   public abstract class GenericStepConst
   {
      public static readonly string GenericStepNotification = "Intuit.Dalvevik.Quaroria.Service.Interview.GenericStepNotification";

      public static readonly string GenericStepBINLookup = "BINLookupRequest";
   }
}
