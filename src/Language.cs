using System;
using System.Runtime.InteropServices;
using System.Globalization;

namespace Qi_PC_Tool
{
    /// <summary>
    /// This class is used to manage localization in the application user interface
    /// </summary>
    public class Language
    {
        /// <summary>
        /// Language enumeration used in GetTextString declaration in langtranWin32.dll
        /// </summary>
        public enum lang
        {
            /// <summary>
            /// English (Default) Language enumeration value
            /// </summary>
            ENGLISH = 0,

            /// <summary>
            /// French Language enumeration value
            /// </summary>
            FRENCH = 1,

            /// <summary>
            /// German Language enumeration value
            /// </summary>
            GERMAN = 2,

            /// <summary>
            /// Spanish Language enumeration value
            /// </summary>
            SPANISH = 3,

            /// <summary>
            /// Chinese Language enumeration value
            /// </summary>
            CHINESE = 4,

            /// <summary>
            /// Italian Language enumeration value
            /// </summary>
            ITALIAN = 6,

            /// <summary>
            /// Portuguese Language enumeration value
            /// </summary>
            PORTUGUESE = 8,

            /// <summary>
            /// Russian Language enumeration value
            /// </summary>
            RUSSIAN = 9
        }

        [DllImport("langtranWin32.dll")]
        static extern IntPtr GetTextString(int index, int language);

        /// <summary>
        /// Language enumeration member that will correspond to the
        /// currnet language selected 
        /// </summary>
        public static lang currentLanguage = lang.ENGLISH;



        /// <summary>
        /// Called to return the text to use based upon
        /// an input text index
        /// </summary>
        /// <param name="Number"> text index used to retrieve content from
        ///  langtranWin32.dll
        /// </param>
        /// <returns>
        /// text to use in UI based upon active language
        /// </returns>
        public static string getString(int Number)
        {
            // The enum is cast to int because the native export takes the language as a plain
            // integer.
            IntPtr ptr = GetTextString(Number, (int)currentLanguage);
            // The returned pointer is read as a null-terminated UTF-16 string. A null pointer
            // gives a null string.
            return Marshal.PtrToStringUni(ptr);
        }

        /// <summary>
        /// Called to set the current language based upon the current LCID
        /// </summary>
        public static void setLanguage()
        {
            // Each array lists the neutral language LCID, such as 4 for Chinese, and its regional
            // variants, such as 2052 and 1028. An LCID that appears in no array is left to the
            // English fallback.
            int[] chineseLcids = new int[] { 3076, 5124, 2052, 4, 4100, 1028, 31748 };
            int[] englishLcids = new int[] { 9, 3081, 10249, 4105, 9225, 6153, 8201, 5129, 13321, 7177, 11273, 2057, 1033, 12297 };
            int[] frenchLcids = new int[] { 12, 2060, 3084, 1036, 5132, 6156, 4108 };
            int[] germanLcids = new int[] { 7, 3079, 1031, 5127, 4103, 2055 };
            int[] italianLcids = new int[] { 16, 1040, 2064 };
            int[] portugueseLcids = new int[] { 22, 1046, 2070 };
            int[] russianLcids = new int[] { 25, 1049 };
            int[] spanishLcids = new int[] { 10, 11274, 16394, 13322, 9226, 5130, 7178, 12298, 17418, 4106, 18442, 2058, 19466, 6154, 15370, 10250, 20490, 3082, 14346, 8202 };

            // Row i of this table pairs with entry i of languages below, so the two arrays must
            // keep the same order and length, or an LCID maps to the wrong language.
            int[][] lcidTable = new int[][]
            {
                chineseLcids,
                englishLcids,
                frenchLcids,
                germanLcids,
                italianLcids,
                portugueseLcids,
                russianLcids,
                spanishLcids
            };

            // The enum values are sent to the native library as they are, so ITALIAN is 6 and
            // PORTUGUESE is 8, not their position in this array.
            lang[] languages = new lang[]
            {
                lang.CHINESE,
                lang.ENGLISH,
                lang.FRENCH,
                lang.GERMAN,
                lang.ITALIAN,
                lang.PORTUGUESE,
                lang.RUSSIAN,
                lang.SPANISH
            };

            // LCID comes from the formatting culture in the Windows regional setting, not the UI
            // culture. A culture with no LCID of its own does not match any row, so it falls back
            // to English.
            int lcid = System.Globalization.CultureInfo.CurrentCulture.LCID;
            bool found = false;

            for (int i = 0; i < lcidTable.Length; i++)
            {
                // After a match, this stops the outer loop so the first matching row wins.
                if (found)
                {
                    break;
                }

                for (int j = 0; j < lcidTable[i].Length; j++)
                {
                    if (lcid == lcidTable[i][j])
                    {
                        currentLanguage = languages[i];
                        found = true;
                        break;
                    }
                }
            }

            if (!found)
            {
                // This resets to English even when a language was set by an earlier call.
                currentLanguage = lang.ENGLISH;
            }
        }
    }
}
