/*
 * Holds fixed lookup tables that relate form-set IDs such as "S2015CA100" to component names and
 * to readable display names, and answers lookups in both directions. Three static dictionaries are
 * built lazily. The ID-to-component map and the ID-to-display-name map are filled from literal
 * lists the first time they are needed. The component-to-display-name map is derived from those
 * two by joining them on the ID. Every public member calls the Build method it needs before
 * reading, so callers need no setup step and can call the members in any order. ID lookups retry
 * with "2014" rewritten to "2015", so IDs written with 2014 resolve to the same entries.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Tax.Installers.Setup {
    /// <summary>
    /// All state is static and private, so the three maps are shared by every caller in the
    /// process. Once built, nothing in this class clears or rebuilds them.
    /// </summary>
    public class eStoreMapping {

        /// <summary>
        /// Maps a form-set ID to a component name. A null value means the map is not built yet.
        /// BuildDeliveryMap treats any non-null dictionary, even an empty one, as already built and
        /// never refills it.
        /// </summary>
        static Dictionary<string, string> eDeliveryMap = null;

        /// <summary>
        /// Maps a form-set ID to a display name. It follows the same null-means-unbuilt rule,
        /// checked in BuildDisplayNameMap.
        /// </summary>
        static Dictionary<string, string> eDeliveryDisplayNameMap = null;

        /// <summary>
        /// Maps a component name to a display name. Only BuildComponentMap fills it, and it builds
        /// both ID-keyed maps first. It can therefore hold only components whose IDs appear in both
        /// of those maps.
        /// </summary>
        static Dictionary<string, string> eDeliveryComponentMap = null;

        /// <summary>
        /// Returns the dictionary's key collection, which is a view of the map and not a copy. It
        /// stays stable because nothing changes the map after it is built.
        /// </summary>
        public static IEnumerable<string> FormSets {

            // Builds the delivery map on first use, then reads it. Keys are the current-year
            // form-set IDs.
            get { BuildDeliveryMap(); return eDeliveryMap.Keys; }

        }

        /// <summary>
        /// Resolves an ID in two tries: first the ID as given, then with every "2014" replaced by
        /// "2015". For example, "S2014CA541" misses the first try, becomes "S2015CA541" and returns
        /// true with "wcafbpm". Matching is exact and case-sensitive, because the dictionary uses
        /// the default string comparer. A null fsid makes the first TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public static bool TryGetComponentName(string fsid, out string componentName) {

            // Must come before the lookup, because eDeliveryMap stays null until the first build.
            BuildDeliveryMap();

            if (eDeliveryMap.TryGetValue(fsid, out componentName)) {

                return true;

            }

            // Replace rewrites every occurrence of "2014", not only the one after the leading
            // letter. An ID that contains no "2014" comes back unchanged, so this second try just
            // repeats the first one and fails again.
            if (eDeliveryMap.TryGetValue(fsid.Replace("2014", "2015"), out componentName)) {

                return true;

            }

            // componentName is null at this point, left there by the failed TryGetValue.
            // TryGetFSIDFromComponentName behaves differently: it sets "" on failure.
            return false;

        }

        /// <summary>
        /// Works like TryGetComponentName but reads the display-name map, with the same two-try
        /// rule. For example, "S2014WIO" becomes "S2015WIO" and yields "Wisconsin Multi-state". It
        /// builds only the display-name map, so success here says nothing about whether the ID has
        /// a component.
        /// </summary>
        public static bool TryGetDisplayName(string fsid, out string displayName) {

            // The display-name map is built separately from the delivery map. Calling this method
            // never fills eDeliveryMap.
            BuildDisplayNameMap();

            if (eDeliveryDisplayNameMap.TryGetValue(fsid, out displayName)) {

                return true;

            }

            // Same "2014" to "2015" retry as in TryGetComponentName. On a miss of both tries,
            // displayName is left null.
            if (eDeliveryDisplayNameMap.TryGetValue(fsid.Replace("2014", "2015"), out displayName)) {

                return true;

            }

            return false;

        }

        /// <summary>
        /// Reverse of TryGetComponentName. It scans every delivery entry for a matching value, so
        /// each call costs time in proportion to the map size. The "2014" rewrite is not applied
        /// here. The ID handed back is always a key of the map, for example "wnycbpm" gives
        /// "S2015NYCT3".
        /// </summary>
        public static bool TryGetFSIDFromComponentName(string componentName, out string fsid) {

            BuildDeliveryMap();

            // The first match in the dictionary's enumeration order wins. If two IDs ever shared
            // one component name, which ID is returned would depend on that order, and Dictionary
            // does not promise any particular order.
            foreach (KeyValuePair<string, string> kvp in eDeliveryMap) {

                // CompareTo performs a culture-sensitive comparison, not an ordinal one, and
                // returns 0 for equal strings. It is called on componentName, so a null argument
                // throws NullReferenceException.
                if (componentName.CompareTo(kvp.Value) == 0) {

                    fsid = kvp.Key;
                    return true;

                }

            }

            // On a miss, fsid is set to the empty string, not null. Callers should check the
            // return value instead of testing fsid for null.
            fsid = "";
            return false;

        }

        /// <summary>
        /// Answers with a single hash lookup in the derived map. The first call pays for building
        /// all three maps. The match is exact and case-sensitive, with no year rewrite. For
        /// example, "wcalbpm" comes from ID "S2015CA568" and yields "California LLC". A null
        /// componentName throws ArgumentNullException.
        /// </summary>
        public static bool TryGetDisplayNameFromComponent(string componentName, out string displayName) {

            // BuildComponentMap returns at once after its first run, so only the first call does
            // the join.
            BuildComponentMap();

            // On a miss this returns false and displayName is null.
            return eDeliveryComponentMap.TryGetValue(componentName, out displayName);

        }

        /// <summary>
        /// Joins the two ID-keyed maps into one keyed by component name. The pairs come from
        /// walking the delivery map's keys.
        /// </summary>
        private static void BuildComponentMap() {

            // The null check makes this a one-time build, the same as for the other two maps.
            if (eDeliveryComponentMap != null) {

                return;

            }

            // eDeliveryMap.Keys is enumerated below, so the delivery map must exist before the
            // loop starts. The TryGet calls inside the loop would build the maps themselves, but
            // only after the enumeration has already begun.
            BuildDeliveryMap();

            BuildDisplayNameMap();

            eDeliveryComponentMap = new Dictionary<string, string>();

            // Only IDs present in the delivery map are visited. An ID that has a display name but
            // no component never reaches this map.
            foreach (string key in eDeliveryMap.Keys) {

                string componentName;

                string displayName;

                // The key comes straight from eDeliveryMap, so the first try in
                // TryGetComponentName always hits and its "2014" retry never runs here.
                // TryGetDisplayName fails for any key that has no display entry, and the && then
                // skips the pair. Short-circuiting also means displayName is read only after it
                // has been assigned.
                if (TryGetComponentName(key, out componentName) &&

                    TryGetDisplayName(key, out displayName)) {

                    // Guards against Add throwing ArgumentException if two IDs shared a component
                    // name. In that case the ID enumerated first decides the display name.
                    if (!eDeliveryComponentMap.ContainsKey(componentName)) {

                        eDeliveryComponentMap.Add(componentName, displayName);

                    }

                }

            }

        }

        /// <summary>
        /// Fills the ID-to-component map from a literal list, once per process. Keys must stay
        /// unique: Add throws ArgumentException on a duplicate, and the exception would surface
        /// from whichever public member triggered the first build. Component names should also stay
        /// distinct, because both reverse lookups keep only one ID per component.
        /// </summary>
        private static void BuildDeliveryMap() {

            if (eDeliveryMap != null) {

                return;

            }

            // The letter blocks below are only visual grouping. Lookups are by key, so where a
            // line sits has no effect.
            eDeliveryMap = new Dictionary<string, string>();

            //
            // A
            //
            eDeliveryMap.Add("S2015ALCORP", "walcbpm");
            eDeliveryMap.Add("S2015ALSCORP", "walsbpm");
            eDeliveryMap.Add("S2015ALP", "walpbpm");
            eDeliveryMap.Add("S2015ARC", "warcbpm");
            eDeliveryMap.Add("S2015ARS", "warsbpm");
            eDeliveryMap.Add("S2015ARP", "warpbpm");           
            eDeliveryMap.Add("S2015AZC", "wazcbpm");
            eDeliveryMap.Add("S2015AZS", "wazsbpm");
            eDeliveryMap.Add("S2015AZP", "wazpbpm");
            eDeliveryMap.Add("S2015AZF", "wazfbpm");

            //
            // C
            //
            eDeliveryMap.Add("S2015CA100", "wcacbpm");
            eDeliveryMap.Add("S2015CA100S", "wcasbpm");
            eDeliveryMap.Add("S2015CA565", "wcapbpm");
            eDeliveryMap.Add("S2015CA541", "wcafbpm");
            eDeliveryMap.Add("S2015CA568", "wcalbpm");
            eDeliveryMap.Add("S2015COC112", "wcocbpm");
            // This key begins with F but sits with the Colorado entries. Only the key string
            // matters, so callers must pass it exactly as written here.
            eDeliveryMap.Add("S2015FCOS", "wcosbpm");
            eDeliveryMap.Add("S2015COP", "wcopbpm");
            eDeliveryMap.Add("S2015COF", "wcofbpm");
            eDeliveryMap.Add("S2015CT1120", "wctcbpm");
            eDeliveryMap.Add("S2015CT1120S", "wctsbpm");
            eDeliveryMap.Add("S2015CT1065", "wctpbpm");
            eDeliveryMap.Add("S2015CTF", "wctfbpm");

            //
            // D
            //
            eDeliveryMap.Add("S2015DCC", "wdccbpm");
            eDeliveryMap.Add("S2015DEC", "wdecbpm");

            //
            // F
            //
            eDeliveryMap.Add("S2015FL1120", "wflcbpm");
            eDeliveryMap.Add("S2015FL1065", "wflpbpm");
            // This key does not follow the state-prefix pattern of its block. It is still found
            // only by exact match on the string as written.
            eDeliveryMap.Add("S2015DR601C", "wflfbpm");

            //
            // G
            //
            eDeliveryMap.Add("S2015GA600", "wgacbpm");
            eDeliveryMap.Add("S2015GA600S", "wgasbpm");
            eDeliveryMap.Add("S2015GA700", "wgapbpm");
            eDeliveryMap.Add("S2015GAF", "wgafbpm");

            //
            // H
            //
            eDeliveryMap.Add("S2015HIC", "whicbpm");
            eDeliveryMap.Add("S2015HIP", "whipbpm");
            eDeliveryMap.Add("S2015HIS", "whisbpm");

            //
            // I
            //
            eDeliveryMap.Add("S2015IAC", "wiacbpm");
            eDeliveryMap.Add("S2015IAS", "wiasbpm");
            eDeliveryMap.Add("S2015IAP", "wiapbpm");
            eDeliveryMap.Add("S2015IAF", "wiafbpm");
            eDeliveryMap.Add("S2015ILC1120", "wilcbpm");
            eDeliveryMap.Add("S2015IL1120S", "wilsbpm");
            eDeliveryMap.Add("S2015ILP1065", "wilpbpm");
            eDeliveryMap.Add("S2015IL1041", "wilfbpm");
            eDeliveryMap.Add("S2015INC", "wincbpm");
            eDeliveryMap.Add("S2015INS", "winsbpm");
            eDeliveryMap.Add("S2015INP", "winpbpm");

            //
            // K
            //
            eDeliveryMap.Add("S2015KS120", "wkscbpm");
            eDeliveryMap.Add("S2015KS120S", "wkssbpm");
            eDeliveryMap.Add("S2015KSP", "wkspbpm");
            eDeliveryMap.Add("S2015KY720", "wkycbpm");
            eDeliveryMap.Add("S2015KYS", "wkysbpm");
            eDeliveryMap.Add("S2015KYP", "wkypbpm");

            //
            // L
            //
            eDeliveryMap.Add("S2015LA620", "wlacbpm");
            eDeliveryMap.Add("S2015LAP1065", "wlapbpm");

            //
            // M
            //
            eDeliveryMap.Add("S2015MA355A", "wmacbpm");
            eDeliveryMap.Add("S2015MAS", "wmasbpm");
            eDeliveryMap.Add("S2015MAP", "wmapbpm");
            eDeliveryMap.Add("S2015MAF", "wmafbpm");
            eDeliveryMap.Add("S2015MD500", "wmdcbpm");
            eDeliveryMap.Add("S2015MDO510", "wmdobpm");
            eDeliveryMap.Add("S2015MDF", "wmdfbpm");
            eDeliveryMap.Add("S2015MISBT", "wmiobpm");
            eDeliveryMap.Add("S2015MIF", "wmifbpm");
            eDeliveryMap.Add("S2015MNC", "wmncbpm");
            eDeliveryMap.Add("S2015MNS", "wmnsbpm");
            eDeliveryMap.Add("S2015MNP", "wmnpbpm");
            eDeliveryMap.Add("S2015MO1120", "wmocbpm");
            eDeliveryMap.Add("S2015MO1120S", "wmosbpm");
            eDeliveryMap.Add("S2015MOP", "wmopbpm");
            eDeliveryMap.Add("S2015MOF", "wmofbpm");
            eDeliveryMap.Add("S2015MSC", "wmscbpm");
            eDeliveryMap.Add("S2015MSP", "wmspbpm");
            eDeliveryMap.Add("S2015MSS", "wmssbpm");

            //
            // N
            //
            eDeliveryMap.Add("S2015NCC", "wnccbpm");
            eDeliveryMap.Add("S2015NCS", "wncsbpm");
            eDeliveryMap.Add("S2015NCP", "wncpbpm");
            eDeliveryMap.Add("S2015NEC", "wnecbpm");
            eDeliveryMap.Add("S2015NEP", "wnepbpm");
            eDeliveryMap.Add("S2015NES", "wnesbpm");
            eDeliveryMap.Add("S2015NHC", "wnhcbpm");
            eDeliveryMap.Add("S2015NHP", "wnhpbpm");
            eDeliveryMap.Add("S2015NMC", "wnmcbpm");
            eDeliveryMap.Add("S2015NMS", "wnmsbpm");
            eDeliveryMap.Add("S2015NMP", "wnmpbpm");
            eDeliveryMap.Add("S2015NJCORP", "wnjcbpm");  
            eDeliveryMap.Add("S2015NJSCORP", "wnjsbpm");
            eDeliveryMap.Add("S2015NJPART", "wnjpbpm");
            eDeliveryMap.Add("S2015NJF", "wnjfbpm");
            eDeliveryMap.Add("S2015NYCT3", "wnycbpm"); 
            eDeliveryMap.Add("S2015NYS", "wnysbpm");
            eDeliveryMap.Add("S2015NYP", "wnypbpm");
            eDeliveryMap.Add("S2015NYF", "wnyfbpm");
            // Like "S2015NYCT3" above, this key breaks the prefix pattern of its neighbours. Any
            // caller or other table that refers to it must use this exact spelling, including
            // case.
            eDeliveryMap.Add("S2015YCC3L", "wyccbpm");
            eDeliveryMap.Add("S2015NYCP204", "wycpbpm");

            //
            // O
            //
            eDeliveryMap.Add("S2015OH120", "wohcbpm");
            eDeliveryMap.Add("S2015OH1120S", "wohsbpm");
            eDeliveryMap.Add("S2015OKC", "wokcbpm");
            eDeliveryMap.Add("S2015OKS", "woksbpm");
            eDeliveryMap.Add("S2015OKP", "wokpbpm");
            eDeliveryMap.Add("S2015OKF", "wokfbpm");
            eDeliveryMap.Add("S2015ORC", "worcbpm");
            eDeliveryMap.Add("S2015ORS", "worsbpm");
            eDeliveryMap.Add("S2015ORP", "worpbpm");

            //
            // P
            //
            eDeliveryMap.Add("S2015PA101", "wpacbpm");
            eDeliveryMap.Add("S2015PA20S", "wpasbpm");
            eDeliveryMap.Add("S2015PA65", "wpapbpm");
            eDeliveryMap.Add("S2015PAF", "wpafbpm");

            //
            // R
            //
            eDeliveryMap.Add("S2015RIC", "wricbpm");
            eDeliveryMap.Add("S2015RIS", "wrisbpm");

            //
            // S
            //
            eDeliveryMap.Add("S2015SC1120", "wsccbpm");
            eDeliveryMap.Add("S2015SCS", "wscsbpm");
            eDeliveryMap.Add("S2015SCP", "wscpbpm");

            //
            // T
            //
            eDeliveryMap.Add("S2015TNO", "wtncbpm");
            eDeliveryMap.Add("S2015TXC", "wtxcbpm");

            //
            // U
            //
            eDeliveryMap.Add("S2015UTC", "wutcbpm");
            eDeliveryMap.Add("S2015UTP", "wutpbpm");
            eDeliveryMap.Add("S2015UTS", "wutsbpm");
            
            // VA
            //
            eDeliveryMap.Add("S2015VAC", "wvacbpm");
            eDeliveryMap.Add("S2015VAS500S", "wvasbpm");
            eDeliveryMap.Add("S2015VAP", "wvapbpm");
            eDeliveryMap.Add("S2015VAF", "wvafbpm");

            //
            // W
            //
            eDeliveryMap.Add("S2015WIC", "wwicbpm");
            eDeliveryMap.Add("S2015WIS", "wwisbpm");
            eDeliveryMap.Add("S2015WIP", "wwipbpm");
            eDeliveryMap.Add("S2015WIF", "wwifbpm");
            eDeliveryMap.Add("S2015WIO", "wwiobpm");

            //
            // Z
            //
            eDeliveryMap.Add("S2015ZAL", "waliper");
            eDeliveryMap.Add("S2015ZAR", "wariper");
            eDeliveryMap.Add("S2015ZAZ", "waziper");
            eDeliveryMap.Add("S2015ZCA", "wcaiper");
            // Several keys in this block do not start with Z ("S2015COI", "S2015DEI", "S2015IAI",
            // "S2015MOI", "S2015MSI", "S2015OHI"). The display-name map uses the same spellings,
            // so the join in BuildComponentMap still pairs them.
            eDeliveryMap.Add("S2015COI", "wcoiper");
            eDeliveryMap.Add("S2015ZCT", "wctiper");
            eDeliveryMap.Add("S2015ZDC", "wdciper");
            eDeliveryMap.Add("S2015DEI", "wdeiper");
            eDeliveryMap.Add("S2015ZFL", "wfliper");
            eDeliveryMap.Add("S2015ZGA", "wgaiper");
            eDeliveryMap.Add("S2015ZHI", "whiiper");
            eDeliveryMap.Add("S2015IAI", "wiaiper");
            eDeliveryMap.Add("S2015ZID", "widiper");
            eDeliveryMap.Add("S2015ZIL", "wiliper");
            eDeliveryMap.Add("S2015ZIN", "winiper");
            eDeliveryMap.Add("S2015ZKS", "wksiper");
            eDeliveryMap.Add("S2015ZKY", "wkyiper");
            eDeliveryMap.Add("S2015ZLA", "wlaiper");
            eDeliveryMap.Add("S2015ZMA", "wmaiper");
            eDeliveryMap.Add("S2015ZMD", "wmdiper");
            eDeliveryMap.Add("S2015ZME", "wmeiper");
            eDeliveryMap.Add("S2015ZMI", "wmiiper");
            eDeliveryMap.Add("S2015ZMN", "wmniper");
            eDeliveryMap.Add("S2015MOI", "wmoiper");
            eDeliveryMap.Add("S2015MSI", "wmsiper");
            eDeliveryMap.Add("S2015ZMT", "wmtiper");
            eDeliveryMap.Add("S2015ZNC", "wnciper");
            eDeliveryMap.Add("S2015ZND", "wndiper");
            eDeliveryMap.Add("S2015ZNE", "wneiper");
            eDeliveryMap.Add("S2015ZNH", "wnhiper");
            eDeliveryMap.Add("S2015ZNJ", "wnjiper");
            eDeliveryMap.Add("S2015ZNM", "wnmiper");
            eDeliveryMap.Add("S2015ZNY", "wnyiper");
            eDeliveryMap.Add("S2015OHI", "wohiper");
            eDeliveryMap.Add("S2015ZOK", "wokiper");
            eDeliveryMap.Add("S2015ZOR", "woriper");
            eDeliveryMap.Add("S2015ZPA", "wpaiper");
            eDeliveryMap.Add("S2015ZRI", "wriiper");
            eDeliveryMap.Add("S2015ZSC", "wsciper");            
            eDeliveryMap.Add("S2015ZTN", "wtniper");
            eDeliveryMap.Add("S2015ZUT", "wutiper");
            eDeliveryMap.Add("S2015ZVA", "wvaiper");
            eDeliveryMap.Add("S2015ZVT", "wvtiper");
            eDeliveryMap.Add("S2015ZWI", "wwiiper");
            eDeliveryMap.Add("S2015ZWV", "wwviper");

        }

        /// <summary>
        /// Fills the ID-to-display-name map from a literal list, once per process.
        /// BuildComponentMap joins on these keys. An ID added to BuildDeliveryMap without a
        /// matching line here gets no entry in the component map, and TryGetDisplayName returns
        /// false for it.
        /// </summary>
        private static void BuildDisplayNameMap() {

            // Same lazy rule as the delivery map. A non-null field means the map is already built.
            if (eDeliveryDisplayNameMap != null) {

                return;

            }

            // Entries here are listed in a different order from the delivery map. Both maps are
            // read only by key, so the order of the Add calls does not matter beyond keeping keys
            // unique.
            eDeliveryDisplayNameMap = new Dictionary<string, string>();

            // A
            eDeliveryDisplayNameMap.Add("S2015ALCORP", "Alabama Corporation");
            // The padding inside these argument lists lies outside the string literals. It does
            // not change the keys, as in the line for "S2015INC" where the comma sits after the
            // spaces.
            eDeliveryDisplayNameMap.Add("S2015ALP",    "Alabama Partnership");
            eDeliveryDisplayNameMap.Add("S2015ALSCORP","Alabama S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015AZC",    "Arizona Corporation");
            eDeliveryDisplayNameMap.Add("S2015AZF",    "Arizona Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015AZP",    "Arizona Partnership");
            eDeliveryDisplayNameMap.Add("S2015AZS",    "Arizona S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015ARC",    "Arkansas Corporation");
            eDeliveryDisplayNameMap.Add("S2015ARP",    "Arkansas Partnership");
            eDeliveryDisplayNameMap.Add("S2015ARS",    "Arkansas S-Corporation");
 

            // C
            eDeliveryDisplayNameMap.Add("S2015CA100",  "California Corporation");
            eDeliveryDisplayNameMap.Add("S2015CA541",  "California Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015CA568",  "California LLC");
            eDeliveryDisplayNameMap.Add("S2015CA565",  "California Partnership");
            eDeliveryDisplayNameMap.Add("S2015CA100S", "California S-Corporation"); 
            eDeliveryDisplayNameMap.Add("S2015COC112", "Colorado Corporation");
            eDeliveryDisplayNameMap.Add("S2015COF",    "Colorado Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015COP",    "Colorado Partnership");
            eDeliveryDisplayNameMap.Add("S2015FCOS",   "Colorado S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015CT1120", "Connecticut Corporation");
            eDeliveryDisplayNameMap.Add("S2015CTF",    "Connecticut Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015CT1065", "Connecticut Partnership");
            eDeliveryDisplayNameMap.Add("S2015CT1120S","Connecticut S-Corporation");


            // D
            eDeliveryDisplayNameMap.Add("S2015DEC",    "Delaware Corporation");
            // Some IDs carry a combined label such as "Corp/S-Corp". Each ID has exactly one
            // display name, so a lookup returns that single combined string.
            eDeliveryDisplayNameMap.Add("S2015DCC",    "District of Columbia Corp/S-Corp");

            // F
            eDeliveryDisplayNameMap.Add("S2015FL1120", "Florida Corp/S-Corp");
            eDeliveryDisplayNameMap.Add("S2015DR601C", "Florida Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015FL1065", "Florida Partnership");

            // G
            eDeliveryDisplayNameMap.Add("S2015GA600",  "Georgia Corporation");
            eDeliveryDisplayNameMap.Add("S2015GAF",    "Georgia Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015GA700",  "Georgia Partnership");
            eDeliveryDisplayNameMap.Add("S2015GA600S", "Georgia S-Corporation");

            // H
            eDeliveryDisplayNameMap.Add("S2015HIC",    "Hawaii Corporation");
            eDeliveryDisplayNameMap.Add("S2015HIP",    "Hawaii Partnership");
            eDeliveryDisplayNameMap.Add("S2015HIS",    "Hawaii S-Corporation");

            // I
            eDeliveryDisplayNameMap.Add("S2015ILC1120","Illinois Corporation");
            eDeliveryDisplayNameMap.Add("S2015IL1041", "Illinois Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015ILP1065","Illinois Partnership");
            eDeliveryDisplayNameMap.Add("S2015IL1120S","Illinois S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015INC"    ,"Indiana Corporation");
            eDeliveryDisplayNameMap.Add("S2015INP",    "Indiana Partnership");
            eDeliveryDisplayNameMap.Add("S2015INS",    "Indiana S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015IAC",    "Iowa Corporation");
            eDeliveryDisplayNameMap.Add("S2015IAF",    "Iowa Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015IAP",    "Iowa Partnership");
            eDeliveryDisplayNameMap.Add("S2015IAS",    "Iowa S-Corporation");

            // K
            eDeliveryDisplayNameMap.Add("S2015KS120",  "Kansas Corporation");
            eDeliveryDisplayNameMap.Add("S2015KSP",    "Kansas Partnership");
            eDeliveryDisplayNameMap.Add("S2015KS120S", "Kansas S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015KY720",  "Kentucky Corporation");
            eDeliveryDisplayNameMap.Add("S2015KYP",    "Kentucky Partnership");
            eDeliveryDisplayNameMap.Add("S2015KYS",    "Kentucky S-Corporation");

            // L
            eDeliveryDisplayNameMap.Add("S2015LA620",  "Louisiana Corp/S-Corp");
            eDeliveryDisplayNameMap.Add("S2015LAP1065","Louisiana Partnership");

            // M
            eDeliveryDisplayNameMap.Add("S2015MD500",  "Maryland Corporation");
            eDeliveryDisplayNameMap.Add("S2015MDF",    "Maryland Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015MDO510", "Maryland S-Corp/Part/LLC");
            eDeliveryDisplayNameMap.Add("S2015MA355A", "Massachusetts Corporation");
            eDeliveryDisplayNameMap.Add("S2015MAF",    "Massachusetts Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015MAP",    "Massachusetts Partnership");
            eDeliveryDisplayNameMap.Add("S2015MAS",    "Massachusetts S-Corporation");
            // This ID's label lists several entity types, and the delivery map gives it a single
            // component. TryGetDisplayNameFromComponent("wmiobpm") therefore returns this whole
            // combined label.
            eDeliveryDisplayNameMap.Add("S2015MISBT",   "Michigan Corp/SCorp/Part/Fid/SBT");
            eDeliveryDisplayNameMap.Add("S2015MIF",   "Michigan Fiduciary");            
            eDeliveryDisplayNameMap.Add("S2015MNC",    "Minnesota Corporation");
            eDeliveryDisplayNameMap.Add("S2015MNP",    "Minnesota Partnership");
            eDeliveryDisplayNameMap.Add("S2015MNS",    "Minnesota S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015MSC",    "Mississippi Corporation");
            eDeliveryDisplayNameMap.Add("S2015MSP",    "Mississippi Partnership");
            eDeliveryDisplayNameMap.Add("S2015MSS",    "Mississippi S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015MO1120", "Missouri Corporation");
            eDeliveryDisplayNameMap.Add("S2015MOF",    "Missouri Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015MOP",    "Missouri Partnership");
            eDeliveryDisplayNameMap.Add("S2015MO1120S","Missouri S-Corporation");

            // N
            eDeliveryDisplayNameMap.Add("S2015NEC",    "Nebraska Corporation");
            eDeliveryDisplayNameMap.Add("S2015NEP",    "Nebraska Partnership");
            eDeliveryDisplayNameMap.Add("S2015NES",    "Nebraska S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015NHC",    "New Hampshire Corp/S-Corp");
            eDeliveryDisplayNameMap.Add("S2015NHP",    "New Hampshire Partnership");
            eDeliveryDisplayNameMap.Add("S2015NJCORP", "New Jersey Corporation");
            eDeliveryDisplayNameMap.Add("S2015NJF",    "New Jersey Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015NJPART"  ,"New Jersey Partnership");
            eDeliveryDisplayNameMap.Add("S2015NJSCORP" ,"New Jersey S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015NMC",    "New Mexico Corporation");
            eDeliveryDisplayNameMap.Add("S2015NMP",    "New Mexico Partnership");
            eDeliveryDisplayNameMap.Add("S2015NMS",    "New Mexico S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015YCC3L",  "New York City Corp/S-Corp");
            eDeliveryDisplayNameMap.Add("S2015NYCP204","New York City Partnership");
            eDeliveryDisplayNameMap.Add("S2015NYCT3",  "New York Corporation");
            eDeliveryDisplayNameMap.Add("S2015NYF",    "New York Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015NYP",    "New York Partnership");
            eDeliveryDisplayNameMap.Add("S2015NYS",    "New York S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015NCC",    "North Carolina Corporation");
            eDeliveryDisplayNameMap.Add("S2015NCP",    "North Carolina Partnership");
            eDeliveryDisplayNameMap.Add("S2015NCS",    "North Carolina S-Corporation");
            
            // O
            eDeliveryDisplayNameMap.Add("S2015OH120",  "Ohio Corporation");
            eDeliveryDisplayNameMap.Add("S2015OH1120S","Ohio S-Corp/Part");
            eDeliveryDisplayNameMap.Add("S2015OKC",    "Oklahoma Corporation");
            eDeliveryDisplayNameMap.Add("S2015OKF",    "Oklahoma Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015OKP",    "Oklahoma Partnership");
            eDeliveryDisplayNameMap.Add("S2015OKS",    "Oklahoma S-Corporation");
            eDeliveryDisplayNameMap.Add("S2015ORC",    "Oregon Corporation");
            eDeliveryDisplayNameMap.Add("S2015ORP",    "Oregon Partnership");
            eDeliveryDisplayNameMap.Add("S2015ORS",    "Oregon S-Corporation");


            // P
            eDeliveryDisplayNameMap.Add("S2015PA101",  "Pennsylvania Corporation");
            eDeliveryDisplayNameMap.Add("S2015PAF",    "Pennsylvania Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015PA65",   "Pennsylvania Partnership");
            eDeliveryDisplayNameMap.Add("S2015PA20S",  "Pennsylvania S-Corporation");

            // R
            eDeliveryDisplayNameMap.Add("S2015RIC",    "Rhode Island Corporation");
            eDeliveryDisplayNameMap.Add("S2015RIS",    "Rhode Island S-Corporation");

            // S
            eDeliveryDisplayNameMap.Add("S2015SC1120", "South Carolina Corporation");
            eDeliveryDisplayNameMap.Add("S2015SCP",    "South Carolina Partnership");
            eDeliveryDisplayNameMap.Add("S2015SCS",    "South Carolina S-Corporation");


            // T
            eDeliveryDisplayNameMap.Add("S2015TNO",    "Tennessee Corp/S-Corp");
            eDeliveryDisplayNameMap.Add("S2015TXC",    "Texas Corp/S-Corp/Part");
         
            // U
            eDeliveryDisplayNameMap.Add("S2015UTC",    "Utah Corporation");
            eDeliveryDisplayNameMap.Add("S2015UTP",    "Utah Partnership");
            eDeliveryDisplayNameMap.Add("S2015UTS",    "Utah S-Corporation");
 
            // V
            eDeliveryDisplayNameMap.Add("S2015VAC",    "Virginia Corporation");
            eDeliveryDisplayNameMap.Add("S2015VAF",    "Virginia Fiduciary");
            eDeliveryDisplayNameMap.Add("S2015VAP",    "Virginia Partnership");
            eDeliveryDisplayNameMap.Add("S2015VAS500S","Virginia S-Corporation");

            // W
            eDeliveryDisplayNameMap.Add("S2015WIC",    "Wisconsin Corporation");
            eDeliveryDisplayNameMap.Add("S2015WIF",    "Wisconsin Fiduciary");
            // Every key here, including this one, needs a twin in BuildDeliveryMap for its label
            // to reach the component-keyed map.
            eDeliveryDisplayNameMap.Add("S2015WIO",    "Wisconsin Multi-state");
            eDeliveryDisplayNameMap.Add("S2015WIP",    "Wisconsin Partnership");
            eDeliveryDisplayNameMap.Add("S2015WIS",    "Wisconsin S-Corporation");

            // Z
            eDeliveryDisplayNameMap.Add("S2015ZAL",    "Alabama");
            // These labels are bare state names. Through the join they become the display names of
            // the Z-block components, for example "wariper" gives "Arkansas".
            eDeliveryDisplayNameMap.Add("S2015ZAR",    "Arkansas");
            eDeliveryDisplayNameMap.Add("S2015ZAZ",    "Arizona");
            eDeliveryDisplayNameMap.Add("S2015ZCA",    "California");
            eDeliveryDisplayNameMap.Add("S2015COI",    "Colorado");
            eDeliveryDisplayNameMap.Add("S2015ZCT",    "Connecticut");
            eDeliveryDisplayNameMap.Add("S2015ZDC",    "District Of Columbia");
            eDeliveryDisplayNameMap.Add("S2015DEI",    "Delaware");
            eDeliveryDisplayNameMap.Add("S2015ZFL",    "Florida");
            eDeliveryDisplayNameMap.Add("S2015ZGA",    "Georgia");
            eDeliveryDisplayNameMap.Add("S2015ZHI",    "Hawaii");
            eDeliveryDisplayNameMap.Add("S2015IAI",    "Iowa");
            eDeliveryDisplayNameMap.Add("S2015ZID",    "Idaho");
            eDeliveryDisplayNameMap.Add("S2015ZIL",    "Illinois");
            eDeliveryDisplayNameMap.Add("S2015ZIN",    "Indiana");
            eDeliveryDisplayNameMap.Add("S2015ZKS",    "Kansas");
            eDeliveryDisplayNameMap.Add("S2015ZKY",    "Kentucky");
            eDeliveryDisplayNameMap.Add("S2015ZLA",     "Louisiana");
            eDeliveryDisplayNameMap.Add("S2015ZMA",    "Massachusetts");
            eDeliveryDisplayNameMap.Add("S2015ZMD",    "Maryland");
            eDeliveryDisplayNameMap.Add("S2015ZME",    "Maine");
            eDeliveryDisplayNameMap.Add("S2015ZMI",    "Michigan");
            eDeliveryDisplayNameMap.Add("S2015ZMN",    "Minnesota");
            eDeliveryDisplayNameMap.Add("S2015MOI",    "Missouri");
            eDeliveryDisplayNameMap.Add("S2015MSI",    "Mississippi");
            eDeliveryDisplayNameMap.Add("S2015ZMT",    "Montana");
            eDeliveryDisplayNameMap.Add("S2015ZNC",    "North Carolina");
            eDeliveryDisplayNameMap.Add("S2015ZND",    "North Dakota");
            eDeliveryDisplayNameMap.Add("S2015ZNE",    "Nebraska");
            eDeliveryDisplayNameMap.Add("S2015ZNH",    "New Hampshire");
            eDeliveryDisplayNameMap.Add("S2015ZNJ",    "New Jersey");
            eDeliveryDisplayNameMap.Add("S2015ZNM",    "New Mexico");
            eDeliveryDisplayNameMap.Add("S2015ZNY",    "New York");
            eDeliveryDisplayNameMap.Add("S2015OHI",    "Ohio");
            eDeliveryDisplayNameMap.Add("S2015ZOK",    "Oklahoma");
            eDeliveryDisplayNameMap.Add("S2015ZOR",    "Oregon");
            eDeliveryDisplayNameMap.Add("S2015ZPA",    "Pennsylvania");
            eDeliveryDisplayNameMap.Add("S2015ZRI",    "Rhode Island");
            eDeliveryDisplayNameMap.Add("S2015ZSC",    "South Carolina");
            eDeliveryDisplayNameMap.Add("S2015ZTN",    "Tennessee");
            eDeliveryDisplayNameMap.Add("S2015ZUT",    "Utah");
            eDeliveryDisplayNameMap.Add("S2015ZVA",    "Virginia");
            eDeliveryDisplayNameMap.Add("S2015ZVT",    "Vermont");
            eDeliveryDisplayNameMap.Add("S2015ZWI",    "Wisconsin");
            eDeliveryDisplayNameMap.Add("S2015ZWV",    "West Virginia");

        }

    }

}
