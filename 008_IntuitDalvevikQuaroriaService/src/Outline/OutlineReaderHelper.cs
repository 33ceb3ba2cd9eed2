/*
 * Converts legacy enum members, recognisable by their kEP-style prefixes, into the newer members
 * of the same enum types, and strips fixed path prefixes and file suffixes from map ids and topic
 * list names. Every method is static and keeps no state, so calls can be made in any order. Each
 * Translate overload is a switch from old member to new member. The overloads differ in what they
 * return for inputs that have no case: either the input itself or a fixed fallback member. The two
 * Clean methods apply case-sensitive prefix and suffix removals in a fixed sequence.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    /// <summary>
    /// Translates old enums (and their duplicates) for use with Map 
    /// </summary>
    public class OutlineReaderHelper
    {


        /// <summary>
        /// Translates the given PersistenceType to the new PersistenceType.
        /// </summary>
        /// <remarks>Implements: wi108501</remarks>
        /// <param name="oldType">old enum</param>
        /// <returns>new enum</returns>
        public static PersistenceType Translate(PersistenceType oldType)
        {
            // Starting from the input means any value without a case comes back unchanged; this is
            // the only overload that passes unmatched values through instead of substituting a
            // fixed member.
            PersistenceType newType = oldType;

            switch (oldType)
            {
                case PersistenceType.kEPPS_File:
                    newType = PersistenceType.File;
                    break;
                case PersistenceType.kEPPS_FileMemory:
                    newType = PersistenceType.FileMemory;
                    break;
                case PersistenceType.kEPPS_Memory:
                    newType = PersistenceType.Memory;
                    break;
                case PersistenceType.kEPPS_NoPersistence:
                    newType = PersistenceType.NoPersistence;
                    break;
                default:
                    break;
            }
            return newType;
        }

        /// <summary>
        /// Translates the given DiagnosticsChoice to the new DiagnosticsChoice.
        /// </summary>
        /// <remarks>Implements: wi108501</remarks>
        /// <param name="choice">old enum</param>
        /// <returns>new enum</returns>
        public static DiagnosticChoices Translate(DiagnosticChoices choice)
        {
            // Inputs that match none of the three cases fall back to Errors instead of being
            // returned as given.
            DiagnosticChoices newChoice = DiagnosticChoices.Errors;

            switch (choice)
            {
                case DiagnosticChoices.kEPDI_All:
                    newChoice = DiagnosticChoices.All;
                    break;
                case DiagnosticChoices.kEPDI_AllWithSkip:
                    newChoice = DiagnosticChoices.AllWithSkip;
                    break;
                case DiagnosticChoices.kEPDI_FinalErrors:
                    newChoice = DiagnosticChoices.FinalErrors;
                    break;
                default:
                    break;
            }
            return newChoice;
        }

        /// <summary>
        /// Translates the given ImportResultType to the new ImportResultType.
        /// </summary>
        /// <remarks>Implements: wi108501</remarks>
        /// <param name="importResult">old enum</param>
        /// <returns>new enum</returns>
        public static ImportResultType Translate(ImportResultType importResult)
        {
            // Unmatched inputs fall back to None, and kEPIR_None also maps to None, so a None
            // result cannot tell an unknown input from a legacy None.
            ImportResultType newImportResult = ImportResultType.None;

            switch (importResult)
            {
                case ImportResultType.kEPIR_True:
                    newImportResult = ImportResultType.True;
                    break;
                case ImportResultType.kEPIR_False:
                    newImportResult = ImportResultType.False;
                    break;
                case ImportResultType.kEPIR_Back:
                    newImportResult = ImportResultType.Back;
                    break;
                case ImportResultType.kEPIR_Cancel:
                    newImportResult = ImportResultType.Cancel;
                    break;
                case ImportResultType.kEPIR_None:
                    newImportResult = ImportResultType.None;
                    break;
                case ImportResultType.kEPIR_LookupFailed:
                    newImportResult = ImportResultType.LookupFailed;
                    break;
                case ImportResultType.kEPIR_NotParticipating:
                    newImportResult = ImportResultType.NotParticipating;
                    break;
                default:
                    break;
            }
            return newImportResult;
        }

        /// <summary>
        /// Translates the given UpgradeResultType to the new UpgradeResultType.
        /// </summary>
        /// <remarks>Implements: wi108501</remarks>
        /// <param name="upgradeResult">old enum</param>
        /// <returns>new enum</returns>
        public static UpgradeResultType Translate(UpgradeResultType upgradeResult)
        {
            // Only four legacy members have cases here; every other input becomes None.
            UpgradeResultType newUpgradeResult = UpgradeResultType.None;

            switch (upgradeResult)
            {
                case UpgradeResultType.kEPIR_True:
                    newUpgradeResult = UpgradeResultType.True;
                    break;
                case UpgradeResultType.kEPIR_False:
                    newUpgradeResult = UpgradeResultType.False;
                    break;
                case UpgradeResultType.kEPIR_Back:
                    newUpgradeResult = UpgradeResultType.Back;
                    break;
                case UpgradeResultType.kEPIR_None:
                    newUpgradeResult = UpgradeResultType.None;
                    break;
                default:
                    break;
            }
            return newUpgradeResult;
        }

        /// <summary>
        /// Translates the given InterviewType to the new InterviewType.
        /// </summary>
        /// <remarks>Implements: wi108501</remarks>
        /// <param name="interviewType">old enum</param>
        /// <returns>new enum</returns>
        public static InterviewTypes Translate(InterviewTypes interviewType)
        {
            // Unmatched inputs fall back to None.
            InterviewTypes newInterviewType = InterviewTypes.None;

            switch (interviewType)
            {
                case InterviewTypes.kEPIT_1040EZ:
                    newInterviewType = InterviewTypes.Item1040EZ;
                    break;
                case InterviewTypes.kEPIT_EFInterview:
                    newInterviewType = InterviewTypes.EFInterview;
                    break;
                case InterviewTypes.kEPIT_EFPostAckInterview:
                    newInterviewType = InterviewTypes.EFPostAckInterview;
                    break;
                case InterviewTypes.kEPIT_EFWrapUpInterview:
                    newInterviewType = InterviewTypes.EFWrapUpInterview;
                    break;
                case InterviewTypes.kEPIT_FinalReview:
                    newInterviewType = InterviewTypes.FinalReview;
                    break;
                case InterviewTypes.kEPIT_Interview4:
                    newInterviewType = InterviewTypes.Interview4;
                    break;
                // Two legacy members collapse onto Normal, so this translation cannot be reversed:
                // kEPIT_Normal and kEPIT_Interview both yield Normal.
                case InterviewTypes.kEPIT_Normal:
                case InterviewTypes.kEPIT_Interview:
                    newInterviewType = InterviewTypes.Normal;
                    break;
                case InterviewTypes.kEPIT_Other:
                    newInterviewType = InterviewTypes.Other;
                    break;
                case InterviewTypes.kEPIT_Planner:
                    newInterviewType = InterviewTypes.Planner;
                    break;
                case InterviewTypes.kEPIT_PROInterview:
                    newInterviewType = InterviewTypes.PROInterview;
                    break;
                case InterviewTypes.kEPIT_Audit:
                    newInterviewType = InterviewTypes.Audit;
                    break;
                default:
                    break;
            }
            return newInterviewType;
        }

        /// <summary>
        /// Translates the given InterviewScope to the new InterviewScope.
        /// </summary>
        /// <remarks>Implements: wi108501</remarks>
        /// <param name="interviewScope">old enum</param>
        /// <returns>new enum</returns>
        public static InterviewScope Translate(InterviewScope interviewScope)
        {
            // Only kEPTS_Transitory has a case, so every other input yields Always.
            InterviewScope newInterviewScope = InterviewScope.Always;

            switch (interviewScope)
            {
                case InterviewScope.kEPTS_Transitory:
                    newInterviewScope = InterviewScope.Transitory;
                    break;
                default:
                    break;
            }
            return newInterviewScope;
        }

        /// <summary>
        /// Cleans the given map id for use with the map.
        /// </summary>
        /// <remarks>Implements: wi108501</remarks>
        /// <param name="mapId">map id</param>
        /// <returns>map id with prefix and suffix removed</returns>
        public static string CleanMapId(string mapId)
        {
            // A null id is returned as null rather than throwing, so callers may still receive
            // null back.
            if (null == mapId) { return mapId; }
            // Strings of zero or one character are returned untouched; none of the prefixes or
            // suffixes below could match them anyway.
            if (mapId.Length <= 1) { return mapId; }

            string returnValue = mapId;
            // The removals run in this order, each on the result of the one before, and each match
            // is case-sensitive; for example easystep\EP_Wages.entrypoints.xml becomes
            // EP_Wages.entrypoints.xml, then Wages.entrypoints.xml, then Wages.entrypoints, then
            // Wages.
            if (returnValue.StartsWith("easystep\\"))     {  returnValue = returnValue.Remove(0, 9); }
            if (returnValue.StartsWith("EP_"))            {  returnValue = returnValue.Remove(0, 3); }
            // Because .xml is checked before .entrypoints, the reverse nesting
            // Wages.xml.entrypoints only loses .entrypoints and ends as Wages.xml.
            if (returnValue.EndsWith(".xml"))             { returnValue = returnValue.Remove(returnValue.LastIndexOf(".xml"), 4); }
            // The counts 9, 3, 4 and 12 passed to Remove are the lengths of the matched literals,
            // so changing a literal means changing its count as well.
            if (returnValue.EndsWith(".entrypoints"))     { returnValue = returnValue.Remove(returnValue.LastIndexOf(".entrypoints"), 12); }

            return returnValue;

        }

        /// <summary>
        /// Cleans the given topic list name for use with the map.
        /// </summary>
        /// <remarks>Implements: wi108501</remarks>
        /// <param name="topicListName">topic list name</param>
        /// <returns>topic list name with prefix and suffix removed</returns>
        public static string CleanTopicListName(string topicListName)
        {
            // There is no null or length check here, unlike CleanMapId, so topicListName must be
            // non-null; a null argument throws NullReferenceException at the first StartsWith
            // call.
            string returnValue = topicListName;
            // Follows the same sequence as CleanMapId but with TP_ and .topics; for example
            // easystep\TP_Income.topics.xml loses easystep\, then TP_, then .xml, then .topics,
            // ending as Income.
            if (returnValue.StartsWith("easystep\\"))     { returnValue = returnValue.Remove(0, 9); }
            if (returnValue.StartsWith("TP_"))            { returnValue = returnValue.Remove(0, 3); }
            if (returnValue.EndsWith(".xml"))             { returnValue = returnValue.Remove(returnValue.LastIndexOf(".xml"), 4); }
            // The count 7 is the length of .topics; since this suffix is removed last,
            // Income.xml.topics ends as Income.xml.
            if (returnValue.EndsWith(".topics"))          { returnValue = returnValue.Remove(returnValue.LastIndexOf(".topics"), 7); }
            return returnValue;
        }

    }
}
