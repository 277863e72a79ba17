// Stand-in for BruTile's HttpTileSource. The map here is drawn by a plain stand-in renderer that
// shows no imagery, so tiles are not downloaded: GetTile has none.
namespace BruTile.Web
{
    public class HttpTileSource : ITileSource
    {
        public HttpTileSource(ITileSchema tileSchema, string urlFormatter)
        {
            Schema = tileSchema;
            UrlFormatter = urlFormatter;
        }

        public ITileSchema Schema { get; }

        public string Name => UrlFormatter;

        /// <summary>
        /// The tile address pattern, with {x}, {y} and {z} standing for column, row and level.
        /// </summary>
        public string UrlFormatter { get; }

        public byte[] GetTile(TileInfo tileInfo)
        {
            return null;
        }
    }
}
