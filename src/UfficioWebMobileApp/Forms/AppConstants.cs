/*
 * Resolves the data and log file paths once, from platform special folders.
 */
using System;
using System.IO;

namespace UfficioWebMobileApp.Forms
{
    public static class AppConstants
    {
        /// <summary>
        /// Using NOSQLFileName before its declaration is fine because it is a compile-time
        /// constant.
        /// </summary>
        public static readonly string NOSQLFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), NOSQLFileName);
        public const string NOSQLFileName = "hxmobileappdata.ldb";

        public static readonly string LogFilePath = Path.Combine(
           Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), LogFileName);

        public const string LogFileName = "UwAppLog-.log";

        /// <summary>
        /// Matches UwAppLog- followed by any text, then .log.
        /// </summary>
        public const string LogFileSearch = "UwAppLog-*.log";
    }
}
