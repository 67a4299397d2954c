using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace WindowsWidgets.Standard.Repository.Main.Core.Extensions
{
    /// <summary>
    /// Extension helpers for attaching entities to a context.
    /// </summary>
    public static class EntityExtensions
    {
        /// <summary>
        /// Attaches an entity to the DbSet and sets its state as Modified
        /// Should only be called for entities that already exist in the database
        /// </summary>
        public static void AttachAsModified<T>(this DbSet<T> dbSet, T entity, DbContext ctx)
            where T : class
        {
            // Reads the entry first, so an entity that is already tracked keeps its existing
            // tracking rather than being attached again.
            EntityEntry<T> entry = ctx.Entry(entity);

            if (entry.State == EntityState.Detached)
            {
                dbSet.Attach(entity);
            }

            // Applied in both branches. An entity already tracked as Unchanged or Added is forced
            // to Modified too.
            entry.State = EntityState.Modified;
        }
    }
}
