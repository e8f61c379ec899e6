/*
 * Holds the string constants for lesson types, the common bundle name and the data name.
 */
namespace Lms.Elifba
{
    public class ElifbaConstants
    {
        public const string ELIFBA = "elifba";
        public const string TECVID = "tecvid";
        
        public const string ASSET_COMMON = "elifba_common";
        public const string DATA_XML_NAME = "ElifbaData";

    }
}
