/*
 * Declares an empty class whose constructor does nothing.
 */
namespace WindowsWidgets.Standard.Repository.Main.Core
{
    public class CoreRepositoryDBDispose
    {
        public CoreRepositoryDBDispose()
        {
            
        }
    }
}
