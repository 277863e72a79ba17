/*
 * Supplies the version and device parts of a user-agent string. ProductVersion joins the package
 * version name and version code. Comment builds a parenthesised device description with brand,
 * model, Android release and screen size.
 */
using Android.App;
using Android.Content.PM;
using Courier.Services.Interfaces;

namespace Courier.Droid.Services {
    public class UserAgentService : IUserAgentService {
        public string ProductVersion {
            get {
                PackageInfo packageInfo = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0);

                // LongVersionCode exists only from API 28; older devices use the int VersionCode.
                // For example, name "2.1" with code 57 gives "2.1.57".
                long versionCode = (int)Android.OS.Build.VERSION.SdkInt >= 28 ? packageInfo.LongVersionCode : packageInfo.VersionCode;
                return string.Format("{0}.{1}", packageInfo.VersionName, versionCode);
            }
        }
        public string Comment {
            get {
                Android.Util.DisplayMetrics display = Android.Content.Res.Resources.System.DisplayMetrics;
                // The result looks like "(Brand Model 11; 1080x2340)", with width before height in
                // physical pixels.
                string comment = "(";
                comment += Android.OS.Build.Brand + " ";
                comment += Android.OS.Build.Model + " ";
                comment += Android.OS.Build.VERSION.Release + ";";
                comment += string.Format(" {0}x{1})", display.WidthPixels, display.HeightPixels);
                return comment;
            }
        }
    }
}
