// Stand-in for the servers both apps call, on one address: Courier's REST API under /api (with the
// route updates stream), Evrinor's REST API at the root and Google's geocoding service at
// /maps/api/geocode/json. Its answers come from the data files in Data/; what the apps post is kept.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Logging;

namespace Backend
{
    public static class BackendServer
    {
        /// <summary>
        /// The folder of the data files (setting or command line, e.g. --BACKEND_DATA=dir); by
        /// default the Data folder beside the server.
        /// </summary>
        public const string DataSetting = "BACKEND_DATA";

        /// <summary>
        /// A folder where what the apps post is written, and read back by the next start; without
        /// it, posted data live in memory only.
        /// </summary>
        public const string StateSetting = "BACKEND_STATE";

        /// <summary>
        /// The users file that the sign-in stand-in reads too; by default Data/users.json.
        /// </summary>
        public const string UsersFileSetting = "COURIER_USERS_FILE";

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory
            });
            // Requests are not logged one by one; the address it listens on still is.
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();

            var dataFolder = app.Configuration[DataSetting] is { Length: > 0 } data ? data : Path.Combine(AppContext.BaseDirectory, "Data");
            var stateFolder = app.Configuration[StateSetting] is { Length: > 0 } state ? state : null;
            var users = new Users(app.Configuration[UsersFileSetting] is { Length: > 0 } file ? file : Path.Combine(dataFolder, "users.json"));

            CourierApi.Map(app, new Store(dataFolder, stateFolder, "courier.json"), users);
            EvrinorApi.Map(app, new Store(dataFolder, stateFolder, "evrinor.json"), users);
            GeocodingApi.Map(app, Path.Combine(dataFolder, "gazetteer.json"));

            return app;
        }
    }
}
