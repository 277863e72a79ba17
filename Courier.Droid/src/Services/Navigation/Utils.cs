/*
 * Flattens a survey Context into Bundle entries and back, and offers invariant-culture text forms
 * for dates and durations. GetSurveyContext and PutSurveyContext are the only public context entry
 * points. They handle the fields every context shares, then delegate pause or stop fields to
 * private readers and writers, which share a route-item part. Each helper copies toward its
 * argument: bundle.PutX(dictionary, key) copies a bundle value into the dictionary, while
 * context.PutX(bundle, key) writes a context value into the bundle. Reader and writer must touch
 * the same keys with the same types, in matching conditional branches, or values come back as
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.OS;
using Courier.Models.Survey;

namespace Courier.Droid.Services.Navigation
{
    public static class Utils
    {
        /// <summary>
        /// Marker keys are set to true only by the writers; readers test their presence with
        /// ContainsKey, not the stored value.
        /// </summary>
        private const string StopContextKey = "StopContext";
        private const string PauseContextKey = "PauseContext";

        /// <summary>
        /// This uses DateTimeOffset's default general format in the invariant culture, which keeps
        /// whole seconds and the offset but no fractions, so sub-second parts are lost when ToDate
        /// parses the text back.
        /// </summary>
        public static string ToString(DateTimeOffset date)
        {
            return date.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The constant c format keeps every tick: ninety minutes become 01:30:00 and two days
        /// become 2.00:00:00, and ToTimeSpan parses the text back exactly.
        /// </summary>
        public static string ToString(TimeSpan timeSpan)
        {
            return timeSpan.ToString("c", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses text from the matching ToString overload. A null string, as from a missing bundle
        /// key, throws ArgumentNullException, and text in another format throws FormatException.
        /// </summary>
        public static DateTimeOffset ToDate(string s)
        {
            return DateTimeOffset.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Has the same contract as ToDate, for text written by the c-format ToString.
        /// </summary>
        public static TimeSpan ToTimeSpan(string s)
        {
            return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Rebuilds a Context from a bundle written by PutSurveyContext. It fills a dictionary with
        /// the shared start time, route id and company id, then checks the pause marker first,
        /// because pause bundles carry no coordinates. Otherwise it reads the coordinates and uses
        /// the stop marker to choose StopContext, falling back to StartLocationContext when neither
        /// marker is present.
        /// </summary>
        public static Context GetSurveyContext(this Bundle bundle)
        {
            var context = new Dictionary<string, object>();
            // These fields are shared by all three context kinds, and the start time must be
            // present or parsing throws.
            bundle.PutDateTimeOffset(context, "context_survey_start_utc");
            bundle.PutString(context, "context_route_id");
            bundle.PutString(context, "context_company_id");
            if (bundle.ContainsKey(PauseContextKey))
            {
                // PauseContext
                bundle.GetPauseContext(context);
                return new PauseContext(context);
            }

            // Missing coordinate keys read as 0.0, because GetDouble returns its default.
            bundle.PutDouble(context, "context_coordinates_latitude");
            bundle.PutDouble(context, "context_coordinates_longitude");
            if (bundle.ContainsKey(StopContextKey))
            {
                // StopContext
                bundle.GetStopContext(context);
                return new StopContext(context);
            }

            // StartLocationContext
            return new StartLocationContext(context);

        }

        /// <summary>
        /// Writes the shared fields, then branches on the runtime type. PauseContext gets its
        /// marker and pause fields but no coordinates. StopContext gets coordinates, its marker and
        /// stop fields. Any other Context gets only coordinates and therefore reads back as
        /// StartLocationContext.
        /// </summary>
        public static void PutSurveyContext(this Bundle bundle, Context context)
        {
            context.PutDateTimeOffset(bundle, "context_survey_start_utc");
            context.PutString(bundle, "context_route_id");
            context.PutString(bundle, "context_company_id");
            switch (context)
            {
                // PauseContext
                case PauseContext:
                    // No coordinates are written in this branch, matching the reader, which
                    // returns a PauseContext before reading them.
                    bundle.PutPauseContext(context);
                    return;
                case StopContext:
                    // StopContext
                    context.PutDouble(bundle, "context_coordinates_latitude");
                    context.PutDouble(bundle, "context_coordinates_longitude");
                    bundle.PutStopContext(context);
                    break;
                default:
                    // StartLocationContext
                    context.PutDouble(bundle, "context_coordinates_latitude");
                    context.PutDouble(bundle, "context_coordinates_longitude");
                    break;
            }
        }

        /// <summary>
        /// Reads the fields that pause and stop contexts share into the dictionary. The completion
        /// time is read only when the completion flag is true, so for an incomplete item the
        /// dictionary holds the flag but no completion time key.
        /// </summary>
        private static void GetRouteItemContext(this Bundle bundle, Dictionary<string, object> context)
        {
            bundle.PutString(context, "context_stop_id");
            bundle.PutBoolean(context, "context_has_completion");
            if (bundle.GetBoolean("context_has_completion"))
                bundle.PutDateTimeOffset(context, "context_completion_time_utc");

            bundle.PutBoolean(context, "context_is_next");
            bundle.PutBoolean(context, "context_is_last");
            bundle.PutBoolean(context, "context_completed_from_driving");
            bundle.PutInt(context, "context_assignments_count");
            bundle.PutInt(context, "context_assignments_total_units");
            bundle.PutBoolean(context, "context_assignments_has_alcohol");
            bundle.PutInt(context, "context_sequence_number");
        }

        /// <summary>
        /// Reads stop-specific fields after the shared route-item part. Each optional date is gated
        /// by its has-flag, and the after and before constraint flags are read only inside the
        /// has_time_constraint branch, mirroring PutStopContext. The constraint type and vehicle
        /// type travel as doubles on both sides.
        /// </summary>
        private static void GetStopContext(this Bundle bundle, Dictionary<string, object> context)
        {
            bundle.GetRouteItemContext(context);
            bundle.PutString(context, "context_on_route_instructions");
            bundle.PutString(context, "context_receiver_name");
            bundle.PutString(context, "context_address");
            bundle.PutString(context, "context_address_description");
            bundle.PutBoolean(context, "context_has_eta");

            if (bundle.GetBoolean("context_has_eta"))
                bundle.PutDateTimeOffset(context, "context_eta_utc");

            bundle.PutBoolean(context, "context_has_time_constraint");

            if (bundle.GetBoolean("context_has_time_constraint"))
            {
                bundle.PutBoolean(context, "context_has_time_constraint_after");

                if (bundle.GetBoolean("context_has_time_constraint_after"))
                    bundle.PutDateTimeOffset(context, "context_time_constraint_after_utc");

                bundle.PutBoolean(context, "context_has_time_constraint_before");

                if (bundle.GetBoolean("context_has_time_constraint_before"))
                    bundle.PutDateTimeOffset(context, "context_time_constraint_before_utc");

                bundle.PutDouble(context, "context_time_constraint_type");
            }

            bundle.PutDouble(context, "context_vehicle_type");
            bundle.PutBoolean(context, "context_has_arrival_time");
            
            if (bundle.GetBoolean("context_has_arrival_time"))
                bundle.PutDateTimeOffset(context, "context_arrival_time_utc");
        }

        /// <summary>
        /// Reads pause-specific fields after the shared route-item part. The duration is always
        /// present, while the start time, next-stop ETA and constraints, and the on-time, early and
        /// late counts are each read only when their has-flag is true.
        /// </summary>
        private static void GetPauseContext(this Bundle bundle, Dictionary<string, object> context)
        {
            bundle.GetRouteItemContext(context);
            bundle.PutTimeSpan(context, "context_duration");
            bundle.PutBoolean(context, "context_has_start_time");
            
            if (bundle.GetBoolean("context_has_start_time"))
                bundle.PutDateTimeOffset(context, "context_start_time_utc");
                
            bundle.PutBoolean(context, "context_has_next_stop_eta");
            
            if (bundle.GetBoolean("context_has_next_stop_eta"))
                bundle.PutDateTimeOffset(context, "context_next_stop_eta_utc");
            
            bundle.PutBoolean(context, "context_has_next_stop_constraint_after");
            
            if (bundle.GetBoolean("context_has_next_stop_constraint_after"))
                bundle.PutDateTimeOffset(context, "context_next_stop_constraint_after_utc");
            
            bundle.PutBoolean(context, "context_has_next_stop_constraint_before");
            
            if (bundle.GetBoolean("context_has_next_stop_constraint_before"))
                bundle.PutDateTimeOffset(context, "context_next_stop_constraint_before_utc");
            
            bundle.PutBoolean(context, "context_has_next_stops_on_time");
            
            if (bundle.GetBoolean("context_has_next_stops_on_time"))
                bundle.PutInt(context, "context_next_stops_on_time");
            
            bundle.PutBoolean(context, "context_has_next_stops_early");
            
            if (bundle.GetBoolean("context_has_next_stops_early"))
                bundle.PutInt(context, "context_next_stops_early");
                
            bundle.PutBoolean(context, "context_has_next_stops_late");
            
            if (bundle.GetBoolean("context_has_next_stops_late"))
                bundle.PutInt(context, "context_next_stops_late");
        }

        /// <summary>
        /// Writes the shared route-item fields. The completion flag is written before the bundle is
        /// queried for it, so the check sees the context's own flag; if those lines were reordered,
        /// a missing key would read as false and the completion time would be skipped.
        /// </summary>
        private static void PutRouteItemContext(this Bundle bundle, Context context)
        {
            context.PutString(bundle, "context_stop_id");
            context.PutBoolean(bundle, "context_has_completion");
            
            if (bundle.GetBoolean("context_has_completion"))
                context.PutDateTimeOffset(bundle, "context_completion_time_utc");
                
            context.PutBoolean(bundle, "context_is_next");
            context.PutBoolean(bundle, "context_is_last");
            context.PutBoolean(bundle, "context_completed_from_driving");
            context.PutInt(bundle, "context_assignments_count");
            context.PutInt(bundle, "context_assignments_total_units");
            context.PutBoolean(bundle, "context_assignments_has_alcohol");
            context.PutInt(bundle, "context_sequence_number");
        }
        
        /// <summary>
        /// Sets the stop marker, then writes the route-item part and the stop fields. Unlike the
        /// pause writer, the optional branches test the context's flags through GetValue; the
        /// outcome is the same, since each flag was just copied into the bundle.
        /// </summary>
        private static void PutStopContext(this Bundle bundle, Context context)
        {
            // To distinguish the contexts 
            bundle.PutBoolean(StopContextKey, true);
            
            bundle.PutRouteItemContext(context);
            context.PutString(bundle, "context_on_route_instructions");
            context.PutString(bundle, "context_receiver_name");
            context.PutString(bundle, "context_address");
            context.PutString(bundle, "context_address_description");
            context.PutBoolean(bundle, "context_has_eta");
            
            if (context.GetValue<bool>("context_has_eta"))
                context.PutDateTimeOffset(bundle, "context_eta_utc");
                
            context.PutBoolean(bundle, "context_has_time_constraint");
            
            // The nested after and before flags are written only here, and the reader looks for
            // them only inside the same branch.
            if (context.GetValue<bool>("context_has_time_constraint"))
            {
                context.PutBoolean(bundle, "context_has_time_constraint_after");
                
                if (context.GetValue<bool>("context_has_time_constraint_after"))
                    context.PutDateTimeOffset(bundle, "context_time_constraint_after_utc");
                
                context.PutBoolean(bundle, "context_has_time_constraint_before");
                
                if (context.GetValue<bool>("context_has_time_constraint_before"))
                    context.PutDateTimeOffset(bundle, "context_time_constraint_before_utc");

                context.PutDouble(bundle, "context_time_constraint_type");
            }

            context.PutDouble(bundle, "context_vehicle_type");
            context.PutBoolean(bundle, "context_has_arrival_time");
            
            if (context.GetValue<bool>("context_has_arrival_time"))
                context.PutDateTimeOffset(bundle, "context_arrival_time_utc");
        }
        
        /// <summary>
        /// Sets the pause marker and writes the pause fields. Each optional branch reads back the
        /// flag just written to the bundle, so every flag write must stay above its check.
        /// </summary>
        private static void PutPauseContext(this Bundle bundle, Context context)
        {
            // To distinguish the contexts 
            bundle.PutBoolean(PauseContextKey, true);
            
            bundle.PutRouteItemContext(context);
            // The duration goes out as c-format text, so it round-trips without loss.
            context.PutTimeSpan(bundle, "context_duration");
            context.PutBoolean(bundle, "context_has_start_time");
            
            if (bundle.GetBoolean("context_has_start_time"))
                context.PutDateTimeOffset(bundle, "context_start_time_utc");
                
            context.PutBoolean(bundle, "context_has_next_stop_eta");
            
            if (bundle.GetBoolean("context_has_next_stop_eta"))
                context.PutDateTimeOffset(bundle, "context_next_stop_eta_utc");
            
            context.PutBoolean(bundle, "context_has_next_stop_constraint_after");
            
            if (bundle.GetBoolean("context_has_next_stop_constraint_after"))
                context.PutDateTimeOffset(bundle, "context_next_stop_constraint_after_utc");
            
            context.PutBoolean(bundle, "context_has_next_stop_constraint_before");
            
            if (bundle.GetBoolean("context_has_next_stop_constraint_before"))
                context.PutDateTimeOffset(bundle, "context_next_stop_constraint_before_utc");
            
            context.PutBoolean(bundle, "context_has_next_stops_on_time");
            
            if (bundle.GetBoolean("context_has_next_stops_on_time"))
                context.PutInt(bundle, "context_next_stops_on_time");
            
            context.PutBoolean(bundle, "context_has_next_stops_early");
            
            if (bundle.GetBoolean("context_has_next_stops_early"))
                context.PutInt(bundle, "context_next_stops_early");
                
            context.PutBoolean(bundle, "context_has_next_stops_late");
            
            if (bundle.GetBoolean("context_has_next_stops_late"))
                context.PutInt(bundle, "context_next_stops_late");
        }

        /// <summary>
        /// Bundle-to-dictionary helpers: each reads the key from the bundle and stores the value
        /// under the same key. A missing key yields null for strings, 0 or false for numbers and
        /// flags, and an exception for dates and durations, whose null text fails to parse.
        /// </summary>
        private static void PutDateTimeOffset(this Bundle bundle, Dictionary<string, object> to, string key)
        {
            to[key] = ToDate(bundle.GetString(key));
        }

        private static void PutTimeSpan(this Bundle bundle, Dictionary<string, object> to, string key)
        {
            to[key] = ToTimeSpan(bundle.GetString(key));
        }

        private static void PutString(this Bundle bundle, Dictionary<string, object> to, string key)
        {
            to[key] = bundle.GetString(key);
        }
        
        private static void PutDouble(this Bundle bundle, Dictionary<string, object> to, string key)
        {
            to[key] = bundle.GetDouble(key);
        }
        
        private static void PutBoolean(this Bundle bundle, Dictionary<string, object> to, string key)
        {
            to[key] = bundle.GetBoolean(key);
        }
        
        private static void PutInt(this Bundle bundle, Dictionary<string, object> to, string key)
        {
            to[key] = bundle.GetInt(key);
        }

        /// <summary>
        /// Context-to-bundle helpers: each fetches the typed value with GetValue and stores it
        /// under the same key, turning dates and durations into text because the bundle holds them
        /// as strings.
        /// </summary>
        private static void PutDateTimeOffset(this Context from, Bundle to, string key)
        {
            to.PutString(key, ToString(from.GetValue<DateTimeOffset>(key)));
        }
        
        private static void PutTimeSpan(this Context from, Bundle to, string key)
        {
            to.PutString(key, ToString(from.GetValue<TimeSpan>(key)));
        }

        private static void PutString(this Context from, Bundle to, string key)
        {
            to.PutString(key, from.GetValue<string>(key));
        }
        
        private static void PutDouble(this Context from, Bundle to, string key)
        {
            to.PutDouble(key, from.GetValue<double>(key));
        }

        private static void PutBoolean(this Context from, Bundle to, string key)
        {
            to.PutBoolean(key, from.GetValue<bool>(key));
        }
        
        private static void PutInt(this Context from, Bundle to, string key)
        {
            to.PutInt(key, from.GetValue<int>(key));
        }
    }
}
