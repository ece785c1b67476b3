// Stand-in for the Google Play Instant plugin (Play Store install flow, not rebuilt): this device was not
// installed from an instant app, so there is no post-install intent and no extra in it.
namespace GooglePlayInstant
{
    public static class InstallLauncher
    {
        public static string GetPostInstallIntentStringExtra(string name) => null;
    }
}
