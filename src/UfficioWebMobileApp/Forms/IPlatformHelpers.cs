using System.Threading.Tasks;

namespace UfficioWebMobileApp.Forms
{
    /// <summary>
    /// Services of the phone the app runs on; the host passes its implementation to App.
    /// </summary>
    public interface IPlatformHelpers
    {
        string GetAppVersion();

        void KillApplication();

        string SaveImageAndGetFileFullPath(string fileName, byte[] byteArrayImage);

        /// <summary>
        /// Scans a QR code with the camera and returns its text.
        /// </summary>
        Task<string> ScanAsync();

        void ShowSavedFile(string fullFilePath);
    }
}
