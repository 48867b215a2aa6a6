/*
 * Constant texts for the exceptions thrown when the registry holds several version keys or when a
 * _WithException action receives a non-Success result.
 */
namespace HandleOlderOrbitSupportPackCA
{
    /// <summary>
    /// Messages used by the thrown exceptions.
    /// </summary>
    public static class ExceptionMessages
    {
        public const string TooManyOSPWVersionRegistryKeys = "Found too many Orbit3 Support Pack for Windows version registry keys.";
        public const string OSPWStillExists = "Orbit3 Support Pack for Windows still exists.";
        public const string UserCancelledInstallation = "User cancelled installation.";
        public const string FailedToUpdatePhantomRegistry = "Failed to update phantom registry.";
    }
}
