/*
 * Display texts for multimedia answers; as mutable static fields rather than constants, any code
 * can reassign them, and later text calls use the new values.
 */
namespace QualaDor.Reporter.Plugins.MultiMedia
{
    public class TextSettings
    {
        public static string PictureTaken = "Foto genomen";
        public static string NoPictureTaken = "Geen foto genomen";
        public static string SignatureTaken = "Handtekening gezet";
        public static string NoSignatureTaken = "Handtekening overgeslagen";
    }
}
