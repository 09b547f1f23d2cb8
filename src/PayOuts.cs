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
        
        [DataObjectMethod(DataObjectMethodType.Select)]
		public List<PayOut> GetPayOut(string Amount, string Token, string TerminalId, string Username, string CurrencyId, int LangId, string CurrencyCode, string ParentBranchId, int TimeZone, long CustomerId)
        {
            using (WebClient wc = new WebClient())
            {
                string json = string.Empty;
                wc.Encoding = Encoding.UTF8;
                try
                {
                    // The service returns a single object, so wrapping it in brackets lets it
                    // deserialize as a one-item list for the report data source.
                    json = "[" + wc.DownloadString(ConfigurationManager.AppSettings["PayOutPrint"] + Amount + "/" + Token + "/" + TerminalId + "/" + Username + "/" + CurrencyId + "/" + LangId + "/" + CurrencyCode + "/" + ParentBranchId + "/" + TimeZone + "/" + CustomerId) + "]";
                }
                catch (Exception ex)
                {
                    // Retries once a second with no limit, blocking the calling thread until a
                    // request succeeds.
                    bool isTry = true;
                    while (isTry)
                    {
                        try
                        {
                            json = "[" + wc.DownloadString(ConfigurationManager.AppSettings["PayOutPrint"] + Amount + "/" + Token + "/" + TerminalId + "/" + Username + "/" + CurrencyId + "/" + LangId + "/" + CurrencyCode + "/" + ParentBranchId + "/" + TimeZone + "/" + CustomerId) + "]";
                            // Always true after a successful call because of the added brackets,
                            // so any completed download ends the loop.
                            if (json != "")
                                break;
                        }
                        catch (Exception ex1)
                        {
                        }
                        Thread.Sleep(1000);
                    }
                }
                // Throws if the response is not valid JSON for a PayOut.
                var s = JsonConvert.DeserializeObject<List<PayOut>>(json);
                return s;
            }
        }
        #endregion
    }
}
