/*
 * Declares a generic conversion from a source type to a destination type.
 */
using System;

namespace WindowsWidgets.Standard.Repository.Maps.Interfaces
{
    public interface IMapping
    {
        TDest Convert<TSource, TDest>(TSource source);
    }
}
