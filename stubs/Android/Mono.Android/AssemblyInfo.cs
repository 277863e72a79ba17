// The stand-in's other parts (AndroidX, ReactiveUI.AndroidX, the plug-ins and the host runner) reach the
// system side that Mono.Android keeps internal.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("AndroidX")]
[assembly: InternalsVisibleTo("ReactiveUI.AndroidX")]
[assembly: InternalsVisibleTo("Android.Plugins")]
[assembly: InternalsVisibleTo("AndroidHost")]
[assembly: InternalsVisibleTo("MvvmCross.Android")]
