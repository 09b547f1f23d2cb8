/*
 * Defines a report that prints five fields of each row from SlipDetails.GetSlipDetails side by
 * side, passing its three parameters to that method.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace PrintApp
{
    /// <summary>
    /// A plain table of a slip's lines from SlipDetails.GetSlipDetails, with no labels.
    /// </summary>
    public class testtable : Report
    {
        private DetailSection detail;
        private ObjectDataSource objectDataSource1;

        public testtable()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.detail = new DetailSection();
            this.objectDataSource1 = new ObjectDataSource();
            // 
            // detail
            // 
            this.detail.Height = Unit.Cm(0.6D);
            this.detail.Items.AddRange(new ReportItemBase[] {
                new TextBox { Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Value = "=Fields.MatchCode" },
                new TextBox { Location = new PointU(Unit.Cm(1.5D), Unit.Cm(0D)), Value = "=Fields.HomeTeam" },
                new TextBox { Location = new PointU(Unit.Cm(6D), Unit.Cm(0D)), Value = "=Fields.AwayTeam" },
                new TextBox { Location = new PointU(Unit.Cm(10.5D), Unit.Cm(0D)), Value = "=Fields.Outcomes" },
                new TextBox { Location = new PointU(Unit.Cm(13.5D), Unit.Cm(0D)), Value = "=Fields.OddValue" }});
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
            // testtable
            // 
            this.DataSource = this.objectDataSource1;
            this.Items.Add(this.detail);
            this.Name = "testtable";
            foreach (string name in new[] { "SlipId", "LangId", "TimeZone" })
                this.ReportParameters.Add(new ReportParameter { Name = name });
        }
    }
}
