/*
 * Supplies the lines of one slip that belong to a single match, as a data source for reports.
 * GetSlipDetails2 downloads the slip from the same service as SlipDetails and maps it onto
 * SlipDetail2. It then keeps the lines whose MatchCode equals the one asked for and sorts them by
 * date, then time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
namespace PrintApp
{
    [DataObject]
    public class SlipDetail2
    {
        public string EventName { get; set; }
        public string HomeTeam { get; set; }
        public string AwayTeam { get; set; }
        public string MatchCode { get; set; }
        public string OddsType { get; set; }
        public string ShortOddType { get; set; }
        public string Outcomes { get; set; }
        public string OddValue { get; set; }
        public string Result { get; set; }
        public string SpecialBetValue { get; set; }
        public string State { get; set; }
        public int StateId { get; set; }
        public string StateColor { get; set; }
        public DateTime EventDate { get; set; }
        public string EventDay { get; set; }
        public string EventTime { get; set; }
        public int MatchId { get; set; }
        public int SlipId { get; set; }
        /// <summary>
        /// Banko is an int here, where SlipDetail holds it as a string, and this class has no
        /// TimeStatu or Score.
        /// </summary>
        public int Banko { get; set; }

    }

    [DataObject]
    public class SlipDetails2
    {
        [System.ComponentModel.DataObjectMethodAttribute(System.ComponentModel.DataObjectMethodType.Select, false)]
        public List<SlipDetail2> GetSlipDetails2(long SlipId, int LangId,int TimeZone,string MatchCode)
        {
            using (WebClient client = new WebClient())
            {
                string json = string.Empty;
                client.Encoding = System.Text.Encoding.UTF8;
                try
                {
                    // This uses the same URL scheme as GetSlipDetails but makes one attempt with
                    // no retry. A failure throws its own error.
                    json = client.DownloadString(ConfigurationManager.AppSettings["SlipDetailUrl"] + LangId.ToString() + "/" + SlipId.ToString() + "/" + TimeZone.ToString());
                }
                catch (Exception exc)
                {
                    throw;
                }

                // An empty body deserializes to null and is taken as a slip with no lines.
                List<SlipDetail2> tmp = JsonConvert.DeserializeObject<List<SlipDetail2>>(json) ?? new List<SlipDetail2>();
                // The match uses exact, case-sensitive string equality. As in GetSlipDetails, the
                // stable sorts order lines by EventDate and then by the EventTime text.
                return tmp.Where(s => s.MatchCode == MatchCode).OrderBy(o => o.EventTime).OrderBy(o => o.EventDate).ToList();

            }
        }
    }
}
