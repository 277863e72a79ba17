// Stand-in for the Android system and the person holding the phone: runs the app on the main-thread
// loop (creates its [Application], calls OnCreate, starts the MainLauncher activity) and turns plain
// commands from standard input into what a person does with the screen: dump (the views shown, with id,
// type and text), tap ID, type ID TEXT, swipe ID (pull down), draw ID (a stroke), back, quit, and into
// what the device around the app does: pick PATH (the file the next file picker answers) and
// location LAT LNG (a position fix). A view id is its name in the app's Resource.Id; when several
// views on screen share it, name#2 is the second one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    public sealed class AndroidHost
    {
        private const int SettleMillis = 300;
        private const int SettleLimitMillis = 5000;
        private const string Commands = "dump, tap ID, type ID TEXT, swipe ID, draw ID, back, pick PATH, location LAT LNG, quit";

        private readonly Assembly _app;

        public AndroidHost(Assembly app)
        {
            _app = app;
        }

        /// <summary>
        /// Runs the app until quit, end of input, or the app's last activity finishes; 1 when the app
        /// crashed on its main thread.
        /// </summary>
        public int Run(TextReader input, TextWriter output)
        {
            Looper.PrepareMainLooper();
            var looper = Looper.MainLooper;
            ActivityThread.TaskEmptied += () =>
            {
                output.WriteLine("[host] the app has no activity left");
                looper.Quit();
            };

            new Handler(looper).Post(() => ActivityThread.Launch(_app));
            new Thread(() => ReadCommands(input, output, looper)) { IsBackground = true, Name = "host input" }.Start();
            try
            {
                Looper.Loop();
                return 0;
            }
            catch (Exception e)
            {
                output.WriteLine("FATAL EXCEPTION: main");
                output.WriteLine(e);
                return 1;
            }
        }

        private void ReadCommands(TextReader input, TextWriter output, Looper looper)
        {
            Settle(looper);
            output.WriteLine($"[host] {_app.GetName().Name} started; commands: {Commands}");
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }

                var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts[0] == "quit")
                {
                    break;
                }

                Func<string> command = parts[0] switch
                {
                    "dump" when parts.Length == 1 => Dump,
                    "tap" when parts.Length == 2 => () => Tap(parts[1]),
                    "type" when parts.Length >= 2 => () => Type(parts[1], parts.Length == 3 ? parts[2] : string.Empty),
                    "swipe" when parts.Length == 2 => () => Drag(parts[1], "swiped", (0, 0), (0, 150), (0, 300)),
                    "draw" when parts.Length == 2 => () => Drag(parts[1], "drew on", (10, 10), (60, 30), (110, 10)),
                    "back" when parts.Length == 1 => Back,
                    "pick" when parts.Length >= 2 => () => Pick(line.Substring("pick".Length).Trim()),
                    "location" when parts.Length == 3 => () => Location(parts[1], parts[2]),
                    _ => () => "commands: " + Commands
                };

                var result = OnMainThread(looper, command);
                if (result == null)
                {
                    return;
                }

                output.WriteLine(result);
                Settle(looper);
            }

            looper.Quit();
        }

        /// <summary>
        /// Runs the command on the main loop and waits for it; null when the loop has stopped.
        /// </summary>
        private static string OnMainThread(Looper looper, Func<string> command)
        {
            string result = null;
            using var done = new ManualResetEventSlim();
            if (!new Handler(looper).Post(() =>
                {
                    try
                    {
                        result = command();
                    }
                    finally
                    {
                        done.Set();
                    }
                }))
            {
                return null;
            }

            while (!done.Wait(100))
            {
                if (!looper.Thread.IsAlive)
                {
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// Waits until the main loop has had nothing to do for a moment, so what a command set off is
        /// on screen before the next one.
        /// </summary>
        private static void Settle(Looper looper)
        {
            var start = Environment.TickCount64;
            while (Environment.TickCount64 - start < SettleLimitMillis)
            {
                Thread.Sleep(50);
                if (looper.IsIdle && Environment.TickCount64 - looper.LastActivity >= SettleMillis)
                {
                    return;
                }
            }
        }

        private static string Back()
        {
            ActivityThread.Back();
            return "back";
        }

        private static string Dump()
        {
            var activity = ActivityThread.CurrentActivity;
            if (activity == null)
            {
                return "(no activity)";
            }

            var text = new StringBuilder();
            text.AppendLine($"[{activity.GetType().FullName}]");
            Write(text, activity.Window.DecorView, 0, Labels(Collect(activity.Window.DecorView)));
            foreach (var dialog in activity.ShowingDialogs)
            {
                text.AppendLine("[dialog]");
                Write(text, dialog.Window.DecorView, 0, Labels(Collect(dialog.Window.DecorView)));
            }

            return text.ToString().TrimEnd();
        }

        private static void Write(StringBuilder text, View view, int depth, Dictionary<View, string> labels)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }

            if (labels.TryGetValue(view, out var label) || view is TextView || view is not ViewGroup)
            {
                text.Append(' ', depth * 2).Append(label ?? "-").Append(' ').Append(view.GetType().Name);
                if (view is TextView textView)
                {
                    text.Append($" \"{textView.Text}\"");
                    if (string.IsNullOrEmpty(textView.Text) && !string.IsNullOrEmpty(textView.Hint))
                    {
                        text.Append($" hint=\"{textView.Hint}\"");
                    }
                }

                if (!view.Enabled)
                {
                    text.Append(" [disabled]");
                }

                text.AppendLine();
                depth++;
            }

            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    Write(text, group.GetChildAt(i), depth, labels);
                }
            }
        }

        /// <summary>
        /// The views a person can reach: those of the top dialog when one is showing, else the
        /// activity's.
        /// </summary>
        private static List<View> Screen(Activity activity) =>
            Collect(activity.ShowingDialogs.LastOrDefault()?.Window.DecorView ?? activity.Window.DecorView);

        /// <summary>
        /// The shown views of a window, in screen order.
        /// </summary>
        private static List<View> Collect(View root)
        {
            var views = new List<View>();
            Collect(root, views);
            return views;
        }

        private static void Collect(View view, List<View> views)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }

            views.Add(view);
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    Collect(group.GetChildAt(i), views);
                }
            }
        }

        /// <summary>
        /// Each view with an id gets its id name, with #2, #3... for later views of the same name.
        /// </summary>
        private static Dictionary<View, string> Labels(IEnumerable<View> views)
        {
            var labels = new Dictionary<View, string>();
            var counts = new Dictionary<string, int>();
            foreach (var view in views.Where(v => v.Id != -1 && v.Id != Android.Resource.Id.Content))
            {
                var name = ResourceTable.NameOrNumber(view.Id);
                counts[name] = counts.TryGetValue(name, out var count) ? count + 1 : 1;
                labels[view] = counts[name] == 1 ? name : name + "#" + counts[name];
            }

            return labels;
        }

        private static View Find(string label, out string error)
        {
            error = null;
            var activity = ActivityThread.CurrentActivity;
            if (activity == null)
            {
                error = "(no activity)";
                return null;
            }

            var view = Labels(Screen(activity)).FirstOrDefault(pair => pair.Value == label).Key;
            if (view == null)
            {
                error = activity.ShowingDialogs.Count > 0 ? $"no view {label} in the dialog" : $"no view {label} on screen";
            }
            else if (!view.Enabled)
            {
                error = $"{label} is disabled";
            }

            return error == null ? view : null;
        }

        /// <summary>
        /// A tap lands on the view, or on the nearest view around it that listens for clicks.
        /// </summary>
        private static string Tap(string label)
        {
            var view = Find(label, out var error);
            if (view == null)
            {
                return error;
            }

            view.RequestFocus();
            for (var target = view; target != null; target = target.Parent as View)
            {
                if (target.HasOnClickListeners)
                {
                    target.PerformClick();
                    return "tapped " + label;
                }
            }

            return $"tapped {label} (nothing there reacts)";
        }

        /// <summary>
        /// A finger put down on the view, moved through the points and lifted.
        /// </summary>
        private static string Drag(string label, string done, params (float X, float Y)[] points)
        {
            var view = Find(label, out var error);
            if (view == null)
            {
                return error;
            }

            var time = Environment.TickCount64;
            for (var i = 0; i < points.Length; i++)
            {
                var action = i == 0 ? MotionEventActions.Down : i == points.Length - 1 ? MotionEventActions.Up : MotionEventActions.Move;
                view.DispatchTouchEvent(MotionEvent.Obtain(time, time, action, points[i].X, points[i].Y, 0));
            }

            return $"{done} {label}";
        }

        private static string Pick(string path)
        {
            ActivityThread.NextPickedFile = Path.GetFullPath(path);
            return $"the next file picked is {Path.GetFullPath(path)}";
        }

        /// <summary>
        /// The device's position, as a mock location provider sets it.
        /// </summary>
        private static string Location(string latitude, string longitude)
        {
            if (!double.TryParse(latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                || !double.TryParse(longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
            {
                return "location LAT LNG takes two numbers, such as location 52.0894 5.1202";
            }

            var locationManager = (LocationManager) Application.Context.GetSystemService(Context.LocationService);
            locationManager.SetTestProviderLocation(LocationManager.GpsProvider,
                new Android.Locations.Location { Latitude = lat, Longitude = lng, Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
            return $"location {lat.ToString(CultureInfo.InvariantCulture)} {lng.ToString(CultureInfo.InvariantCulture)}";
        }

        private static string Type(string label, string text)
        {
            var view = Find(label, out var error);
            if (view == null)
            {
                return error;
            }

            if (view is not EditText editText)
            {
                return $"{label} is a {view.GetType().Name}, not a text field";
            }

            editText.RequestFocus();
            editText.Text = text;
            return $"typed into {label}";
        }
    }
}
