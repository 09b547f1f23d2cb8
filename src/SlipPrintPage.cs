/*
 * Builds the bet slip report, with labels from a SlipText beside the SlipId and TerminalId report
 * parameters in the header, and one detail band per row of SlipDetails.GetSlipDetails.
 * GetSlipDetails gets only SlipId, LangId and TimeZone, so TerminalId reaches the page through the
 * header alone.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace PrintApp
{
    /// <summary>
    /// The full bet slip: a header with its labels, the slip id and the terminal id, then one line
    /// per slip line from SlipDetails.GetSlipDetails.
    /// </summary>
    public class SlipPrintPage : Report
    {
        public static SlipText slipText;

        private PageHeaderSection pageHeaderSection1;
        private DetailSection detail;
        private TextBox titleTextBox;
        private TextBox slipNoTextBox;
        private TextBox terminalTextBox;
        private ObjectDataSource objectDataSource1;

        /// <summary>
        /// The static slipText is read in the constructor initializer, so it must already hold its
        /// labels when this runs.
        /// </summary>
        public SlipPrintPage() : this(slipText, slipText.SlipTitle)
        {
        }

        /// <summary>
        /// SlipTempPrint shares this layout, with its own SlipText and title.
        /// </summary>
        protected SlipPrintPage(SlipText text, string title)
        {
            InitializeComponent();
            this.titleTextBox.Value = title;
            this.slipNoTextBox.Value = text.SlipNo;
            this.terminalTextBox.Value = text.Terminal;
        }

        private void InitializeComponent()
        {
            this.pageHeaderSection1 = new PageHeaderSection();
            this.detail = new DetailSection();
            this.titleTextBox = new TextBox();
            this.slipNoTextBox = new TextBox();
            this.terminalTextBox = new TextBox();
            this.objectDataSource1 = new ObjectDataSource();
            // 
            // pageHeaderSection1
            // 
            this.pageHeaderSection1.Height = Unit.Cm(2.5D);
            this.pageHeaderSection1.Items.AddRange(new ReportItemBase[] {
                this.titleTextBox,
                this.slipNoTextBox,
                new TextBox { Location = new PointU(Unit.Cm(3D), Unit.Cm(0.7D)), Value = "=Parameters.SlipId.Value" },
                this.terminalTextBox,
                new TextBox { Location = new PointU(Unit.Cm(3D), Unit.Cm(1.4D)), Value = "=Parameters.TerminalId.Value" }});
            this.pageHeaderSection1.Name = "pageHeaderSection1";
            this.titleTextBox.Location = new PointU(Unit.Cm(0D), Unit.Cm(0D));
            this.slipNoTextBox.Location = new PointU(Unit.Cm(0D), Unit.Cm(0.7D));
            this.terminalTextBox.Location = new PointU(Unit.Cm(0D), Unit.Cm(1.4D));
            // 
            // detail
            // 
            this.detail.Height = Unit.Cm(1.2D);
            this.detail.Items.AddRange(new ReportItemBase[] {
                new TextBox { Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Value = "=Fields.EventDay" },
                new TextBox { Location = new PointU(Unit.Cm(1.5D), Unit.Cm(0D)), Value = "=Fields.EventTime" },
                new TextBox { Location = new PointU(Unit.Cm(3D), Unit.Cm(0D)), Value = "=Fields.MatchCode" },
                new TextBox { Location = new PointU(Unit.Cm(4.5D), Unit.Cm(0D)), Value = "=Fields.HomeTeam" },
                new TextBox { Location = new PointU(Unit.Cm(9D), Unit.Cm(0D)), Value = "=Fields.AwayTeam" },
                new TextBox { Location = new PointU(Unit.Cm(4.5D), Unit.Cm(0.5D)), Value = "=Fields.OddsType" },
                new TextBox { Location = new PointU(Unit.Cm(9D), Unit.Cm(0.5D)), Value = "=Fields.Outcomes" },
                new TextBox { Location = new PointU(Unit.Cm(13.5D), Unit.Cm(0.5D)), Value = "=Fields.OddValue" }});
            this.detail.Name = "detail";
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataMember = "GetSlipDetails";
            this.objectDataSource1.DataSource = typeof(SlipDetails);
            this.objectDataSource1.Parameters.AddRange(new ObjectDataSourceParameter[] {
                new ObjectDataSourceParameter("SlipId", typeof(long), "=Parameters.SlipId.Value"),
                new ObjectDataSourceParameter("LangId", typeof(int), "=Parameters.LangId.Value"),
                new ObjectDataSourceParameter("TimeZone", typeof(int), "=Parameters.TimeZone.Value")});
            // 
            // SlipPrintPage
            // 
            this.DataSource = this.objectDataSource1;
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.detail });
            this.Name = "SlipPrintPage";
            foreach (string name in new[] { "SlipId", "LangId", "TimeZone", "TerminalId" })
                this.ReportParameters.Add(new ReportParameter { Name = name });
        }
    }
}
