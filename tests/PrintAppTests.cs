using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using PrintApp;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Needs the backend stand-in running and cups-pdf as the default printer (tests/run.sh).
    /// The tests share one PDF folder, so they stay in this one class and run one at a time.
    /// </summary>
    public class PrintAppTests
    {
        static readonly string PdfFolder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");

        /// <summary>
        /// Runs print and returns the text of the PDF that cups-pdf writes for it.
        /// </summary>
        static string Printed(Action print)
        {
            if (Directory.Exists(PdfFolder))
                Directory.Delete(PdfFolder, true);
            print();
            for (int i = 0; i < 120; i++, Thread.Sleep(500))
            {
                string pdf = Directory.Exists(PdfFolder) ? Directory.GetFiles(PdfFolder, "*.pdf").FirstOrDefault() : null;
                if (pdf == null)
                    continue;
                var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                string text = pdftotext.StandardOutput.ReadToEnd();
                pdftotext.WaitForExit();
                if (pdftotext.ExitCode == 0 && text.Trim() != "")
                    return text;
            }
            throw new TimeoutException("No PDF was printed");
        }

        /// <summary>
        /// Starts PrintApp.exe as Chrome does, with the framed message on its standard input, and
        /// ends it once the PDF is printed, since its window stays open.
        /// </summary>
        static string PrintedByPrintApp(string message)
        {
            Process printApp = null;
            try
            {
                return Printed(() =>
                {
                    printApp = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(ReportViewerForm1).Assembly.Location + "\"") { UseShellExecute = false, RedirectStandardInput = true });
                    byte[] json = Encoding.UTF8.GetBytes(message);
                    printApp.StandardInput.BaseStream.Write(BitConverter.GetBytes(json.Length), 0, 4);
                    printApp.StandardInput.BaseStream.Write(json, 0, json.Length);
                    printApp.StandardInput.Close();
                });
            }
            finally
            {
                printApp.Kill();
            }
        }

        [Fact]
        public void PrintSlipPrintsTheSlipsLinesInEventOrderMovedByTheTimeZone()
        {
            string text = PrintedByPrintApp("{\"command\":\"printslip\",\"slipid\":\"1001\",\"terminalid\":\"T-17\",\"langid\":2,\"timezone\":3}");
            Assert.Contains("BET SLIP", text);
            Assert.Matches(@"Slip No\s+1001", text);
            Assert.Matches(@"Terminal\s+T-17", text);
            Assert.Matches(@"18:00\s+102\s+Sevilla\s+Valencia\s+Match Result\s+X\s+3\.20", text);
            Assert.True(text.IndexOf("18:00") < text.IndexOf("22:00") && text.IndexOf("22:00") < text.IndexOf("22:30"));
        }

        [Fact]
        public void PrintSlipTempPrintsTheTemporarySlip()
        {
            string text = PrintedByPrintApp("{\"command\":\"printsliptemp\",\"slipid\":\"1002\",\"terminalid\":\"T-18\",\"langid\":2,\"timezone\":1}");
            Assert.Contains("TEMPORARY SLIP", text);
            Assert.Matches(@"Terminal\s+T-18", text);
            Assert.Matches(@"21:45\s+103\s+Torino\s+Genoa", text);
        }

        [Fact]
        public void PrintSlipWithTimeZoneMinusOnePrintsTheTemporarySlip()
        {
            string text = PrintedByPrintApp("{\"command\":\"printslip\",\"slipid\":\"1002\",\"terminalid\":\"T-19\",\"langid\":2,\"timezone\":-1}");
            Assert.Contains("TEMPORARY SLIP", text);
            Assert.DoesNotContain("BET SLIP", text);
            Assert.Matches(@"19:45\s+103\s+Torino", text);
        }

        [Fact]
        public void PrintPayOutPrintsTheTicketThatThePayOutServiceReturns()
        {
            string text = PrintedByPrintApp("{\"command\":\"printpayout\",\"amount\":\"125.50\",\"token\":\"abc\",\"terminalid\":\"T-20\",\"username\":\"john doe\",\"currencyid\":\"1\",\"currencycode\":\"EUR\",\"parentbranchid\":\"7\",\"customerid\":42,\"langid\":2,\"timezone\":3}");
            Assert.Contains("PAYOUT RECEIPT", text);
            Assert.Matches(@"Ticket No\s+\d+\s+Password\s+\d{6}", text);
            Assert.Matches(@"Amount\s+125\.50\s+EUR", text);
            Assert.Matches(@"Branch\s+7", text);
        }

        [Fact]
        public void StartReport3PrintsTheSlipsLinesAsATable()
        {
            string text = Printed(() => new ReportViewerForm1().StartReport3("1001", "2", "0"));
            Assert.Matches(@"102\s+Sevilla\s+Valencia\s+X\s+3\.20", text);
            Assert.Matches(@"101\s+Arsenal\s+Chelsea\s+Over\s+1\.85", text);
        }

        [Fact]
        public void GetSlipDetails2ReturnsOneMatchsLinesInEventOrder()
        {
            var lines = new SlipDetails2().GetSlipDetails2(1001, 2, 3, "101");
            Assert.Equal(new[] { "1", "Over" }, lines.Select(l => l.Outcomes));
            Assert.Equal(new[] { "22:00", "22:30" }, lines.Select(l => l.EventTime));
        }

        [Fact]
        public void ProcessMessageGivesTheTypedMessage()
        {
            var message = new ReportViewerForm1().ProcessMessage(JObject.Parse("{\"command\":\"printslip\",\"slipid\":\"1001\",\"langid\":2,\"timezone\":3}"));
            Assert.Equal(("printslip", "1001", 2, 3), (message.command, message.slipid, message.langid, message.timezone));
        }
    }
}
