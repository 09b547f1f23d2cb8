namespace PrintApp
{
    /// <summary>
    /// Label texts of the receipts, as the SlipTextUrl service returns them. The property names
    /// must match the JSON keys for deserialization to fill them.
    /// </summary>
    public class SlipText
    {
        public string SlipTitle { get; set; }
        public string TempSlipTitle { get; set; }
        public string SlipNo { get; set; }
        public string Terminal { get; set; }
        public string PayoutTitle { get; set; }
        public string TicketNumber { get; set; }
        public string TicketPassword { get; set; }
        public string Amount { get; set; }
        public string Date { get; set; }
        public string Branch { get; set; }
    }
}
