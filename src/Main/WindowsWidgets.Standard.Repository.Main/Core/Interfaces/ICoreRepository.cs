/*
 * Contract of the reflection-based repository: set access, plus staged insert, update, delete and
 * replace, each returning false when no set is found for the type, and SaveAll to commit. The
 * concrete CoreRepository also gives Context a public setter.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace WindowsWidgets.Standard.Repository.Main.Core.Interfaces
{
    public interface ICoreRepository
    {
        DbContext Context { get; }
        DbSet<TEntity> GetContext<TEntity>()
            where TEntity : class;
        IQueryable<TEntity> GetData<TEntity>()
            where TEntity : class;
        bool Update<TEntity>(TEntity record)
            where TEntity : class;
        bool Delete<TEntity>(TEntity record)
            where TEntity : class;
        bool Insert<TEntity>(TEntity record)
            where TEntity : class;
        bool ReplaceExisting<TEntity>(TEntity oldRecord, TEntity newRecord)
            where TEntity : class;
        bool SaveAll();
    }
}
