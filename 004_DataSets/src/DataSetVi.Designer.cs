#pragma warning disable 1591

namespace DataSets {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("DataSetVi")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    public partial class DataSetVi : global::System.Data.DataSet {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTableConnectorsRow : global::System.Data.DataRow {

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableObjectsRow DataTableObjectsRow {
                get {
                    return ((DataTableObjectsRow)(this.GetParentRow(this.Table.ParentRelations["DataTableObjects_DataTableConnectors"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["DataTableObjects_DataTableConnectors"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableTypesRow DataTableTypesRow {
                get {
                    return ((DataTableTypesRow)(this.GetParentRow(this.Table.ParentRelations["DataTableTypes_DataTableConnectors"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["DataTableTypes_DataTableConnectors"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsKeyNull() {
                return this.IsNull(this.tableDataTableConnectors.KeyColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetKeyNull() {
                this[this.tableDataTableConnectors.KeyColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsChildKeyNull() {
                return this.IsNull(this.tableDataTableConnectors.ChildKeyColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetChildKeyNull() {
                this[this.tableDataTableConnectors.ChildKeyColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsTypeNull() {
                return this.IsNull(this.tableDataTableConnectors.TypeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetTypeNull() {
                this[this.tableDataTableConnectors.TypeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPurposeNull() {
                return this.IsNull(this.tableDataTableConnectors.PurposeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPurposeNull() {
                this[this.tableDataTableConnectors.PurposeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsColorNull() {
                return this.IsNull(this.tableDataTableConnectors.ColorColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetColorNull() {
                this[this.tableDataTableConnectors.ColorColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableObjectsRow[] GetDataTableObjectsRows() {
                if ((this.Table.ChildRelations["DataTableConnectors_DataTableObjects"] == null)) {
                    return new DataTableObjectsRow[0];
                }
                else {
                    return ((DataTableObjectsRow[])(this.GetChildRows(this.Table.ChildRelations["DataTableConnectors_DataTableObjects"])));
                }
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DataTableTypesRow : global::System.Data.DataRow {
            private DataTableTypesDataTable tableDataTableTypes;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DataTableTypesRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDataTableTypes = ((DataTableTypesDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ReportId {
                get {
                    return ((string)(this[this.tableDataTableTypes.ReportIdColumn]));
                }
                set {
                    this[this.tableDataTableTypes.ReportIdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string TypeId {
                get {
                    try {
                        return ((string)(this[this.tableDataTableTypes.TypeIdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'TypeId\' in table \'DataTableTypes\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableTypes.TypeIdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableReportsRow DataTableReportsRow {
                get {
                    return ((DataTableReportsRow)(this.GetParentRow(this.Table.ParentRelations["DataTableReports_DataTableTypes"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["DataTableReports_DataTableTypes"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsTypeIdNull() {
                return this.IsNull(this.tableDataTableTypes.TypeIdColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetTypeIdNull() {
                this[this.tableDataTableTypes.TypeIdColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableConnectorsRow[] GetDataTableConnectorsRows() {
                if ((this.Table.ChildRelations["DataTableTypes_DataTableConnectors"] == null)) {
                    return new DataTableConnectorsRow[0];
                }
                else {
                    return ((DataTableConnectorsRow[])(this.GetChildRows(this.Table.ChildRelations["DataTableTypes_DataTableConnectors"])));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableObjectsRow[] GetDataTableObjectsRows() {
                if ((this.Table.ChildRelations["DataTableTypes_DataTableObjects"] == null)) {
                    return new DataTableObjectsRow[0];
                }
                else {
                    return ((DataTableObjectsRow[])(this.GetChildRows(this.Table.ChildRelations["DataTableTypes_DataTableObjects"])));
                }
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DataTableReportsRow : global::System.Data.DataRow {
            private DataTableReportsDataTable tableDataTableReports;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DataTableReportsRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDataTableReports = ((DataTableReportsDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ReportId {
                get {
                    return ((string)(this[this.tableDataTableReports.ReportIdColumn]));
                }
                set {
                    this[this.tableDataTableReports.ReportIdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Label {
                get {
                    try {
                        return ((string)(this[this.tableDataTableReports.LabelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Label\' in table \'DataTableReports\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableReports.LabelColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string LayoutStyle {
                get {
                    try {
                        return ((string)(this[this.tableDataTableReports.LayoutStyleColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'LayoutStyle\' in table \'DataTableReports\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableReports.LayoutStyleColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool UseCoefficient {
                get {
                    try {
                        return ((bool)(this[this.tableDataTableReports.UseCoefficientColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'UseCoefficient\' in table \'DataTableReports\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableReports.UseCoefficientColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsLabelNull() {
                return this.IsNull(this.tableDataTableReports.LabelColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetLabelNull() {
                this[this.tableDataTableReports.LabelColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsLayoutStyleNull() {
                return this.IsNull(this.tableDataTableReports.LayoutStyleColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetLayoutStyleNull() {
                this[this.tableDataTableReports.LayoutStyleColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsUseCoefficientNull() {
                return this.IsNull(this.tableDataTableReports.UseCoefficientColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetUseCoefficientNull() {
                this[this.tableDataTableReports.UseCoefficientColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public ConnectorsInReportsRow[] GetConnectorsInReportsRows() {
                if ((this.Table.ChildRelations["DataTableReports_ConnectorsInReports"] == null)) {
                    return new ConnectorsInReportsRow[0];
                }
                else {
                    return ((ConnectorsInReportsRow[])(this.GetChildRows(this.Table.ChildRelations["DataTableReports_ConnectorsInReports"])));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public ObjectsInReportsRow[] GetObjectsInReportsRows() {
                if ((this.Table.ChildRelations["DataTableReports_ObjectsInReports"] == null)) {
                    return new ObjectsInReportsRow[0];
                }
                else {
                    return ((ObjectsInReportsRow[])(this.GetChildRows(this.Table.ChildRelations["DataTableReports_ObjectsInReports"])));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableTypesRow[] GetDataTableTypesRows() {
                if ((this.Table.ChildRelations["DataTableReports_DataTableTypes"] == null)) {
                    return new DataTableTypesRow[0];
                }
                else {
                    return ((DataTableTypesRow[])(this.GetChildRows(this.Table.ChildRelations["DataTableReports_DataTableTypes"])));
                }
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DataTableCommonInformationRow : global::System.Data.DataRow {
            private DataTableCommonInformationDataTable tableDataTableCommonInformation;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DataTableCommonInformationRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDataTableCommonInformation = ((DataTableCommonInformationDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Property {
                get {
                    return ((string)(this[this.tableDataTableCommonInformation.PropertyColumn]));
                }
                set {
                    this[this.tableDataTableCommonInformation.PropertyColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Value {
                get {
                    try {
                        return ((string)(this[this.tableDataTableCommonInformation.ValueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Value\' in table \'DataTableCommonInformation\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableCommonInformation.ValueColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsValueNull() {
                return this.IsNull(this.tableDataTableCommonInformation.ValueColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetValueNull() {
                this[this.tableDataTableCommonInformation.ValueColumn] = global::System.Convert.DBNull;
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DataTableExtendsRow : global::System.Data.DataRow {
            private DataTableExtendsDataTable tableDataTableExtends;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DataTableExtendsRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDataTableExtends = ((DataTableExtendsDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public long Type {
                get {
                    try {
                        return ((long)(this[this.tableDataTableExtends.TypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Type\' in table \'DataTableExtends\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableExtends.TypeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public long Size {
                get {
                    try {
                        return ((long)(this[this.tableDataTableExtends.SizeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Size\' in table \'DataTableExtends\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableExtends.SizeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ReportId {
                get {
                    try {
                        return ((string)(this[this.tableDataTableExtends.ReportIdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ReportId\' in table \'DataTableExtends\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableExtends.ReportIdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Name {
                get {
                    try {
                        return ((string)(this[this.tableDataTableExtends.NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Name\' in table \'DataTableExtends\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableExtends.NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsTypeNull() {
                return this.IsNull(this.tableDataTableExtends.TypeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetTypeNull() {
                this[this.tableDataTableExtends.TypeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsSizeNull() {
                return this.IsNull(this.tableDataTableExtends.SizeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetSizeNull() {
                this[this.tableDataTableExtends.SizeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsReportIdNull() {
                return this.IsNull(this.tableDataTableExtends.ReportIdColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetReportIdNull() {
                this[this.tableDataTableExtends.ReportIdColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsNameNull() {
                return this.IsNull(this.tableDataTableExtends.NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetNameNull() {
                this[this.tableDataTableExtends.NameColumn] = global::System.Convert.DBNull;
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DataTableObjectsHistoryRow : global::System.Data.DataRow {
            private DataTableObjectsHistoryDataTable tableDataTableObjectsHistory;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DataTableObjectsHistoryRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDataTableObjectsHistory = ((DataTableObjectsHistoryDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ID {
                get {
                    try {
                        return ((int)(this[this.tableDataTableObjectsHistory.IDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ID\' in table \'DataTableObjectsHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableObjectsHistory.IDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ObjectKey {
                get {
                    try {
                        return ((string)(this[this.tableDataTableObjectsHistory.ObjectKeyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ObjectKey\' in table \'DataTableObjectsHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableObjectsHistory.ObjectKeyColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Type {
                get {
                    try {
                        return ((string)(this[this.tableDataTableObjectsHistory.TypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Type\' in table \'DataTableObjectsHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableObjectsHistory.TypeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int CreationID {
                get {
                    try {
                        return ((int)(this[this.tableDataTableObjectsHistory.CreationIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'CreationID\' in table \'DataTableObjectsHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableObjectsHistory.CreationIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int DeletionID {
                get {
                    try {
                        return ((int)(this[this.tableDataTableObjectsHistory.DeletionIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'DeletionID\' in table \'DataTableObjectsHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableObjectsHistory.DeletionIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Name {
                get {
                    try {
                        return ((string)(this[this.tableDataTableObjectsHistory.NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Name\' in table \'DataTableObjectsHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableObjectsHistory.NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableDatesRow DataTableDatesRowByDataTableDates_DataTableObjectsHistory1 {
                get {
                    return ((DataTableDatesRow)(this.GetParentRow(this.Table.ParentRelations["DataTableDates_DataTableObjectsHistory1"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["DataTableDates_DataTableObjectsHistory1"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableDatesRow DataTableDatesRowByDataTableDates_DataTableObjectsHistory {
                get {
                    return ((DataTableDatesRow)(this.GetParentRow(this.Table.ParentRelations["DataTableDates_DataTableObjectsHistory"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["DataTableDates_DataTableObjectsHistory"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsIDNull() {
                return this.IsNull(this.tableDataTableObjectsHistory.IDColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetIDNull() {
                this[this.tableDataTableObjectsHistory.IDColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsObjectKeyNull() {
                return this.IsNull(this.tableDataTableObjectsHistory.ObjectKeyColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetObjectKeyNull() {
                this[this.tableDataTableObjectsHistory.ObjectKeyColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsTypeNull() {
                return this.IsNull(this.tableDataTableObjectsHistory.TypeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetTypeNull() {
                this[this.tableDataTableObjectsHistory.TypeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCreationIDNull() {
                return this.IsNull(this.tableDataTableObjectsHistory.CreationIDColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCreationIDNull() {
                this[this.tableDataTableObjectsHistory.CreationIDColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDeletionIDNull() {
                return this.IsNull(this.tableDataTableObjectsHistory.DeletionIDColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDeletionIDNull() {
                this[this.tableDataTableObjectsHistory.DeletionIDColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsNameNull() {
                return this.IsNull(this.tableDataTableObjectsHistory.NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetNameNull() {
                this[this.tableDataTableObjectsHistory.NameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTablePropertiesHistoryRow[] GetDataTablePropertiesHistoryRows() {
                if ((this.Table.ChildRelations["DataTableObjectsHistory_DataTablePropertiesHistory"] == null)) {
                    return new DataTablePropertiesHistoryRow[0];
                }
                else {
                    return ((DataTablePropertiesHistoryRow[])(this.GetChildRows(this.Table.ChildRelations["DataTableObjectsHistory_DataTablePropertiesHistory"])));
                }
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTablePropertiesHistoryRow : global::System.Data.DataRow {
            private DataTablePropertiesHistoryDataTable tableDataTablePropertiesHistory;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DataTablePropertiesHistoryRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDataTablePropertiesHistory = ((DataTablePropertiesHistoryDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ID {
                get {
                    try {
                        return ((int)(this[this.tableDataTablePropertiesHistory.IDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ID\' in table \'DataTablePropertiesHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTablePropertiesHistory.IDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ObjectID {
                get {
                    try {
                        return ((int)(this[this.tableDataTablePropertiesHistory.ObjectIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ObjectID\' in table \'DataTablePropertiesHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTablePropertiesHistory.ObjectIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string PropKey {
                get {
                    try {
                        return ((string)(this[this.tableDataTablePropertiesHistory.PropKeyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'PropKey\' in table \'DataTablePropertiesHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTablePropertiesHistory.PropKeyColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int CreationID {
                get {
                    try {
                        return ((int)(this[this.tableDataTablePropertiesHistory.CreationIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'CreationID\' in table \'DataTablePropertiesHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTablePropertiesHistory.CreationIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ModificationID {
                get {
                    try {
                        return ((int)(this[this.tableDataTablePropertiesHistory.ModificationIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ModificationID\' in table \'DataTablePropertiesHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTablePropertiesHistory.ModificationIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDeleted {
                get {
                    try {
                        return ((bool)(this[this.tableDataTablePropertiesHistory.IsDeletedColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'IsDeleted\' in table \'DataTablePropertiesHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTablePropertiesHistory.IsDeletedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int PropertyID {
                get {
                    try {
                        return ((int)(this[this.tableDataTablePropertiesHistory.PropertyIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'PropertyID\' in table \'DataTablePropertiesHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTablePropertiesHistory.PropertyIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ReportName {
                get {
                    try {
                        return ((string)(this[this.tableDataTablePropertiesHistory.ReportNameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ReportName\' in table \'DataTablePropertiesHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTablePropertiesHistory.ReportNameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ReportNameSuffix {
                get {
                    try {
                        return ((string)(this[this.tableDataTablePropertiesHistory.ReportNameSuffixColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ReportNameSuffix\' in table \'DataTablePropertiesHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTablePropertiesHistory.ReportNameSuffixColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Value {
                get {
                    try {
                        return ((string)(this[this.tableDataTablePropertiesHistory.ValueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Value\' in table \'DataTablePropertiesHistory\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTablePropertiesHistory.ValueColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableDatesRow DataTableDatesRowByDataTableDates_DataTablePropertiesHistory {
                get {
                    return ((DataTableDatesRow)(this.GetParentRow(this.Table.ParentRelations["DataTableDates_DataTablePropertiesHistory"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["DataTableDates_DataTablePropertiesHistory"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableObjectsHistoryRow DataTableObjectsHistoryRow {
                get {
                    return ((DataTableObjectsHistoryRow)(this.GetParentRow(this.Table.ParentRelations["DataTableObjectsHistory_DataTablePropertiesHistory"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["DataTableObjectsHistory_DataTablePropertiesHistory"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataTableDatesRow DataTableDatesRowByDataTableDates_DataTablePropertiesHistory1 {
                get {
                    return ((DataTableDatesRow)(this.GetParentRow(this.Table.ParentRelations["DataTableDates_DataTablePropertiesHistory1"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["DataTableDates_DataTablePropertiesHistory1"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsIDNull() {
                return this.IsNull(this.tableDataTablePropertiesHistory.IDColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetIDNull() {
                this[this.tableDataTablePropertiesHistory.IDColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsObjectIDNull() {
                return this.IsNull(this.tableDataTablePropertiesHistory.ObjectIDColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetObjectIDNull() {
                this[this.tableDataTablePropertiesHistory.ObjectIDColumn] = global::System.Convert.DBNull;
            }
        }
    }
}

#pragma warning restore 1591
