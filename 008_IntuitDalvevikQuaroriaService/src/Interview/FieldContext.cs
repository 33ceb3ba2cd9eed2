using Intuit.Dalvevik.Quaroria.Service.Forms;

namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
   /// <summary>
   /// Provides the business context of a Field.
   /// </summary>
   public class FieldContext
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public FieldContext()
      {
         // All flags default to false, so a new context claims no edit, override, itemize or
         // estimate rights and no state.
         IsTiedToField = false;

         // FieldInfo starts as an empty descriptor rather than null, so readers can use it without
         // a null check.
         FieldInfo = new FieldDescriptor();

         // Form and field ids start as empty strings, not null, so callers may compare or
         // concatenate them directly.
         FormId = "";

         // Together with FormId, an empty value here means no particular field; IsTiedToField
         // stays false until set.
         FieldId = "";
      }

      /// <summary>
      /// Gets or sets a value indicating whether this instance can edit.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance can edit; otherwise, <c>false</c>.
      /// </value>
      public bool CanEdit { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance can override.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance can override; otherwise, <c>false</c>.
      /// </value>
      public bool CanOverride { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance can itemize.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance can itemize; otherwise, <c>false</c>.
      /// </value>
      public bool CanItemize { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance can estimate.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance can estimate; otherwise, <c>false</c>.
      /// </value>
      public bool CanEstimate { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is approximated.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is approximated; otherwise, <c>false</c>.
      /// </value>
      public bool IsApproximated { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is in error.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is in error; otherwise, <c>false</c>.
      /// </value>
      public bool IsInError { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is overriden.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is overriden; otherwise, <c>false</c>.
      /// </value>
      public bool IsOverriden { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is itemized.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is itemized; otherwise, <c>false</c>.
      /// </value>
      public bool IsItemized { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is computed.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is computed; otherwise, <c>false</c>.
      /// </value>
      public bool IsComputed { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is converted.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is converted; otherwise, <c>false</c>.
      /// </value>
      public bool IsConverted { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is imported.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is imported; otherwise, <c>false</c>.
      /// </value>
      public bool IsImported { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is tied to a field.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if this instance is tied to field; otherwise, <c>false</c>.
      /// </value>
      public bool IsTiedToField { get; set; }

      /// <summary>
      /// Gets or sets the field info.
      /// </summary>
      /// <value>The field info.</value>
      public FieldDescriptor FieldInfo { get; set; }

      /// <summary>
      /// Gets or sets the form id.
      /// </summary>
      /// <value>The form id.</value>
      public string FormId { get; set; }

      /// <summary>
      /// Gets or sets the field id.
      /// </summary>
      /// <value>The field id.</value>
      public string FieldId { get; set; }
   }
}
