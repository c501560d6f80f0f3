/*
 * Builds Visio report pages from the report dataset. For each report row, Generate creates a
 * titled page and reads the objects and then the connectors of every type row under it. It then
 * generates the page and drops the VM legend. ConfigurationReport adds one case: when the
 * dataset's root object has no data, it shows a single placeholder object instead.
 */
using System;
using System.Data;
using DataSets;
using Utilities;
using Visio = Microsoft.Office.Interop.Visio;

namespace VisioReport
{
    class InfrastructureReport : Report<DataSetVi.DataTableReportsRow>
    {
        private DataSetVi mDataSetVi;

        public InfrastructureReport( DataSetVi dsVi)
        {
            mDataSetVi = dsVi;
        }
        /// <summary>
        /// Each connector row goes through the connector creator with the infrastructure VM rules,
        /// and a null result leaves that row off the page. Every row must be a connector row, or
        /// the cast throws.
        /// </summary>
        private void ReadVisioConnectors(DataRow[] rows, ReportPage page)
        {
            foreach(DataRow rw in rows)
            {

                DataSetVi.DataTableConnectorsRow connRow = (DataSetVi.DataTableConnectorsRow)rw;

                var info = DataSetUtils.VisioConnectorInfoCreator.DoWork
                                ( connRow, new DataSetUtils.InfrastructureVMsConnectorCreatorRules(this.mDataSetVi));
                if(info != null)
                    page.AddVisioConnector(info, false);
            }
        }
        /// <summary>
        /// For each type, its objects are read before its connectors.
        /// </summary>
        private void ReadVisioTypeIds( DataSetVi.DataTableTypesRow[] TypeIds, ReportPage page )
        {   
            foreach( DataSetVi.DataTableTypesRow row in TypeIds )
            {
                ReadObjects(page, row);
                ReadConnectors(page, row);
            }
        }

        private void ReadConnectors(ReportPage page, DataSetVi.DataTableTypesRow type_row)
        {
            var connectorRows = type_row.GetChildRows( "DataTableTypes_DataTableConnectors" );
            ReadVisioConnectors(connectorRows, page);
        }

        private static void ReadObjects(ReportPage page, DataSetVi.DataTableTypesRow type_row)
        {
            var child = type_row.GetDataTableObjectsRows();
            DataSetUtils.ReadVisioObjects( child, page );
        }

        private ReportPage CreateReportPage(DataSetVi.DataTableReportsRow report_row)
        {
            ReportPage page = CreateEmptyPage(report_row);
            DataSetVi.DataTableTypesRow[] tyRow = report_row.GetDataTableTypesRows();

            ReadVisioTypeIds(tyRow, page);

            return page;
        }

        protected ReportPage CreateEmptyPage(DataSetVi.DataTableReportsRow rep_row)
        {
            ReportPage page = CreatePage(rep_row.Label);
            // For example, caption Infra and label Hosts give the title "Infra: Hosts".
            page.PageTitle = Engine.VisioReportsConfig.ReportsCaption + ": " + rep_row.Label;
            
            // Network reports always use compact_tree, whatever layout the row names; all other
            // reports take the row's own style.
            if (DataSetUtils.IsNetworkReport(rep_row.ReportId))
            {
                page.LayoutStyle = "compact_tree";
            }
            else
            {
                page.LayoutStyle = rep_row.LayoutStyle;
            }
            return page;
        }

        override protected void Generate(DataSetVi.DataTableReportsRow rep_row)
        {
            ReportPage page = this.CreateReportPage(rep_row);
            page.GenerateReport();
            page.DropVMLegend(true);
        }
    }

    class ConfigurationReport : InfrastructureReport
    {
        private RootObject m_root_obj;

        public ConfigurationReport( DataSetVi dsVi )
            : base( dsVi )
        {
            // The root object is read once here and decides every later Generate call.
            m_root_obj = DataSetUtils.GetRootObjectFromDataSet(dsVi);
        }

        override protected void Generate( DataSetVi.DataTableReportsRow rep_row )
        {
            if (m_root_obj.Type == VIObjectType.vi_NoData)
            {
                ReportPage page = CreateReportUnavailablePage(rep_row);
                if(page == null)
                    throw new InvalidOperationException("page == null");
                page.GenerateReport();
            }
            else
                base.Generate( rep_row );
        }

        /// <summary>
        /// The page holds one NoReport object captioned as unavailable, and no legend is dropped
        /// for it.
        /// </summary>
        private ReportPage CreateReportUnavailablePage( DataSetVi.DataTableReportsRow rep_row )
        {
            ReportPage page = CreateEmptyPage(rep_row);
            VisioObjInfo unavailableReportInfo = new VisioObjInfo("NoReport", "no_report");
            unavailableReportInfo.Caption = "Report isn't available";
            page.AddVisioObjectInfo(unavailableReportInfo);

            return page;
        }
    }
}
