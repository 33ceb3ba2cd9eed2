/*
 * Defines small step-navigation types. EZStepLocation pairs a map id with an entry id,
 * EasyStepCompleteLocation adds a formset id and a federal flag to one, and GenericStepResult
 * bundles a location with Handled and Resume flags.
 */
namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    public class GenericStepResult
    {
        public GenericStepResult()
        {
            Handled = false;
            GenericLocation = new Service.Outline.EZStepLocation();
            Resume = true;
        }

        public bool Handled { get; set; }
        public EZStepLocation GenericLocation { get; set; }
        public bool Resume { get; set; }
    }

    public class EasyStepCompleteLocation
    {
        public EasyStepCompleteLocation(string formsetId, bool isFederal, EZStepLocation location)
        {
            FormsetId = formsetId;
            IsFederal = isFederal;
            Location = location;
        }

        public string FormsetId { get; set; }
        public bool IsFederal { get; set; }
        public EZStepLocation Location { get; set; }
    }

    public class EZStepLocation
    {
        public EZStepLocation(string mapId, string entryId)
        {
            this.MapId = mapId;
            this.EntryId = entryId;
        }

        /// <summary>
        /// Empty strings let IsEmpty read Length directly. The two-argument constructor stores
        /// whatever it is given, so IsEmpty needs non-null ids.
        /// </summary>
        public EZStepLocation()
        {
            MapId = "";
            EntryId = "";
        }

        public string MapId { get; set; }

        public string EntryId { get; set; }

        /// <summary>
        /// This is true only when both ids are empty, so a location that has only a map id counts
        /// as non-empty.
        /// </summary>
        public bool IsEmpty()
        {
            return MapId.Length == 0 && EntryId.Length == 0;
        }
    }
}
