namespace QuadeTo.Properties {
    using System.Globalization;

    /// <summary>
    ///   Provides the native display names of the supported languages.
    /// </summary>
    public class LanguageResource {
        /// <summary>
        ///   Gets the native name of the "en-GB" culture.
        /// </summary>
        public static string Languages_EN
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("en-GB");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "fr-FR" culture.
        /// </summary>
        public static string Languages_FR
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("fr-FR");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "es" culture.
        /// </summary>
        public static string Languages_ES
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("es");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "sv" culture.
        /// </summary>
        public static string Languages_SV
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("sv");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "nl-NL" culture.
        /// </summary>
        public static string Languages_NL
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("nl-NL");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "de" culture.
        /// </summary>
        public static string Languages_DE
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("de");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "nn" culture.
        /// </summary>
        public static string Languages_NN
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("nn");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "da" culture.
        /// </summary>
        public static string Languages_DA
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("da");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "it" culture.
        /// </summary>
        public static string Languages_IT
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("it");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "nl-BE" culture.
        /// </summary>
        public static string Languages_NL_BE
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("nl-BE");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "pl" culture.
        /// </summary>
        public static string Languages_PL
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("pl");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "pt-PT" culture.
        /// </summary>
        public static string Languages_PT
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("pt-PT");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "fi" culture.
        /// </summary>
        public static string Languages_FI
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("fi");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }

        /// <summary>
        ///   Gets the native name of the "fr-BE" culture.
        /// </summary>
        public static string Languages_FR_BE
        {
            get
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("fr-BE");
                return culture.TextInfo.ToTitleCase(culture.NativeName);
            }
        }
    }
}
