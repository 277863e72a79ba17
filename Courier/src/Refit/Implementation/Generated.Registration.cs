using System.Runtime.CompilerServices;

namespace Refit.Implementation
{
    /// <summary>
    /// Refit finds a generated client by a class name that includes the assembly's name, which
    /// the generated client here does not carry; registering its factory when the assembly loads
    /// lets RestService.For use it.
    /// </summary>
    internal static partial class Generated
    {
#pragma warning disable CA2255 // This registration stands in for what Refit's generator would emit.
        [ModuleInitializer]
        internal static void RegisterClients() =>
            RestService.RegisterGeneratedFactory<global::Courier.IEvrinorApi>(
                (client, requestBuilder) => new CourierIEvrinorApi(client, requestBuilder));
#pragma warning restore CA2255
    }
}
