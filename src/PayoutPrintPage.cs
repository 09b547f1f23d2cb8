/*
 * Builds the payout receipt as a Telerik report whose left-hand label boxes take their text from
 * the static slipText and whose value boxes bind to fields of what PayOuts.GetPayOut returns. The
 * ten report parameters are handed to GetPayOut by name, so slipText must be assigned before any
 * page is constructed.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace PrintApp
{
    /// <summary>
    /// The payout receipt of the ticket that PayOuts.GetPayOut returns, each value beside its label.
    /// </summary>
    public class PayoutPrintPage : Report
    {
        public static SlipText slipText;

        private PageHeaderSection pageHeaderSection1;
        private DetailSection detail;
        private TextBox titleTextBox;
        private TextBox ticketNumberTextBox;
        private TextBox ticketPasswordTextBox;
        private TextBox amountTextBox;
        private TextBox dateTextBox;
        private TextBox branchTextBox;
        private ObjectDataSource objectDataSource1;

        public PayoutPrintPage()
        {
            // The text boxes are only created inside InitializeComponent, so it must run before
            // their Value is set.
            InitializeComponent();
            this.titleTextBox.Value = slipText.PayoutTitle;
            this.ticketNumberTextBox.Value = slipText.TicketNumber;
            this.ticketPasswordTextBox.Value = slipText.TicketPassword;
            this.amountTextBox.Value = slipText.Amount;
            this.dateTextBox.Value = slipText.Date;
            this.branchTextBox.Value = slipText.Branch;
        }

        private void InitializeComponent()
        {
            this.pageHeaderSection1 = new PageHeaderSection();
            this.detail = new DetailSection();
            this.titleTextBox = new TextBox();
            this.ticketNumberTextBox = new TextBox();
            this.ticketPasswordTextBox = new TextBox();
            this.amountTextBox = new TextBox();
            this.dateTextBox = new TextBox();
            this.branchTextBox = new TextBox();
            this.objectDataSource1 = new ObjectDataSource();
            // 
            // pageHeaderSection1
            // 
            this.pageHeaderSection1.Height = Unit.Cm(1D);
            this.pageHeaderSection1.Items.Add(this.titleTextBox);
            this.pageHeaderSection1.Name = "pageHeaderSection1";
            this.titleTextBox.Location = new PointU(Unit.Cm(0D), Unit.Cm(0D));
            // 
            // detail
            // 
            this.detail.Height = Unit.Cm(3D);
            this.detail.Items.AddRange(new ReportItemBase[] {
                this.ticketNumberTextBox,
                new TextBox { Location = new PointU(Unit.Cm(4D), Unit.Cm(0D)), Value = "=Fields.TicketNumber" },
                this.ticketPasswordTextBox,
                new TextBox { Location = new PointU(Unit.Cm(4D), Unit.Cm(0.6D)), Value = "=Fields.TicketPassword" },
                this.amountTextBox,
                new TextBox { Location = new PointU(Unit.Cm(4D), Unit.Cm(1.2D)), Value = "=Fields.Amount" },
                new TextBox { Location = new PointU(Unit.Cm(6.5D), Unit.Cm(1.2D)), Value = "=Fields.CurrencyCode" },
                this.dateTextBox,
                new TextBox { Location = new PointU(Unit.Cm(4D), Unit.Cm(1.8D)), Value = "=Fields.Date" },
                this.branchTextBox,
                new TextBox { Location = new PointU(Unit.Cm(4D), Unit.Cm(2.4D)), Value = "=Fields.BranchId" }});
            this.detail.Name = "detail";
            this.ticketNumberTextBox.Location = new PointU(Unit.Cm(0D), Unit.Cm(0D));
            this.ticketPasswordTextBox.Location = new PointU(Unit.Cm(0D), Unit.Cm(0.6D));
            this.amountTextBox.Location = new PointU(Unit.Cm(0D), Unit.Cm(1.2D));
            this.dateTextBox.Location = new PointU(Unit.Cm(0D), Unit.Cm(1.8D));
            this.branchTextBox.Location = new PointU(Unit.Cm(0D), Unit.Cm(2.4D));
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataMember = "GetPayOut";
            this.objectDataSource1.DataSource = typeof(PayOuts);
            this.objectDataSource1.Parameters.AddRange(new ObjectDataSourceParameter[] {
                new ObjectDataSourceParameter("Amount", typeof(string), "=Parameters.Amount.Value"),
                new ObjectDataSourceParameter("Token", typeof(string), "=Parameters.Token.Value"),
                new ObjectDataSourceParameter("TerminalId", typeof(string), "=Parameters.TerminalId.Value"),
                new ObjectDataSourceParameter("Username", typeof(string), "=Parameters.Username.Value"),
                new ObjectDataSourceParameter("CurrencyId", typeof(string), "=Parameters.CurrencyId.Value"),
                new ObjectDataSourceParameter("LangId", typeof(int), "=Parameters.LangId.Value"),
                new ObjectDataSourceParameter("CurrencyCode", typeof(string), "=Parameters.CurrencyCode.Value"),
                new ObjectDataSourceParameter("ParentBranchId", typeof(string), "=Parameters.ParentBranchId.Value"),
                new ObjectDataSourceParameter("TimeZone", typeof(int), "=Parameters.TimeZone.Value"),
                new ObjectDataSourceParameter("CustomerId", typeof(long), "=Parameters.CustomerId.Value")});
            // 
            // PayoutPrintPage
            // 
            this.DataSource = this.objectDataSource1;
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.detail });
            this.Name = "PayoutPrintPage";
            foreach (string name in new[] { "Amount", "Token", "TerminalId", "Username", "CurrencyId", "LangId", "CurrencyCode", "ParentBranchId", "TimeZone", "CustomerId" })
                this.ReportParameters.Add(new ReportParameter { Name = name });
        }
    }
}
