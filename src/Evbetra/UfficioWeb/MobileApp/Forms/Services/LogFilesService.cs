/*
 * Collects the app's local log files and uploads them to a remote log endpoint. GetLogFiles finds
 * the files and GetLogContent reads one under a title line. UploadLog then adds a device header,
 * and LogToAzureFunction posts the result with the device id and file name. Server-side rejections
 * are only logged, so the upload methods return true whenever nothing throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using UfficioWebMobileApp.Forms;
using Xamarin.Essentials;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class LogFilesService
    {
        private readonly IHttpClientFactory _clientFactory;
        private readonly SettingsService _settingsService;
        private readonly ILogger<LogFilesService> _logger;
        private readonly IPlatformHelpers _platformHelpers;
        /// <summary>
        /// Sent as the x-functions-key header on every log upload.
        /// </summary>
        private const string azfunccode = "<FUNCTION_KEY>";

        public LogFilesService(IHttpClientFactory clientFactory, SettingsService settingsService, IPlatformHelpers platformHelpers, ILogger<LogFilesService> logger)
        {
            _clientFactory = clientFactory;
            _settingsService = settingsService;
            _logger = logger;
            _platformHelpers = platformHelpers;
        }

        public IEnumerable<string> GetLogFiles()
        {
            // A missing log directory yields no logs instead of an error from EnumerateFiles.
            if (!Directory.Exists(Path.GetDirectoryName(AppConstants.LogFilePath)))
                return Enumerable.Empty<string>();

            string logFilePrefix = "UwAppLog-";
            // Files are matched by the UwAppLog- prefix and the .log extension, then sorted
            // descending by name with the default string comparer, not by file timestamps.
            string directory = Path.GetDirectoryName(AppConstants.LogFilePath);


            // ottiene File con pattern DateTime nome file e ordina per nome
            return Directory.EnumerateFiles(directory, $"{logFilePrefix}*.log")
                .OrderByDescending(s => Path.GetFileName(s));
        }

        public void DeleteAllFilesLog()
        {
            // OrderByDescending reads the whole listing before yielding the first path, so
            // deleting inside this loop does not disturb the enumeration. An exception from one
            // delete stops the rest.
            foreach (var filePath in GetLogFiles())
            {
                File.Delete(filePath);
            }
        }

        public async Task<string> GetLogContent(string logFile)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Log: " + Path.GetFileName(logFile));

            // A missing file still produces text, the title plus an error line, so an upload of it
            // goes ahead with that text.
            if (!File.Exists(logFile))
            {
                sb.AppendLine("Error: " + Path.GetFileName(logFile) + " not exist");
                return sb.ToString();
            }

            string logstr = await File.ReadAllTextAsync(logFile);
            sb.AppendLine(logstr);

            return sb.ToString();
        }

        public async Task<bool> UploadAllLogs()
        {

            var header = new StringBuilder(GetHeader());
            // Files are uploaded one after another. An exception from any upload ends the loop and
            // skips the remaining files.
            foreach (var log in GetLogFiles())
            {
                await UploadLog(log);
            }
            return true;
        }

        public async Task<bool> UploadLog(string logFile)
        {
            StringBuilder sb = new StringBuilder(GetHeader());

            var logContent = await GetLogContent(logFile);
            sb.AppendLine(logContent);
            // The upload name drops the .log extension, and the device id comes from
            // SettingsService.
            await LogToAzureFunction(_settingsService.GetDeviceId(), Path.GetFileNameWithoutExtension(logFile), sb.ToString());
            return true;
        }

        private string GetHeader()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("App Version: " + _platformHelpers.GetAppVersion());
            sb.AppendLine("Device ID: " + _settingsService.GetDeviceId());
            sb.AppendLine("Device: " + DeviceInfo.Model);
            sb.AppendLine("Manufacturer: " + DeviceInfo.Manufacturer);
            sb.AppendLine("Device Name: " + DeviceInfo.Name);
            sb.AppendLine("Version: " + DeviceInfo.VersionString);
            sb.AppendLine("Platform: " + DeviceInfo.Platform);
            sb.AppendLine("Idiom: " + DeviceInfo.Idiom);
            sb.AppendLine("DeviceType: " + DeviceInfo.DeviceType);
            sb.AppendLine("");
            return sb.ToString();
        }

        private async Task LogToAzureFunction(string deviceid, string fileName, string logContent)
        {
            // The tenant value is the host part of the configured web API URL; new Uri throws if
            // that setting is not an absolute URI.
            var url = new Uri(_settingsService.GetWebApiUrl());
            var hosturl = System.Web.HttpUtility.UrlEncode(url.Host);

            var filenameurl = System.Web.HttpUtility.UrlEncode(fileName);
            var deviceidurl = System.Web.HttpUtility.UrlEncode(deviceid);

            // The base address comes from the LogUploadUrl preference, with a built-in default
            // when it is unset; each query value is URL-encoded above.
            var address = $@"{Preferences.Get("LogUploadUrl", "https://mobile-logs.example")}/api/MobileAppLogs?tenant={hosturl}&device={deviceidurl}&name={filenameurl}";

            HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, address);
            httpRequestMessage.Headers.Add("x-functions-key", azfunccode);
            httpRequestMessage.Content = new StringContent(logContent);

            HttpResponseMessage response = await _clientFactory.CreateClient().SendAsync(httpRequestMessage);
            // A non-success status is logged but not thrown, so callers cannot tell a rejected
            // upload from an accepted one.
            if (!response.IsSuccessStatusCode)
            {
                _logger.LogError("Unable send log: " + response.StatusCode.ToString());
            }
        }
    }
}
