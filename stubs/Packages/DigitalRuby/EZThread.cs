// Stand-in for DigitalRuby EZThread (asset-store threading helper), written from its callers:
// ExecuteInBackground runs the action on a worker thread.
namespace DigitalRuby.Threading
{
    public static class EZThread
    {
        public static void ExecuteInBackground(System.Action action) => System.Threading.Tasks.Task.Run(action);
    }
}
