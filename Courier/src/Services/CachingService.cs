/*
 * Keeps an in-memory keyed cache of items in front of a multi-item storage, seeded from the
 * constructor and exposed as a change stream. Writes and deletes go to storage first. The
 * in-memory cache changes only once storage emits, so a failed storage call leaves it untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using DynamicData;
using EvriNor.Mobile.Core.Extensions;
using Courier.Services.Interfaces;
using Courier.Storage.Interfaces;

namespace Courier.Services
{
    public class CachingService<TCached> : ICachingService<TCached>
        where TCached : class
    {
        private readonly SourceCache<TCached, string> _items;
        private readonly IMultiItemStorage<TCached> _storage;

        public IObservable<IChangeSet<TCached>> Items { get; }

        public CachingService(IEnumerable<TCached> initial, Func<TCached, string> keySelector, IMultiItemStorage<TCached> storage)
        {
            // Items with the same key replace each other, so when `initial` holds duplicates the
            // last one wins.
            _items = new SourceCache<TCached, string>(keySelector);
            _storage = storage;

            _items.AddOrUpdate(initial);

            Items = _items.Connect().RemoveKey();
        }

        public IObservable<Unit> Cache(TCached item)
        {
            return _storage.Save(item)
                           .Do(_ => _items.AddOrUpdate(item))
                           .PublishLast()
                           .PermanentConnect();
        }

        public TCached Get(Func<TCached, bool> selector)
        {
            return _items.Items.FirstOrDefault(selector);
        }

        public IReadOnlyCollection<TCached> GetAll()
        {
            return _items.Items.ToList();
        }

        public IObservable<Unit> Delete(IReadOnlyCollection<TCached> items)
        {
            return _storage.Delete(items)
                           .Do(_ => _items.Remove(items))
                           .PublishLast()
                           .PermanentConnect();
        }
    }
}
