/*
 * Keeps only a flag, set by ShowActivityView and cleared by HideActivityView; callers read
 * IsShown.
 */
namespace ParkingGame.UI
{
    public static class LoadingIndicator
    {
        public static bool IsShown { get; private set; }

        public static void ShowActivityView()
        {
            IsShown = true;
        }

        public static void HideActivityView()
        {
            IsShown = false;
        }
    }
}
