/*
 * Prints through PrintApp, either as a separate process fed length-framed JSON or by calling it
 * directly, then reads back the PDFs the printer writes and matches labels and values with regular
 * expressions. Printed empties the shared folder, runs the print and polls until each expected PDF
 * yields text. The other tests call the services directly and expect a WebException for unknown
 * ids.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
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
        /// <summary>
        /// Path.Combine throws if HOME is unset, so every test needs it.
        /// </summary>
        static readonly string PdfFolder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");

        /// <summary>
        /// Runs print and returns the text of the count PDFs that cups-pdf writes for it.
        /// </summary>
        static string Printed(Action print, int count = 1)
        {
            // Removing earlier PDFs keeps files from a previous test from counting toward this
            // one's count.
            if (Directory.Exists(PdfFolder))
                Directory.Delete(PdfFolder, true);
            print();
            // Thread.Sleep sits in the increment, so it runs after every pass, including continue,
            // and gives about 120 × 0.5 s = 60 s before the timeout.
            for (int i = 0; i < 120; i++, Thread.Sleep(500))
            {
                // The folder was just deleted, so until the first PDF arrives it may be absent.
                string[] pdfs = Directory.Exists(PdfFolder) ? Directory.GetFiles(PdfFolder, "*.pdf") : new string[0];
                if (pdfs.Length < count)
                    continue;
                string[] texts = pdfs.Select(pdf =>
                {
                    // -layout keeps each printed row on one line, which the
                    // label-then-whitespace-then-value patterns rely on, and "-" sends the text to
                    // standard output.
                    var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                    string text = pdftotext.StandardOutput.ReadToEnd();
                    pdftotext.WaitForExit();
                    // A failed or empty extraction becomes "", so a PDF that is not yet readable
                    // only makes this pass retry.
                    return pdftotext.ExitCode == 0 ? text.Trim() : "";
                }).ToArray();
                // The texts follow the order of GetFiles, not the order of printing, so tests
                // check each slip by its own pattern.
                if (texts.All(text => text != ""))
                    return string.Join("\n", texts);
            }
            throw new TimeoutException("No PDF was printed");
        }

        /// <summary>
        /// Starts PrintApp.exe as Chrome does, with the framed messages on its standard input, which
        /// stays open, and ends it once the PDFs are printed. The input arrives in three parts, split
        /// inside the first length and the first message.
        /// </summary>
        static string PrintedByPrintApp(params string[] messages)
        {
            Process printApp = null;
            try
            {
                return Printed(() =>
                {
                    printApp = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(ReportViewerForm1).Assembly.Location + "\"") { UseShellExecute = false, RedirectStandardInput = true });
                    // Each frame is the UTF-8 byte count as four BitConverter bytes in machine
                    // byte order, then the bytes, so an 80-byte message takes 84 bytes.
                    byte[] input = messages.SelectMany(message => BitConverter.GetBytes(Encoding.UTF8.GetByteCount(message)).Concat(Encoding.UTF8.GetBytes(message))).ToArray();
                    // The parts (0,2), (2,18) and the rest cut the first length after two bytes
                    // and the first message after sixteen bytes, so the reader must join partial
                    // reads. Every message here is longer than 16 bytes.
                    foreach (var part in new[] { (0, 2), (2, 18), (20, input.Length - 20) })
                    {
                        printApp.StandardInput.BaseStream.Write(input, part.Item1, part.Item2);
                        printApp.StandardInput.BaseStream.Flush();
                        // The long first pause lets the process start and block halfway through a
                        // length.
                        Thread.Sleep(part.Item1 == 0 ? 3000 : 500);
                    }
                }, messages.Length);
            }
            finally
            {
                // Standard input stays open, so the process never ends by itself; Kill also runs
                // after a timeout.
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
            // Match 102 prints at 15:00 with timezone 0 in the temporary slip test, so timezone 3
            // gives 18:00.
            Assert.Matches(@"18:00\s+102\s+Sevilla\s+Valencia\s+Match Result\s+X\s+3\.20", text);
            Assert.True(text.IndexOf("18:00") < text.IndexOf("22:00") && text.IndexOf("22:00") < text.IndexOf("22:30"));
        }

        [Fact]
        public void PrintSlipTempPrintsTheTemporarySlip()
        {
            string text = PrintedByPrintApp("{\"command\":\"printsliptemp\",\"slipid\":\"1002\",\"terminalid\":\"T-18\",\"langid\":2,\"timezone\":1}",
                "{\"command\":\"printsliptemp\",\"slipid\":\"1001\",\"terminalid\":\"T-21\",\"langid\":2,\"timezone\":0}");
            Assert.Contains("TEMPORARY SLIP", text);
            Assert.Matches(@"Terminal\s+T-18", text);
            Assert.Matches(@"21:45\s+103\s+Torino\s+Genoa", text);
            Assert.Matches(@"Terminal\s+T-21", text);
            Assert.Matches(@"15:00\s+102\s+Sevilla", text);
        }

        [Fact]
        public void PrintSlipWithTimeZoneMinusOnePrintsTheTemporarySlip()
        {
            // A timezone of -1 switches printslip to the temporary layout, yet times still shift
            // by it: match 103 prints 21:45 with timezone 1, so -1 gives 19:45.
            string text = PrintedByPrintApp("{\"command\":\"printslip\",\"slipid\":\"1002\",\"terminalid\":\"T-19\",\"langid\":2,\"timezone\":-1}");
            Assert.Contains("TEMPORARY SLIP", text);
            Assert.DoesNotContain("BET SLIP", text);
            Assert.Matches(@"19:45\s+103\s+Torino", text);
        }

        [Fact]
        public void PrintPayOutPrintsTheTicketThatThePayOutServiceReturns()
        {
            string text = PrintedByPrintApp("{\"command\":\"printpayout\",\"amount\":\"125.50\",\"token\":\"ab/c+d=\",\"terminalid\":\"T-20\",\"username\":\"john doe\",\"currencyid\":\"1\",\"currencycode\":\"EUR\",\"parentbranchid\":\"7\",\"customerid\":42,\"langid\":2,\"timezone\":3}");
            Assert.Contains("PAYOUT RECEIPT", text);
            // The ticket number and password come from the payout service, so only their digit
            // form is checked.
            Assert.Matches(@"Ticket No\s+\d+\s+Password\s+\d{6}", text);
            Assert.Matches(@"Amount\s+125\.50\s+EUR", text);
            Assert.Matches(@"Branch\s+7", text);
        }

        [Fact]
        public void StartTableReportPrintsTheSlipsLinesAsATable()
        {
            // Called in-process with string arguments, so no framing or separate process is
            // involved.
            string text = Printed(() => new ReportViewerForm1().StartTableReport("1001", "2", "0"));
            Assert.Matches(@"102\s+Sevilla\s+Valencia\s+X\s+3\.20", text);
            Assert.Matches(@"101\s+Arsenal\s+Chelsea\s+Over\s+1\.85", text);
        }

        [Fact]
        public void GetSlipDetails2ReturnsOneMatchsLinesInEventOrder()
        {
            var lines = new SlipDetails2().GetSlipDetails2(1001, 2, 3, "101");
            Assert.Equal(new[] { "1", "Over" }, lines.Select(l => l.Outcomes));
            Assert.Equal(new[] { "22:00", "22:30" }, lines.Select(l => l.EventTime));
            Assert.Throws<WebException>(() => new SlipDetails2().GetSlipDetails2(9999, 2, 3, "101"));
        }

        [Fact]
        public void ServicesThatKeepFailingEndTheRetriesWithTheirError()
        {
            // Wait returns false if the retries last beyond 60 s, so the test fails instead of
            // hanging.
            Assert.True(Task.Run(() =>
            {
                Assert.Throws<WebException>(() => new SlipDetails().GetSlipDetails(9999, 2, 3));
                Assert.Throws<WebException>(() => new PayOuts().GetPayOut("1.00", "abc", "T-20", "john", "1", 2, "EUR", "main", 3, 42));
            }).Wait(TimeSpan.FromSeconds(60)));
        }

        [Fact]
        public void ProcessMessageGivesTheTypedMessage()
        {
            var message = new ReportViewerForm1().ProcessMessage(JObject.Parse("{\"command\":\"printslip\",\"slipid\":\"1001\",\"langid\":2,\"timezone\":3}"));
            // JSON numbers for langid and timezone come back as ints, the slip id as a string.
            Assert.Equal(("printslip", "1001", 2, 3), (message.command, message.slipid, message.langid, message.timezone));
        }
    }
}
