/*
 * Fetches payout print data from an HTTP service whose base address comes from the PayOutPrint app
 * setting, turns the reply into PayOut records and returns them. Its ten arguments become URL path
 * segments in the order of its parameters. The request runs synchronously on one WebClient, so a
 * slow or failing service blocks the caller, for over ten seconds when every retry fails.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Net;
using System.Configuration;
using System.Text;
using Newtonsoft.Json;
using System.Threading;

namespace PrintApp
{
    [DataObject]
    public class PayOuts
    {
        #region Methods
        
        /// <summary>
        /// Marks this as the select method, so data-binding tools such as ObjectDataSource can list
        /// it when binding a control to this class.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
		public List<PayOut> GetPayOut(string Amount, string Token, string TerminalId, string Username, string CurrencyId, int LangId, string CurrencyCode, string ParentBranchId, int TimeZone, long CustomerId)
        {
            using (WebClient wc = new WebClient())
            {
                string json = string.Empty;
                // Decodes the reply as UTF-8, so non-ASCII text in names or currency symbols comes
                // through intact.
                wc.Encoding = Encoding.UTF8;
                // The text values are escaped so that a '/', '?', '#' or space stays inside its
                // path segment.
                string url = ConfigurationManager.AppSettings["PayOutPrint"] + Uri.EscapeDataString(Amount) + "/" + Uri.EscapeDataString(Token) + "/" + Uri.EscapeDataString(TerminalId) + "/" + Uri.EscapeDataString(Username) + "/" + Uri.EscapeDataString(CurrencyId) + "/" + LangId + "/" + Uri.EscapeDataString(CurrencyCode) + "/" + Uri.EscapeDataString(ParentBranchId) + "/" + TimeZone + "/" + CustomerId;
                try
                {
                    // Wrapping the reply in brackets lets a single JSON object deserialize as a
                    // one-item list; a reply that is already an array would become nested and fail
                    // to deserialize.
                    json = "[" + wc.DownloadString(url) + "]";
                }
                catch (Exception ex)
                {
                    // Retries once a second until a request succeeds, and throws the tenth
                    // retry's error.
                    int tries = 0;
                    while (true)
                    {
                        try
                        {
                            json = "[" + wc.DownloadString(url) + "]";
                            if (json != "")
                                break;
                        }
                        catch (Exception ex1)
                        {
                            if (++tries == 10)
                                throw;
                        }
                        Thread.Sleep(1000);
                    }
                }
                // JSON fields are matched to PayOut properties by name, and any field with no
                // matching property is ignored.
                return JsonConvert.DeserializeObject<List<PayOut>>(json);
            }
        }
        #endregion
    }
}
