/*
 * Extends the core repository with seeding, container-based query lookup, and Execute overloads
 * that run a callback against a fresh context, with or without a result.
 */
using Microsoft.EntityFrameworkCore;
using System;
using WindowsWidgets.Standard.Repository.Main.Core.Interfaces;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Contexts.Interfaces
{
    public interface IWidgetRepository : ICoreRepository
    {
        void SeedDb();
        TEntity GetQuery<TEntity>();
        void Execute(Action p);
        void Execute(Action<DbContext> p);
        TResult Execute<TResult>(Func<TResult> p);
        TResult Execute<TResult>(Func<DbContext, TResult> p);
    }
}
