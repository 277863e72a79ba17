// Stand-in for Plugin.Permissions: a desktop process has no runtime permissions to ask for, so
// every permission reads as granted (SetStatus would set another status; no test or host command
// calls it). Requests, rationale checks and opening the settings are written to the console log.
// The name PermissionsImplementation, whose OnRequestPermissionsResult takes Android types, is left
// to the Android stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionStore();
    }

    public class PermissionStore : IPermissions
    {
        private readonly Dictionary<Permission, PermissionStatus> _statuses = new Dictionary<Permission, PermissionStatus>();

        public void SetStatus(Permission permission, PermissionStatus status)
        {
            lock (_statuses)
            {
                _statuses[permission] = status;
            }
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (_statuses)
            {
                return Task.FromResult(_statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Granted);
            }
        }

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions.Distinct())
            {
                results[permission] = await CheckPermissionStatusAsync(permission);
                Console.WriteLine($"[Permissions] request {permission} -> {results[permission]}");
            }

            return results;
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(false);
        }

        public bool OpenAppSettings()
        {
            Console.WriteLine("[Permissions] open app settings");
            return true;
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

        bool OpenAppSettings();
    }

    public enum Permission
    {
        Camera,
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }
}
