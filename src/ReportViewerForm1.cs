/*
 * Runs as a native-messaging host that turns messages read from standard input into printed
 * reports. When the form loads, it first downloads the shared slip text and hands it to the report
 * classes. It then reads length-prefixed JSON messages one at a time and routes each command to a
 * Start method. Every Start method builds a TypeReportSource with the report's parameters, stores
 * it on one of the viewer fields and prints it at once to the default printer with no dialog.
 * SlipDetails supplies report line data fetched over HTTP and retries when the service fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using Newtonsoft.Json;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Configuration;
using System.Drawing;
using System.Drawing.Printing;
using System.Timers;
using System.Threading;
using System.Collections.Generic;

namespace PrintApp
{
    /// <summary>
    /// The form is only a small minimized tool window, and all of its work happens in the Load
    /// handler.
    /// </summary>
    public class ReportViewerForm1 : Form
    {
        /// <summary>
        /// slipReportViewer serves both the slip and the temporary slip reports, payoutReportViewer
        /// the payout receipt, and tableReportViewer the testtable report. Each viewer only holds
        /// the report source handed to the processor.
        /// </summary>
        Telerik.ReportViewer.WinForms.ReportViewer slipReportViewer = new Telerik.ReportViewer.WinForms.ReportViewer();
        Telerik.ReportViewer.WinForms.ReportViewer payoutReportViewer = new Telerik.ReportViewer.WinForms.ReportViewer();
        Telerik.ReportViewer.WinForms.ReportViewer tableReportViewer = new Telerik.ReportViewer.WinForms.ReportViewer();

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ReportViewerForm1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The language pack is downloaded first because the report classes read the static
        /// slipText when they render. The message loop then runs on the UI thread, so the form does
        /// nothing else until ReadChromeApp returns null.
        /// </summary>
        private void ReportViewerForm1_Load(object sender, EventArgs e)
        {
            DownloadLangPack();
            
            JObject obj;
            while ((obj = ReadChromeApp()) != null)
            {
                // The command, langid and timezone keys are read for every message, whatever the
                // command.
                string com = obj["command"].Value<string>();
                int langid = obj["langid"].Value<int>();
                int timezone = obj["timezone"].Value<int>();
                if (com== "printslip")
                {
                    string slipid = obj["slipid"].Value<string>();
                    string terminalid = obj["terminalid"].Value<string>();
                    // A timezone of -1 sends a printslip request to the temporary slip instead:
                    // timezone 3 prints SlipPrintPage with TimeZone "3", while -1 prints
                    // SlipTempPrint with TimeZone "-1".
                    if (timezone != -1)
                        StartSlipReport(slipid, langid.ToString(), timezone.ToString(), terminalid);
                    else
                        StartSlipTempReport(slipid, langid.ToString(), timezone.ToString(), terminalid);

                }
                else if (com == "printpayout")
                {
                    string amount=obj["amount"].Value<string>();
                    string token= obj["token"].Value<string>();
                    string terminalid = obj["terminalid"].Value<string>();
                    string username= obj["username"].Value<string>();
                    string currencyid= obj["currencyid"].Value<string>();
                    string currencycode= obj["currencycode"].Value<string>();
                    string parentbranchid=obj["parentbranchid"].Value<string>();
                    long customerid=obj["customerid"].Value<long>();
                    // Unlike the slip reports, the payout receives langid, timezone and customerid
                    // as numbers rather than strings.
                    StartPayoutReport(amount, token, terminalid, username, currencyid, langid, currencycode, parentbranchid, timezone, customerid);
                }
                // This is a separate if rather than an else-if, but a command matches only one
                // branch, and any other command is read and dropped without a reply.
                if (com == "printsliptemp")
                {
                     
                        string slipid = obj["slipid"].Value<string>();

                        string terminalid = obj["terminalid"].Value<string>();
                       
                        StartSlipTempReport(slipid, langid.ToString(), timezone.ToString(), terminalid);
                    
                }

               
                        
            }
        }
        /// <summary>
        /// Reads one message in native-messaging framing: a 4-byte length in machine byte order
        /// (little-endian on Windows), then that many bytes of UTF-8 JSON.
        /// </summary>
        public JObject ReadChromeApp()
        {
            // A fresh stream over standard input is opened on each call.
            System.IO.Stream inStream = Console.OpenStandardInput();


            int length = 0;
            byte[] bytes = new byte[4];
            // The length and the message may each arrive over several reads, so each read goes on
            // where the last one ended, until the part is whole or the input ends.
            for (int read = 0, count = 1; read < 4 && count > 0; read += count)
                count = inStream.Read(bytes, read, 4 - read);
            // With the four bytes 0x05 0x00 0x00 0x00 on a little-endian machine this gives a
            // 5-byte message. If the input ends before any byte arrives, the array stays zero and
            // the length is 0.
            length = System.BitConverter.ToInt32(bytes, 0);
            // The length counts bytes of UTF-8 text. Only this message is read, and standard input
            // stays open for the next one.
            byte[] buffer = new byte[length];
            for (int read = 0, count = 1; read < length && count > 0; read += count)
                count = inStream.Read(buffer, read, length - read);
            // An empty buffer deserializes to null, which is what ends the loop in the Load
            // handler.
            return JsonConvert.DeserializeObject<JObject>(Encoding.UTF8.GetString(buffer));

        }

        

        /// <summary>
        /// Maps a message onto PrintMessage by property name, so keys it lacks, such as terminalid,
        /// are dropped.
        /// </summary>
        public PrintMessage ProcessMessage(JObject data)
        {
            return data.ToObject<PrintMessage>();

        }
        /// <summary>
        /// Sends a reply object with method and value keys in the same framing that ReadChromeApp
        /// reads.
        /// </summary>
        public void WriteChromeApp(JToken data, JToken value)
        {
            JObject message = new JObject();
            message["method"] = data;
            message["value"] = value;
            // convert back to a UTF-8 encoded string
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None));
            System.IO.Stream outStream = Console.OpenStandardOutput();
            // Add the length of the bytes output to the beginning of the message
            outStream.WriteByte((byte)((bytes.Length >> 0) & 0xFF));
            outStream.WriteByte((byte)((bytes.Length >> 8) & 0xFF));
            outStream.WriteByte((byte)((bytes.Length >> 16) & 0xFF));
            outStream.WriteByte((byte)((bytes.Length >> 24) & 0xFF));
            // Write the bytes to the standard output
            outStream.Write(bytes, 0, bytes.Length);
            // Flushing lets the reader on the other end receive the whole message without waiting
            // for more output.
            outStream.Flush();

            
        }

        /// <summary>
        /// Prints SlipTempPrint. The Load handler calls it for printsliptemp and for printslip with
        /// timezone -1.
        /// </summary>
        public void StartSlipTempReport(string SlipId,string LangId,string TimeZone,string TerminalId)
        {
            TypeReportSource report = new TypeReportSource();
            // The report is named by its assembly-qualified type name, and the processor creates
            // the report instance from that name.
            report.TypeName = typeof(SlipTempPrint).AssemblyQualifiedName;

            report.Parameters.Add(new Telerik.Reporting.Parameter("SlipId", SlipId));
            report.Parameters.Add(new Telerik.Reporting.Parameter("LangId", LangId));
            report.Parameters.Add(new Telerik.Reporting.Parameter("TimeZone", TimeZone));
            report.Parameters.Add(new Telerik.Reporting.Parameter("TerminalId", TerminalId));
            // The source is kept on slipReportViewer, which StartSlipReport also overwrites; only
            // the print call below reads it back.
            slipReportViewer.ReportSource = report;

            ReportProcessor reportProcessor = new ReportProcessor();
            // A new PrinterSettings targets the system default printer.
            PrinterSettings printerSettings = new PrinterSettings();
            // StandardPrintController prints without the progress dialog that WinForms shows by
            // default.
            reportProcessor.PrintController = new StandardPrintController();
            // Printing finishes on the calling thread before the Load loop reads the next message.
            reportProcessor.PrintReport(this.slipReportViewer.ReportSource, printerSettings);
        }

        /// <summary>
        /// Prints the full bet slip (SlipPrintPage). It has the same parameter set as
        /// StartSlipTempReport, and it is used when timezone is not -1.
        /// </summary>
        public void StartSlipReport(string SlipId,string LangId,string TimeZone,string TerminalId)
        {
            TypeReportSource report = new TypeReportSource();
            report.TypeName = typeof(SlipPrintPage).AssemblyQualifiedName;

            report.Parameters.Add(new Telerik.Reporting.Parameter("SlipId", SlipId));
            report.Parameters.Add(new Telerik.Reporting.Parameter("LangId", LangId));
            report.Parameters.Add(new Telerik.Reporting.Parameter("TimeZone", TimeZone));
            report.Parameters.Add(new Telerik.Reporting.Parameter("TerminalId", TerminalId));
            slipReportViewer.ReportSource = report;

            ReportProcessor reportProcessor = new ReportProcessor();
            PrinterSettings printerSettings = new PrinterSettings();
            reportProcessor.PrintController = new StandardPrintController();
            reportProcessor.PrintReport(this.slipReportViewer.ReportSource, printerSettings);
        }

        /// <summary>
        /// Prints the testtable report with no TerminalId parameter, using its own viewer,
        /// tableReportViewer.
        /// </summary>
        public void StartTableReport(string SlipId, string LangId, string TimeZone)
        {
            TypeReportSource report = new TypeReportSource();
            report.TypeName = typeof(testtable).AssemblyQualifiedName;

            report.Parameters.Add(new Telerik.Reporting.Parameter("SlipId", SlipId));
            report.Parameters.Add(new Telerik.Reporting.Parameter("LangId", LangId));
            report.Parameters.Add(new Telerik.Reporting.Parameter("TimeZone", TimeZone));
            tableReportViewer.ReportSource = report;

            ReportProcessor reportProcessor = new ReportProcessor();
            PrinterSettings printerSettings = new PrinterSettings();
            reportProcessor.PrintController = new StandardPrintController();
            reportProcessor.PrintReport(this.tableReportViewer.ReportSource, printerSettings);
        }

        /// <summary>
        /// Prints the PayoutPrintPage receipt with ten parameters, which the report matches by
        /// name.
        /// </summary>
        public void StartPayoutReport(string Amount,string Token, string TerminalId, string Username,string CurrencyId,int LangId, string CurrencyCode, string ParentBranchId, int TimeZone, long CustomerId)
        {
            TypeReportSource report = new TypeReportSource();
            report.TypeName = typeof(PayoutPrintPage).AssemblyQualifiedName;

            report.Parameters.Add(new Telerik.Reporting.Parameter("Amount", Amount));
            report.Parameters.Add(new Telerik.Reporting.Parameter("Token", Token));
            report.Parameters.Add(new Telerik.Reporting.Parameter("TerminalId", TerminalId));
            report.Parameters.Add(new Telerik.Reporting.Parameter("Username", Username));
            report.Parameters.Add(new Telerik.Reporting.Parameter("CurrencyId", CurrencyId));
            report.Parameters.Add(new Telerik.Reporting.Parameter("LangId", LangId));
            report.Parameters.Add(new Telerik.Reporting.Parameter("CurrencyCode", CurrencyCode));
            report.Parameters.Add(new Telerik.Reporting.Parameter("ParentBranchId", ParentBranchId));
            report.Parameters.Add(new Telerik.Reporting.Parameter("TimeZone", TimeZone));
            report.Parameters.Add(new Telerik.Reporting.Parameter("CustomerId", CustomerId));
            // The payout has its own viewer, so it does not replace a slip source.
            payoutReportViewer.ReportSource = report;
            ReportProcessor reportProcessor = new ReportProcessor();
            PrinterSettings printerSettings = new PrinterSettings();
            reportProcessor.PrintController = new StandardPrintController();
            reportProcessor.PrintReport(this.payoutReportViewer.ReportSource, printerSettings);
        }

        /// <summary>
        /// Fetches the SlipText JSON from the SlipTextUrl setting and shares one instance among
        /// three report classes through their static slipText fields; testtable does not receive
        /// it.
        /// </summary>
        private void DownloadLangPack()
        {
            using (WebClient client = new WebClient())
            {
                string json = string.Empty;
                client.Encoding= System.Text.Encoding.UTF8;
                try
                {
                    // A failed download throws its own error rather than leaving the reports a
                    // null SlipText.
                    json = client.DownloadString(ConfigurationManager.AppSettings["SlipTextUrl"]);
                }
                catch (Exception exc)
                {
                    throw;
                }

                SlipText slipText = JsonConvert.DeserializeObject<SlipText>(json);
                // The same object is assigned to all three, so a change to it is seen by every one
                // of these reports.
                SlipPrintPage.slipText = slipText;
                SlipTempPrint.slipText = slipText;
                PayoutPrintPage.slipText = slipText;
            }
        }

        /// <summary>
        /// Holds only the fields shared by the slip commands, while the Load handler reads the
        /// JObject directly.
        /// </summary>
        public class PrintMessage
        {
            public string command { get; set; }
            public string slipid { get; set; }
            public int langid { get; set; }
            public int timezone { get; set; }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent adds no components, so components stays null and only base
            // disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ReportViewerForm1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(153, 64);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ReportViewerForm1";
            this.Text = "ValtaLinPrint";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.ReportViewerForm1_Load);
            this.ResumeLayout(false);

        }
    }

    /// <summary>
    /// One line of a slip as returned by the slip detail service. Newtonsoft matches the JSON keys
    /// to these properties case-insensitively.
    /// </summary>
    [System.ComponentModel.DataObject]
    public class SlipDetail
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
        public string Banko { get; set; }
        public string TimeStatu { get; set; }
        public string Score { get; set; }
    }

    [System.ComponentModel.DataObject]
    public class SlipDetails
    {
        /// <summary>
        /// The attributes mark this as the Select method for designer data-source tools.
        /// </summary>
        [System.ComponentModel.DataObjectMethodAttribute(System.ComponentModel.DataObjectMethodType.Select, false)]
        public List<SlipDetail> GetSlipDetails(long SlipId,int LangId,int TimeZone)
        {
            using(WebClient client = new WebClient())
            {
                string json = string.Empty;
                client.Encoding = System.Text.Encoding.UTF8;
                try
                {
                    // The URL is the SlipDetailUrl setting followed directly by
                    // LangId/SlipId/TimeZone, so LangId 2, SlipId 1001 and TimeZone 3 append
                    // 2/1001/3. Any separator before them must be part of the setting.
                    json = client.DownloadString(ConfigurationManager.AppSettings["SlipDetailUrl"] + LangId.ToString()+"/"+ SlipId.ToString()+"/"+TimeZone.ToString());
                }
                catch(Exception exc)
                {
                    // After the first download fails, this retries once a second until a non-empty
                    // response arrives, and throws the tenth retry's error.
                    int tries = 0;
                    while (true)
                    {
                        try
                        {
                            json = client.DownloadString(ConfigurationManager.AppSettings["SlipDetailUrl"] + LangId.ToString() + "/" + SlipId.ToString() + "/" + TimeZone.ToString());
                            if (json != "")
                                break;
                        }
                        catch(Exception exc1)
                        {
                            if (++tries == 10)
                                throw;
                        }
                        // Thread.Sleep blocks the calling thread for the second between tries.
                        Thread.Sleep(1000);
                    }
                    
                }

                // An empty body deserializes to null and is taken as a slip with no lines.
                List <SlipDetail> tmp= JsonConvert.DeserializeObject<List<SlipDetail>>(json) ?? new List<SlipDetail>();
                // OrderBy is a stable sort, so sorting by EventTime and then by EventDate orders
                // lines by date and, within one date, by the EventTime string. Times compare as
                // text, so "9:00" sorts after "10:00".
                return tmp.OrderBy(o => o.EventTime).OrderBy(o => o.EventDate).ToList();
                
            }
        }
    }
}
