// Stand-in for GMap.NET: where the map gets its tiles: the memory cache, the SQLite tile cache
// (LocalApplicationData/GMap.NET/TileDBv5/<language>/Data.gmdb) and, failing both, the provider.
using System;
using System.Collections.Generic;
using System.IO;
using GMap.NET.CacheProviders;
using GMap.NET.MapProviders;
using Mono.Data.Sqlite;

namespace GMap.NET
{
    public class GMaps
    {
        public static GMaps Instance { get; } = new GMaps();

        public bool UseMemoryCache = true;

        public readonly MemoryCache MemoryCache = new MemoryCache();

        static readonly string CacheConnectionString = string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True",
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GMap.NET", "TileDBv5", GMapProvider.LanguageStr, "Data.gmdb"));

        /// <summary>
        /// The encoded tile, or null when no cache has it and the provider gives none.
        /// </summary>
        internal byte[] GetImageFrom(GMapProvider provider, GPoint pos, int zoom)
        {
            var key = (provider.DbId, pos.X, pos.Y, zoom);
            byte[] tile = UseMemoryCache ? MemoryCache.Get(key) : null;
            // Unlike GMap.NET, there is no access mode to honour. A miss in memory always goes to
            // the SQLite cache and then to the provider. Every tile fetched is stored in the
            // SQLite cache and, when UseMemoryCache is set, in memory.
            if (tile == null)
            {
                tile = SQLitePureImageCache.GetImageFromCache(CacheConnectionString, provider.DbId, pos.X, pos.Y, zoom);
                if (tile == null && zoom <= (provider.MaxZoom ?? zoom))
                {
                    using (var image = provider.GetTileImage(pos, zoom))
                    {
                        tile = image?.Data.ToArray();
                    }
                    if (tile != null)
                    {
                        SQLitePureImageCache.PutImageToCache(CacheConnectionString, tile, provider.DbId, pos.X, pos.Y, zoom);
                    }
                }
                if (tile != null && UseMemoryCache)
                {
                    MemoryCache.Add(key, tile);
                }
            }
            return tile;
        }
    }
}

namespace GMap.NET.CacheProviders
{
    /// <summary>
    /// The most recent tiles in memory; the oldest go first once it is full.
    /// </summary>
    public class MemoryCache
    {
        /// <summary>
        /// A fixed count of tiles, whereas GMap.NET's memory cache is bounded by a settable size in
        /// megabytes.
        /// </summary>
        const int Capacity = 500;

        readonly Dictionary<(int, long, long, int), byte[]> tiles = new Dictionary<(int, long, long, int), byte[]>();
        readonly Queue<(int, long, long, int)> order = new Queue<(int, long, long, int)>();

        internal byte[] Get((int, long, long, int) key)
        {
            lock (tiles)
            {
                return tiles.TryGetValue(key, out var tile) ? tile : null;
            }
        }

        internal void Add((int, long, long, int) key, byte[] tile)
        {
            lock (tiles)
            {
                if (!tiles.ContainsKey(key))
                {
                    order.Enqueue(key);
                }
                tiles[key] = tile;
                while (order.Count > Capacity)
                {
                    tiles.Remove(order.Dequeue());
                }
            }
        }

        public void Clear()
        {
            lock (tiles)
            {
                tiles.Clear();
                order.Clear();
            }
        }
    }

    /// <summary>
    /// The tile cache file: table Tiles (id, X, Y, Zoom, Type = provider DbId, CacheTime) and
    /// table TilesData (id, Tile) with the image bytes. A cache that cannot be used is skipped:
    /// reads give null and deletes 0.
    /// </summary>
    public static class SQLitePureImageCache
    {
        static readonly object sync = new object();

        const string Schema =
            "CREATE TABLE IF NOT EXISTS Tiles (id INTEGER NOT NULL PRIMARY KEY, X INTEGER NOT NULL, Y INTEGER NOT NULL, Zoom INTEGER NOT NULL, Type UNSIGNED INTEGER NOT NULL, CacheTime DATETIME);" +
            "CREATE INDEX IF NOT EXISTS IndexOfTiles ON Tiles (X, Y, Zoom, Type);" +
            "CREATE TABLE IF NOT EXISTS TilesData (id INTEGER NOT NULL PRIMARY KEY CONSTRAINT fk_Tiles_id REFERENCES Tiles(id) ON DELETE CASCADE, Tile BLOB NULL);";

        /// <summary>
        /// Returns nothing, so a tile that could not be stored goes unnoticed; GMap.NET's
        /// PutImageToCache reports this with a bool.
        /// </summary>
        public static void PutImageToCache(string connectionString, byte[] tile, int type, long x, long y, int zoom)
        {
            Run(connectionString, 0, c =>
            {
                using (var transaction = c.BeginTransaction())
                {
                    Execute(c, "INSERT INTO Tiles (X, Y, Zoom, Type, CacheTime) VALUES (@x, @y, @zoom, @type, @time)",
                        ("@x", x), ("@y", y), ("@zoom", zoom), ("@type", type), ("@time", DateTime.Now));
                    Execute(c, "INSERT INTO TilesData (id, Tile) VALUES (last_insert_rowid(), @tile)", ("@tile", tile));
                    transaction.Commit();
                }
                return 0;
            });
        }

        public static byte[] GetImageFromCache(string connectionString, int type, long x, long y, int zoom)
        {
            return Run(connectionString, null, c =>
            {
                using (var command = Command(c, "SELECT Tile FROM TilesData WHERE id = (SELECT id FROM Tiles WHERE X = @x AND Y = @y AND Zoom = @zoom AND Type = @type ORDER BY id DESC LIMIT 1)",
                    ("@x", x), ("@y", y), ("@zoom", zoom), ("@type", type)))
                {
                    return command.ExecuteScalar() as byte[];
                }
            });
        }

        /// <summary>
        /// Deletes the provider's tiles cached before the date; gives how many went.
        /// </summary>
        public static int DeleteOlderThan(string connectionString, DateTime date, int type)
        {
            // The provider type is required here. GMap.NET's DeleteOlderThan takes a nullable type
            // and, given null, deletes the tiles of every provider.
            return Run(connectionString, 0, c =>
            {
                Execute(c, "DELETE FROM TilesData WHERE id IN (SELECT id FROM Tiles WHERE CacheTime < @time AND Type = @type)", ("@time", date), ("@type", type));
                return Execute(c, "DELETE FROM Tiles WHERE CacheTime < @time AND Type = @type", ("@time", date), ("@type", type));
            });
        }

        /// <summary>
        /// Runs the work on an open connection to the cache file, creating the file and its tables
        /// first where they are missing.
        /// </summary>
        static T Run<T>(string connectionString, T failed, Func<SqliteConnection, T> work)
        {
            lock (sync)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(new SqliteConnectionStringBuilder(connectionString).DataSource));
                    using (var connection = new SqliteConnection(connectionString))
                    {
                        connection.Open();
                        Execute(connection, Schema);
                        return work(connection);
                    }
                }
                catch (Exception)
                {
                    return failed;
                }
            }
        }

        static SqliteCommand Command(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
        {
            var command = new SqliteCommand(sql, connection);
            foreach (var parameter in parameters)
            {
                command.Parameters.AddWithValue(parameter.Name, parameter.Value);
            }
            return command;
        }

        static int Execute(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
        {
            using (var command = Command(connection, sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }
    }
}
