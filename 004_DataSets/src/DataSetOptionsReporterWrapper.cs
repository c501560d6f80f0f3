namespace DataSets
{
    /// <summary>
    /// The report options of one data set as properties, read and written through the
    /// DataSetOptions accessors of its common information table.
    /// </summary>
    public class DataSetOptionsReporterWrapper
    {
        private readonly DataSetVi mDataSet;

        public DataSetOptionsReporterWrapper(DataSetVi dsVi)
        {
            mDataSet = dsVi;
        }

        public bool UseCallouts
        {
            get { return DataSetOptions.GetUseCalloutsFromDatatable(mDataSet); }
            set { DataSetOptions.UseCalloutsToDatatable(mDataSet, value); }
        }

        public string ReportCaption
        {
            get { return DataSetOptions.GetReportCaptionFromDatatable(mDataSet); }
            set { DataSetOptions.ReportCaptionToDatatable(mDataSet, value); }
        }

        public int VisioPaperSize
        {
            get { return DataSetOptions.GetVisioPaperSizeFromDatatable(mDataSet); }
            set { DataSetOptions.VisioPaperSizeToDatatable(mDataSet, value); }
        }
    }
}
