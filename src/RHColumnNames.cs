namespace ExChartRH520
{
    /// <summary>
    /// One row of the data grid; the DataGrid columns of ExChartMain.xaml bind to these properties.
    /// </summary>
    public class RHColumnNames
    {
        public string dGRowNum { get; set; }
        public string dGDate { get; set; }
        public string dGTime { get; set; }
        public string dGTemp { get; set; }
        public string dGDpoint { get; set; }
        public string dGWetBulb { get; set; }
        public string dGMixRat { get; set; }
        public string dGRh { get; set; }
    }
}
