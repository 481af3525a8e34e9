// Stand-in for Plugin.Permissions (a device's runtime permission prompt). The user's answer is
// the setting SELRINOR_PERMISSION: "deny" refuses, anything else grants. Before the first request
// a permission's status is Unknown, or Denied when the setting says deny. Each request is printed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        LocationWhenInUse
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new DevicePermissions();
    }

    internal class DevicePermissions : IPermissions
    {
        readonly HashSet<Permission> _requested = new HashSet<Permission>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (_requested)
            {
                return Task.FromResult(Status(permission));
            }
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            lock (_requested)
            {
                foreach (var permission in permissions)
                {
                    _requested.Add(permission);
                    results[permission] = Status(permission);
                    Console.WriteLine("[permissions] " + permission + " requested -> " + results[permission]);
                }
            }
            return Task.FromResult(results);
        }

        PermissionStatus Status(Permission permission)
        {
            if (string.Equals(Environment.GetEnvironmentVariable("SELRINOR_PERMISSION"), "deny", StringComparison.OrdinalIgnoreCase))
            {
                return PermissionStatus.Denied;
            }
            return _requested.Contains(permission) ? PermissionStatus.Granted : PermissionStatus.Unknown;
        }
    }
}
