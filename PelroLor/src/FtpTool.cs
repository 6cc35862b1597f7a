using System;
using System.Net;

namespace PelroLor.Tools
{
    /// <summary>
    /// FTP helpers for the upload settings; the upload itself is in WinProcessing.
    /// </summary>
    public static class FtpTool
    {
        /// <summary>
        /// Logs in to hostOrUrl (an ftp:// address, as the upload uses it) and lists that folder.
        /// Returns "Success", or the error text when the address, the login or the listing fails.
        /// Runs on the caller's thread, so it blocks until the server answers or the request
        /// times out.
        /// </summary>
        public static string CheckConnection(string hostOrUrl, string account, string password)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(hostOrUrl);

                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.Credentials = new NetworkCredential(account, password);
                request.UsePassive = true;
                request.KeepAlive = false;

                // The listing is not read; an answer to it is enough.
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                response.Close();
                return "Success";
            }
            catch (Exception ex)
            {
                // Besides WebException and UriFormatException, an address of another scheme
                // (http://...) fails the cast, and its message is returned the same way.
                return ex.Message;
            }
        }
    }
}
