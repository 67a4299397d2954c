/*
 * Maps five known setting aliases to fixed code strings, the same codes WidgetRepository.SeedDb
 * writes into SettingCode. The match is exact and case-sensitive, and any other alias, including
 * null, yields null.
 */
namespace WindowsWidgets.Standard.Repository.Main.Core.Extensions
{
    public static class KeyValueConverterExtensions
    {
        public static string ToSettingCode(this string settingAlias)
        {
            switch (settingAlias)
            {
                case "NextReviewDate":
                    return "0x138f94bf";
                case "SeenChangeLogVersion":
                    return "0xbda12014";
                case "DefaultSkinToUse":
                    return "0x9ac6af2a";
                case "RedeemedPromoCode":
                    return "0x774e933d";
                case "MigratedFromv3":
                    return "0xaa0b14ef";
                default:
                    return null;
            }
        }
    }
}
