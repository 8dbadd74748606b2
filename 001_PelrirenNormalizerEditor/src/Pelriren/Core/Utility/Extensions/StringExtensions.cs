using System.Text;

namespace Pelriren.Core.Utility.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Unicode normalization of a term, so that a precomposed character and the same
        /// character written with combining marks are stored alike. With compose true the
        /// characters are composed (form C), otherwise decomposed (form D). Text that is not
        /// valid Unicode, such as a lone surrogate, throws ArgumentException.
        /// </summary>
        public static string UnicodeNormalize(this string text, bool compose)
        {
            return text.Normalize(compose ? NormalizationForm.FormC : NormalizationForm.FormD);
        }
    }
}
