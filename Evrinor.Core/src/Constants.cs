/*
 * Shared constant strings: two resource folder paths and one general namespace name.
 */
namespace Evrinor.Core
{
    public static class Constants
    {
        public const string RootFolderForResources = "BabelResources/Text";
        public const string RootFolderForTerminology = "BabelResources/Terminology";
        public const string GeneralNamespace = "Evrinor";
    }
}
