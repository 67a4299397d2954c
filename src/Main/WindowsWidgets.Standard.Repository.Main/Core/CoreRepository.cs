/*
 * Generic EF Core repository that reaches entity sets by reflection over the context's public
 * properties, so it never needs to know the concrete context type. Insert, update and delete only
 * stage work in the change tracker, and nothing reaches the database until SaveAll runs. Context
 * must be set first, either through the DbContext constructor or by a subclass, because every
 * method dereferences it.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using WindowsWidgets.Standard.Repository.Main.Core.Interfaces;
using WindowsWidgets.Standard.Repository.Main.Core.Extensions;

namespace WindowsWidgets.Standard.Repository.Main.Core
{
    public class CoreRepository : ICoreRepository
    {

        #region Constructor

        /// <summary>
        /// Stores the string only; Context stays null here, so a subclass must create it before any
        /// other member runs.
        /// </summary>
        public CoreRepository(string connectionString)
        {
            this.ConnectionString = connectionString;
        }

        public CoreRepository(DbContext _context)
        {
            this.Context = _context;
            // Applies any pending migrations as soon as the repository is built, so the schema
            // matches the model before first use.
            this.Context.Database.Migrate();
        }

        #endregion Constructor

        #region Properties

        public string ConnectionString { get; set; }

        public DbContext Context { get; set; }

        #endregion Properties

        #region Methods

        public DbSet<TEntity> GetContext<TEntity>()
            where TEntity : class
        {
            // Picks the first public property whose type is exactly DbSet<TEntity>; if the context
            // has no such property, the caller gets null.
            foreach (PropertyInfo p in Context.GetType().GetProperties())
            {
                if (p.PropertyType != typeof(DbSet<TEntity>))
                    continue;

                return (p.GetValue(Context) as DbSet<TEntity>);
            }
            return null;
        }

        public IQueryable<TEntity> GetData<TEntity>()
            where TEntity : class
        {
            foreach (PropertyInfo p in Context.GetType().GetProperties())
            {
                if (p.PropertyType != typeof(DbSet<TEntity>))
                    continue;

                return (p.GetValue(Context) as DbSet<TEntity>);
            }
            return null;
        }

        /// <summary>
        /// Stages the record as Added; returns false, without throwing, when the context has no set
        /// for TEntity.
        /// </summary>
        public bool Insert<TEntity>(TEntity record)
            where TEntity : class
        {
            foreach (PropertyInfo p in Context.GetType().GetProperties())
            {
                if (p.PropertyType != typeof(DbSet<TEntity>))
                    continue;

                (p.GetValue(Context) as DbSet<TEntity>).Add(record);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks the whole record Modified through AttachAsModified, attaching it first if it is
        /// detached, so every column is written on the next save.
        /// </summary>
        public bool Update<TEntity>(TEntity record)
            where TEntity : class
        {
            foreach (PropertyInfo p in Context.GetType().GetProperties())
            {
                if (p.PropertyType != typeof(DbSet<TEntity>))
                    continue;

                return UpdateEntity(p.GetValue(Context) as DbSet<TEntity>, record);
            }
            return false;
        }

        public bool ReplaceExisting<TEntity>(TEntity oldRecord, TEntity newRecord)
            where TEntity : class
        {
            // Short-circuits: if Delete finds no set, Insert is skipped and false comes back; both
            // changes take effect together at the next SaveAll.
            return Delete(oldRecord) && Insert(newRecord);
        }

        /// <summary>
        /// Unlike Update, skips the set lookup and always returns true; it is not part of
        /// ICoreRepository.
        /// </summary>
        public bool UpdateExisting<TEntity>(TEntity updatedRecord)
            where TEntity : class
        {
            Context.Entry(updatedRecord).State = EntityState.Modified;
            return true;
        }

        public bool Delete<TEntity>(TEntity record)
            where TEntity : class
        {
            foreach (PropertyInfo p in Context.GetType().GetProperties())
            {
                if (p.PropertyType != typeof(DbSet<TEntity>))
                    continue;

                (p.GetValue(Context) as DbSet<TEntity>).Remove(record);
                return true;
            }
            return false;
        }

        private bool UpdateEntity<T>(DbSet<T> dbSet, T entity)
            where T : class
        {
            dbSet.AttachAsModified(entity, Context);
            return true;
        }

        public virtual bool SaveAll()
        {
            // SaveChanges returns the number of entries written, so a save with nothing pending
            // returns false rather than failing.
            return Context.SaveChanges() > 0;
        }

        #endregion Methods
    }
}
