/*
 * Provides tooltip texts for controls, grouped by screen or subject. Each method returns, through
 * SR.GetItem, the Tooltips resource text whose key joins its nested class name and its own name; a
 * missing key gives the retrieval failure text rather than an exception. Key names may repeat
 * across resources: Common_OKToSave here is a separate entry from the ConfMsg one, which takes an
 * argument.
 */
using System.Resources;

namespace renrelio.vbecs.Common.StrRes
{
    /// <summary>
    /// Tooltip texts, from the Tooltips resource.
    /// </summary>
    public class Tooltips
    {
        /// <summary>
        /// The base name ends in Tooltips. GetItem takes the part after the last dot as the
        /// MessageClass of every item returned.
        /// </summary>
        private static readonly ResourceManager _resourceManager = SR.CreateResourceManagerInstance("Tooltips");

        public static class Common
        {
            public static StringResourceItem OKToSave()
            {
                return SR.GetItem(_resourceManager, "Common_OKToSave");
            }
        }

        /// <summary>
        /// Tooltips of the implicated unit and symptom entries. None of these take arguments, so a
        /// placeholder in such a text would make formatting fail and return the failure text.
        /// </summary>
        public static class UC021
        {
            public static StringResourceItem IndicateImplicatedUnit()
            {
                return SR.GetItem(_resourceManager, "UC021_IndicateImplicatedUnit");
            }

            public static StringResourceItem ImplicatedUnits()
            {
                return SR.GetItem(_resourceManager, "UC021_ImplicatedUnits");
            }

            public static StringResourceItem ImplicatedUnitID()
            {
                return SR.GetItem(_resourceManager, "UC021_ImplicatedUnitID");
            }

            public static StringResourceItem ImplicatedUnitBagReturned()
            {
                return SR.GetItem(_resourceManager, "UC021_ImplicatedUnitBagReturned");
            }

            public static StringResourceItem ImplicatedUnitHemolysis()
            {
                return SR.GetItem(_resourceManager, "UC021_ImplicatedUnitHemolysis");
            }

            public static StringResourceItem ImplicatedUnitClericalChecks()
            {
                return SR.GetItem(_resourceManager, "UC021_ImplicatedUnitClericalChecks");
            }

            public static StringResourceItem BagClericalCheckFailComment()
            {
                return SR.GetItem(_resourceManager, "UC021_BagClericalCheckFailComment");
            }

            public static StringResourceItem ImplicatedUnitNoBagComment()
            {
                return SR.GetItem(_resourceManager, "UC021_ImplicatedUnitNoBagComment");
            }

            public static StringResourceItem Symptoms()
            {
                return SR.GetItem(_resourceManager, "UC021_Symptoms");
            }

            public static StringResourceItem FreeTextSymptom()
            {
                return SR.GetItem(_resourceManager, "UC021_FreeTextSymptom");
            }

            public static StringResourceItem IndicateSymptoms()
            {
                return SR.GetItem(_resourceManager, "UC021_IndicateSymptoms");
            }
        }

        /// <summary>
        /// Fixed texts for the patient header fields. Being argument-free, each call returns the
        /// same text for a given UI culture.
        /// </summary>
        public static class Patient
        {
            public static StringResourceItem NameToolTip()
            {
                return SR.GetItem(_resourceManager, "Patient_NameToolTip");
            }

            public static StringResourceItem SsnToolTip()
            {
                return SR.GetItem(_resourceManager, "Patient_SsnToolTip");
            }

            public static StringResourceItem DateOfBirthToolTip()
            {
                return SR.GetItem(_resourceManager, "Patient_DateOfBirthToolTip");
            }

            public static StringResourceItem SexToolTip()
            {
                return SR.GetItem(_resourceManager, "Patient_SexToolTip");
            }

            public static StringResourceItem AboRhToolTip()
            {
                return SR.GetItem(_resourceManager, "Patient_AboRhToolTip");
            }

            public static StringResourceItem LocationToolTip()
            {
                return SR.GetItem(_resourceManager, "Patient_LocationToolTip");
            }
        }

        /// <summary>
        /// UC115_ tooltips for the automated testing screens, looked up like the rest. Each call
        /// builds a new StringResourceItem, so callers may keep the one they get.
        /// </summary>
        public static class UC115
        {
            public static StringResourceItem SelectTest()
            {
                return SR.GetItem(_resourceManager, "UC115_SelectTest");
            }

            public static StringResourceItem OtherValidationStatusSelected()
            {
                return SR.GetItem(_resourceManager, "UC115_OtherValidationStatusSelected");
            }
        }
    }
}
