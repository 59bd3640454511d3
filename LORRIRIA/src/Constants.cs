namespace LORRIRIA
{
    /// <summary>
    /// Fixed names and texts the program shares: the interface languages LocalizationHelpers offers,
    /// the key form of the localization engine, the stream hardware name of the live battery devices,
    /// and the separators and number format used in exported charts and printed paper sizes.
    /// </summary>
    public static class Constants
    {
        /// <summary>Hardware name of the stream the live battery devices are reached through.</summary>
        public const string LiveBatteryStreamHardwareName = "Live Battery";

        /// <summary>Between a channel's header and its lot number in an exported chart's legend.</summary>
        public const string CHART_LEGEND_DELIMITER = " - ";

        /// <summary>Number format of a paper size's width and height.</summary>
        public const string NUMBERFORMAT = "0.##";

        /// <summary>Between a paper size's width and height.</summary>
        public const string MULTIPLY_SYMBOL = " \u00D7 ";

        /// <summary>Culture names of the interface languages.</summary>
        public static class Culture
        {
            /// <summary>The language the resource texts and unit descriptions are written in.</summary>
            public const string DEFAULT = English;

            public const string English = "en-US";
            public const string FranceFrench = "fr-FR";
            public const string DenmarkDanish = "da-DK";
            public const string NetherlandsDutch = "nl-NL";
            public const string FinlandFinnish = "fi-FI";
            public const string GermanyGerman = "de-DE";
            public const string GreeceGreek = "el-GR";
            public const string ItalyItalian = "it-IT";
            public const string JapanJapanese = "ja-JP";
            public const string KoreaKorean = "ko-KR";
            public const string TraditionalChineseChina = "zh-TW";
            public const string SimplifiedChineseChina = "zh-CN";
            public const string NorwayNorwegian = "nb-NO";
            public const string PolandPolish = "pl-PL";
        }

        public static class Localization
        {
            /// <summary>
            /// Joins an assembly name to a key of its Resources dictionary, in the localization
            /// engine's "Assembly:Dictionary:Key" form.
            /// </summary>
            public const string ResourceStringDefaultProp = ":Resources:";
        }

        public static class TranslationEngine
        {
            /// <summary>The localization engine's property that changes with the interface language.</summary>
            public const string CurrentCultureProperty = "Culture";
        }
    }

    /// <summary>
    /// Names the engineering-unit wizard's pages are found by (Wizard.FindName).
    /// </summary>
    public static class CONSTANT
    {
        public static class WizardPage
        {
            public const string EngineeringUnitCreation = "EngineeringUnitCreationPage";
            public const string EngineeringUnitCreationPulse = "EngineeringUnitCreationPulsePage";
            public const string EngineeringUnitDescLabel = "EngineeringUnitDescLabelPage";
            public const string EngineeringUnitDescLabelPulse = "EngineeringUnitDescLabelPulsePage";
        }
    }
}
