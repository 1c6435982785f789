/*
 * Supplies a device identifier that stays the same between runs. It is looked up in the current
 * settings storage first, then in an older encrypted machine registry store under "Uuid", and
 * created as a new GUID only if both are empty; whatever is found or created is saved to current
 * settings so later runs find it there.
 */
using System;
using Go.Storage.Repositories;
using log4net;

namespace Go.Storage.Services
{
    public class UserService
    {
        private const string DeviceUuidKey = "Uuid";

        private static UserService instance;
        private static readonly ILog Log = LogManager.GetLogger("UserService");

        private readonly IRepository deprecatedRepository;
        private string deviceUuid;

        public static UserService GetInstance()
        {
            // A new repository chain is built on every call but used only when the single instance
            // is first created.
            var deprecatedRepository = new FailSafeRepository(
                new EncryptedRepository(new MachineRepository()));
            return instance ?? (instance = new UserService(deprecatedRepository));
        }

        public UserService(IRepository deprecatedRepository)
        {
            this.deprecatedRepository = deprecatedRepository;
        }

        public string GetDeviceUuid()
        {
            // The result is cached per instance, so storage is consulted at most once per
            // UserService.
            return deviceUuid ?? (deviceUuid = FindOrCreateDeviceUuid());
        }

        private string FindOrCreateDeviceUuid()
        {
            var deviceUuid = GoStorageService.DeviceUuid;
            if (string.IsNullOrEmpty(deviceUuid))
            {
                deviceUuid = GenerateDeviceUuid();
            }
            return deviceUuid;
        }

        private string GenerateDeviceUuid()
        {
            var deviceUuid = FindDeviceUuidOnDeprecatedRepository();
            if (string.IsNullOrEmpty(deviceUuid))
            {
                deviceUuid = NewDeviceUuid();
            }

            // Copies the value found in the older store into current settings, so it is not read
            // from there again.
            GoStorageService.DeviceUuid = deviceUuid;
            return deviceUuid;
        }

        private string FindDeviceUuidOnDeprecatedRepository()
        {
            return deprecatedRepository?.GetStringValue(DeviceUuidKey);
        }

        private string NewDeviceUuid()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
