/*
 * Joins enumerating values, observing value sequences and disposal; adds no members.
 */
using System;
using System.Collections.Generic;

namespace Alririo.Collections
{
    public interface IRepository<TKey, TValue> : IEnumerable<TValue>, IObservable<IEnumerable<TValue>>, IDisposable
    {
    }
}
