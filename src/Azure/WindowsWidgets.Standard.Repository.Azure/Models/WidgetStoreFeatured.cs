/*
 * Plain data shape for a featured store entry: identifiers, country code, text, optional start and
 * end dates, several URLs and an integer feature type that nothing here defines.
 */
using System;

namespace WindowsWidgets.Standard.Repository.Azure.Models
{
    public class WidgetStoreFeatured
    {
        public string Id { get; set; }
        public string StoreId { get; set; }
        public string Name { get; set; }
        public string CountryCode { get; set; }
        public string Description { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string LaunchUrl { get; set; }
        public string WebsiteUrl { get; set; }
        public string HeroArtUrl { get; set; }
        public string IconUrl { get; set; }
        public int FeatureType { get; set; }
    }
}
