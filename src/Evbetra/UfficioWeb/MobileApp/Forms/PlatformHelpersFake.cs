/*
 * Implements IPlatformHelpers with no platform behavior: each of its eight members throws
 * NotImplementedException, so file saving and display, scanning, version lookup, the time zone
 * check and app termination all fail at the call.
 */
using System;
using System.Threading.Tasks;
using UfficioWebMobileApp.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    public class PlatformHelpersFake : IPlatformHelpers
    {
        public void DownloadFile(string fileName, byte[] fileContent)
        {
            throw new NotImplementedException();
        }

        public string GetAppVersion()
        {
            throw new NotImplementedException();
        }

        public bool IsRomeTimeZone()
        {
            throw new NotImplementedException();
        }

        public void KillApplication()
        {
            throw new NotImplementedException();
        }

        public string SaveImageAndGetFileFullPath(string fileName, byte[] byteArrayImage)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both ScanAsync overloads throw synchronously instead of returning a faulted Task, so the
        /// exception surfaces before the caller can await anything.
        /// </summary>
        public Task<string> ScanAsync()
        {
            throw new NotImplementedException();
        }

        public Task<string> ScanAsync(string bottomText)
        {
            throw new NotImplementedException();
        }

        public void ShowSavedFile(string fullFilePath)
        {
            throw new NotImplementedException();
        }
    }
}
