/*
 * Plain data shape for a wallpaper link, with a flag for pro-version content and no logic.
 */
namespace WindowsWidgets.Standard.Repository.Azure.Models
{
    public class WallpaperLink
    {
        public string Id { get; set; }
        public string Url { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool ProVersion { get; set; }
    }
}
