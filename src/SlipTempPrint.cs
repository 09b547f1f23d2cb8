namespace PrintApp
{
    /// <summary>
    /// The temporary slip: SlipPrintPage's parameters, data source and lines under the temporary
    /// slip's title.
    /// </summary>
    public class SlipTempPrint : SlipPrintPage
    {
        public static new SlipText slipText;

        public SlipTempPrint() : base(slipText, slipText.TempSlipTitle)
        {
            this.Name = "SlipTempPrint";
        }
    }
}
