using System.IO;
using Xunit;

// Parameters, the sound card and the dialogs' results are shared state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CREFL2.Tests
{
    static class TempFolder
    {
        public static string Create()
        {
            string dir = Path.Combine(Path.GetTempPath(), "crefl2-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
