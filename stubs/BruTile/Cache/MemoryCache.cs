// Stand-in for BruTile's ITileCache and MemoryCache: tiles kept in memory by tile index.
using System.Collections.Concurrent;

namespace BruTile.Cache
{
    public interface ITileCache<T>
    {
        void Add(TileIndex index, T tile);

        void Remove(TileIndex index);

        /// <summary>
        /// The tile, or default when it is not cached.
        /// </summary>
        T Find(TileIndex index);
    }

    public class MemoryCache<T> : ITileCache<T>
    {
        private readonly ConcurrentDictionary<TileIndex, T> _tiles = new ConcurrentDictionary<TileIndex, T>();

        public void Add(TileIndex index, T tile) => _tiles[index] = tile;

        public void Remove(TileIndex index) => _tiles.TryRemove(index, out _);

        public T Find(TileIndex index) => _tiles.TryGetValue(index, out var tile) ? tile : default;
    }
}
