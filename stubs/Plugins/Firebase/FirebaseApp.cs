// Stand-in for the Firebase SDK's app (Firebase.App), not rebuilt: called members only. Nothing is missing
// on this side, so the dependencies are always available.
using System.Threading.Tasks;

namespace Firebase
{
    /// <summary>
    /// Firebase's own enum has several more Unavailable values; only these two exist in this stub.
    /// </summary>
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        public static DependencyStatus CheckDependencies() => DependencyStatus.Available;

        /// <summary>Nothing to fix: the returned task has already completed.</summary>
        public static Task FixDependenciesAsync() => Task.CompletedTask;
    }
}
