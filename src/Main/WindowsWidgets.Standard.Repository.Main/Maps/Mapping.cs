/*
 * Builds a new TDest by reflection and copies into it each writable public property that has a
 * same-named public property on TSource. Names must match exactly. A null source gives
 * default(TDest).
 */
using System;
using System.Reflection;
using WindowsWidgets.Standard.Repository.Maps.Interfaces;

namespace WindowsWidgets.Standard.Repository.Maps
{
    public class Mapping : IMapping
    {
        public TDest Convert<TSource, TDest>(TSource source)
        {
            if (source == null)
                return default(TDest);

            // Held as object so that, for a struct TDest, each SetValue writes into the same boxed
            // copy that is returned.
            object dest = Activator.CreateInstance<TDest>();
            foreach (PropertyInfo p in typeof(TDest).GetProperties())
            {
                PropertyInfo sourceProperty = typeof(TSource).GetProperty(p.Name);
                if (sourceProperty == null || !p.CanWrite)
                    continue;

                p.SetValue(dest, sourceProperty.GetValue(source));
            }
            return (TDest)dest;
        }
    }
}
