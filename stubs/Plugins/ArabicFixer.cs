// Stands in for the Arabic text shaper UnityArabicSupport.ArabicFixer. No served package shapes
// Arabic text, and a real shaper would outgrow its one caller (TextTranslator.PrepTranslation),
// so this is a plain stand-in: Fix gives the text back as it came.
namespace UnityArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str)
        {
            return str;
        }
    }
}
