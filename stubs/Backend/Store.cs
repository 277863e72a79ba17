// Part of the back-end stand-in: the data one API answers from. It is read from its data file, or
// from the state folder where an earlier run left it, and saved there after every change. The file's
// "dataDay" is the day its dates are written for; on loading, every date outside "posted" (ISO
// strings, and the millisecond fields of Evrinor's objects) moves by whole days to today, so the
// routes are always today's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Backend
{
    internal sealed class Store
    {
        private const long DayInMilliseconds = 24L * 60 * 60 * 1000;

        private static readonly HashSet<string> MillisecondFields = new HashSet<string>
        {
            "startMoment", "plannedStartTime", "lastClaimTime", "lastCalculation", "manageDate",
            "expectedArrivalTime", "clientDoneTime", "deliveryBefore", "deliveryAfter"
        };

        private static readonly Regex IsoDate = new Regex(@"^\d{4}-\d{2}-\d{2}T");

        private readonly string _stateFile;
        private readonly string _resourceFolder;
        private readonly Dictionary<string, byte[]> _resources = new Dictionary<string, byte[]>();

        public Store(string dataFolder, string stateFolder, string fileName)
        {
            _stateFile = stateFolder == null ? null : Path.Combine(stateFolder, fileName);
            _resourceFolder = stateFolder == null ? null : Path.Combine(stateFolder, "resources");
            var file = _stateFile != null && File.Exists(_stateFile) ? _stateFile : Path.Combine(dataFolder, fileName);
            Root = JsonNode.Parse(File.ReadAllText(file)).AsObject();

            var today = DateOnly.FromDateTime(DateTime.Today);
            var days = today.DayNumber - DateOnly.ParseExact((string)Root["dataDay"], "yyyy-MM-dd", CultureInfo.InvariantCulture).DayNumber;
            Root["dataDay"] = today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            foreach (var property in Root.Where(property => property.Key != "posted" && property.Key != "dataDay").ToList())
            {
                Shift(property.Value, days);
            }

            Root["posted"] ??= new JsonObject();
        }

        /// <summary>
        /// Every read and change of Root happens while holding this store's lock.
        /// </summary>
        public JsonObject Root { get; }

        /// <summary>
        /// The list of what was posted under the given name.
        /// </summary>
        public JsonArray Posted(string name) => (JsonArray)(Root["posted"][name] ??= new JsonArray());

        public void Save()
        {
            if (_stateFile == null)
            {
                return;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(_stateFile));
            File.WriteAllText(_stateFile, Root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>
        /// Keeps an uploaded file: in the state folder's resources folder, or else in memory.
        /// </summary>
        public void SaveResource(string id, byte[] content)
        {
            if (_resourceFolder == null)
            {
                _resources[id] = content;
                return;
            }

            Directory.CreateDirectory(_resourceFolder);
            File.WriteAllBytes(Path.Combine(_resourceFolder, id), content);
        }

        /// <summary>
        /// The day a moment in milliseconds falls on: a date code (midnight UTC) names its UTC day,
        /// any other moment the local day.
        /// </summary>
        public static DateOnly DayOf(long milliseconds)
        {
            var moment = DateTimeOffset.FromUnixTimeMilliseconds(milliseconds);
            return DateOnly.FromDateTime(milliseconds % DayInMilliseconds == 0 ? moment.UtcDateTime : moment.LocalDateTime);
        }

        public static DateOnly DayOf(string isoMoment) =>
            DateOnly.FromDateTime(DateTimeOffset.Parse(isoMoment, CultureInfo.InvariantCulture).LocalDateTime);

        public static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        private static void Shift(JsonNode node, int days)
        {
            switch (node)
            {
                case JsonObject jsonObject:
                    foreach (var property in jsonObject.ToList())
                    {
                        if (property.Value is JsonValue value && Shift(value, property.Key, days) is { } shifted)
                        {
                            jsonObject[property.Key] = shifted;
                        }
                        else
                        {
                            Shift(property.Value, days);
                        }
                    }

                    break;
                case JsonArray array:
                    for (var i = 0; i < array.Count; i++)
                    {
                        if (array[i] is JsonValue value && Shift(value, null, days) is { } shifted)
                        {
                            array[i] = shifted;
                        }
                        else
                        {
                            Shift(array[i], days);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// The moved value, or null when the value is no date.
        /// </summary>
        private static JsonNode Shift(JsonValue value, string name, int days)
        {
            if (value.TryGetValue(out string text) && IsoDate.IsMatch(text))
            {
                var day = DateOnly.ParseExact(text.Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(days);
                return JsonValue.Create(day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + text.Substring(10));
            }

            if (name != null && MillisecondFields.Contains(name) && value.TryGetValue(out long milliseconds))
            {
                return JsonValue.Create(milliseconds + days * DayInMilliseconds);
            }

            return null;
        }
    }
}
