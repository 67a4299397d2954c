/*
 * Supplies the running app's package family name as one string.
 */
namespace WindowsWidgets.Standard.Common.Models.Services.Interfaces
{
    public interface IEnvironmentConstants
    {
        string PackageFamilyName { get; }
    }
}
