/*
 * Typed row classes for several tables of the DataSetVi data set, each wrapping a
 * System.Data.DataRow so callers read and write cells as int, string, bool or DateTime instead of
 * object. The row classes that have a constructor here cast their owning table to its typed table
 * class once and keep it in a field. Their accessors then reach each cell through a column object
 * held by that table. Column getters, except DataTableDatesRow.ID, turn the InvalidCastException
 * raised on a DBNull cell into a StrongTypingException, so callers should test the matching
 * IsXNull method first, and clear a cell with SetXNull. Relation helpers look up parent or child
 * rows by relation name, and the child helpers return an empty array, not null, when the table
 * lacks that relation.
 */
namespace DataSets {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DataSetVi : global::System.Data.DataSet {
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class DataTablePropertiesHistoryRow : global::System.Data.DataRow {

            /// <summary>
            /// Returns true when the PropKey cell holds DBNull; the check goes through the column
            /// object held by tableDataTablePropertiesHistory, so no column-name lookup happens on
            /// each call.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPropKeyNull() {
                return this.IsNull(this.tableDataTablePropertiesHistory.PropKeyColumn);
            }
            
            /// <summary>
            /// Stores Convert.DBNull, which is DBNull.Value, so IsPropKeyNull returns true
            /// afterwards; if the column does not allow nulls, the DataRow indexer throws
            /// NoNullAllowedException and the cell keeps its old value.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPropKeyNull() {
                this[this.tableDataTablePropertiesHistory.PropKeyColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for CreationID; it reports only whether the cell is DBNull, so a stored
            /// value of zero or any other number gives false.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCreationIDNull() {
                return this.IsNull(this.tableDataTablePropertiesHistory.CreationIDColumn);
            }
            
            /// <summary>
            /// Clears CreationID to DBNull; the assignment goes through the DataRow indexer, so the
            /// table's ColumnChanging and ColumnChanged events fire just as for any other write.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCreationIDNull() {
                this[this.tableDataTablePropertiesHistory.CreationIDColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for ModificationID, read in the row's default version, so during an edit
            /// it sees the proposed value rather than the last accepted one.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsModificationIDNull() {
                return this.IsNull(this.tableDataTablePropertiesHistory.ModificationIDColumn);
            }
            
            /// <summary>
            /// Marks ModificationID as DBNull; on a row that was already accepted, this changes its
            /// RowState to Modified until AcceptChanges or RejectChanges runs.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetModificationIDNull() {
                this[this.tableDataTablePropertiesHistory.ModificationIDColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Tests the IsDeleted cell for DBNull only, not for its value: a cell holding false
            /// also returns false here, so null and false stay distinguishable.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsIsDeletedNull() {
                return this.IsNull(this.tableDataTablePropertiesHistory.IsDeletedColumn);
            }
            
            /// <summary>
            /// Puts DBNull into the IsDeleted cell, which leaves the flag without a value instead
            /// of setting it to false.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetIsDeletedNull() {
                this[this.tableDataTablePropertiesHistory.IsDeletedColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for PropertyID; for example, a row added with no PropertyID value and no
            /// column default reads as DBNull, so this returns true.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPropertyIDNull() {
                return this.IsNull(this.tableDataTablePropertiesHistory.PropertyIDColumn);
            }
            
            /// <summary>
            /// Clears PropertyID; once the cell is DBNull, IsPropertyIDNull returns true until a
            /// non-null value is written.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPropertyIDNull() {
                this[this.tableDataTablePropertiesHistory.PropertyIDColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for ReportName, checked through the cached column rather than by name.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsReportNameNull() {
                return this.IsNull(this.tableDataTablePropertiesHistory.ReportNameColumn);
            }
            
            /// <summary>
            /// Sets ReportName to DBNull, so IsReportNameNull reports true afterwards.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetReportNameNull() {
                this[this.tableDataTablePropertiesHistory.ReportNameColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for ReportNameSuffix; it is independent of ReportName, so either cell can
            /// be null while the other holds a value.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsReportNameSuffixNull() {
                return this.IsNull(this.tableDataTablePropertiesHistory.ReportNameSuffixColumn);
            }
            
            /// <summary>
            /// Clears only ReportNameSuffix; ReportName and the other cells of the row are left as
            /// they are.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetReportNameSuffixNull() {
                this[this.tableDataTablePropertiesHistory.ReportNameSuffixColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for the Value column; this is a column of the row named Value, unrelated
            /// to any indexer or boxed value of the DataRow itself.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsValueNull() {
                return this.IsNull(this.tableDataTablePropertiesHistory.ValueColumn);
            }
            
            /// <summary>
            /// Writes DBNull into the Value column; as with every SetXNull here, a column that
            /// disallows nulls makes this throw instead.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetValueNull() {
                this[this.tableDataTablePropertiesHistory.ValueColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DataTableDatesRow : global::System.Data.DataRow {
            
            /// <summary>
            /// Owning table kept with its typed class, so the accessors reach IDColumn and
            /// DateColumn as members instead of casting this.Table on every read or write.
            /// </summary>
            private DataSetVi.DataTableDatesDataTable tableDataTableDates;

            /// <summary>
            /// Internal, and DataRowBuilder cannot be built outside System.Data, so instances arise
            /// from the table's row creation paths, not from a direct new in calling code.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DataTableDatesRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                // Casts once at construction; if the builder's table were of another class, this
                // cast would throw InvalidCastException and no row object would be made.
                this.tableDataTableDates = ((DataSetVi.DataTableDatesDataTable)(this.Table));
            }
            
            /// <summary>
            /// ID has no try/catch, unlike the other column getters: a DBNull cell makes the
            /// unboxing cast throw a bare InvalidCastException rather than a StrongTypingException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ID {
                get {
                    return ((int)(this[this.tableDataTableDates.IDColumn]));
                }
                set {
                    // Boxes the int into the cell through the DataRow indexer, which raises the
                    // table's column change events before and after the store.
                    this[this.tableDataTableDates.IDColumn] = value;
                }
            }
            
            /// <summary>
            /// Reads Date as a DateTime by unboxing; a DBNull cell cannot unbox, so the catch turns
            /// that failure into a StrongTypingException naming the column and table.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime Date {
                get {
                    // Only InvalidCastException is translated; other failures, such as
                    // DeletedRowInaccessibleException when reading a deleted row, pass through
                    // unchanged.
                    try {
                        return ((global::System.DateTime)(this[this.tableDataTableDates.DateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        // The original InvalidCastException is kept as the inner exception, so its
                        // stack trace stays available to whoever catches the
                        // StrongTypingException.
                        throw new global::System.Data.StrongTypingException("The value for column \'Date\' in table \'DataTableDates\' is DBNull.", e);
                    }
                }
                set {
                    // A DateTime can never be null, so this setter always stores a real date;
                    // SetDateNull below is the only way to empty the cell through this class.
                    this[this.tableDataTableDates.DateColumn] = value;
                }
            }
            
            /// <summary>
            /// Call before reading Date when the cell may be empty; for example, with a DBNull cell
            /// this returns true and reading Date would throw.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDateNull() {
                return this.IsNull(this.tableDataTableDates.DateColumn);
            }
            
            /// <summary>
            /// Empties the Date cell; a later read of Date then throws StrongTypingException until
            /// a new date is assigned.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDateNull() {
                this[this.tableDataTableDates.DateColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Finds the relation by name on every call; when the table has no child relation of
            /// that name the collection indexer yields null and an empty array is returned, so
            /// callers can loop without a null check.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataSetVi.DataTableObjectsHistoryRow[] GetDataTableObjectsHistoryRowsByDataTableDates_DataTableObjectsHistory1() {
                if ((this.Table.ChildRelations["DataTableDates_DataTableObjectsHistory1"] == null)) {
                    return new DataTableObjectsHistoryRow[0];
                }
                else {
                    // GetChildRows returns child rows whose key values match this row's under the
                    // default row version; the array cast needs the returned array to be of
                    // DataTableObjectsHistoryRow type, otherwise it throws InvalidCastException.
                    return ((DataSetVi.DataTableObjectsHistoryRow[])(base.GetChildRows(this.Table.ChildRelations["DataTableDates_DataTableObjectsHistory1"])));
                }
            }
            
            /// <summary>
            /// Same child table as the previous method but through a different relation name; each
            /// relation matches on its own key columns, so a child row appears here only when it
            /// matches under this relation.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataSetVi.DataTableObjectsHistoryRow[] GetDataTableObjectsHistoryRowsByDataTableDates_DataTableObjectsHistory() {
                if ((this.Table.ChildRelations["DataTableDates_DataTableObjectsHistory"] == null)) {
                    return new DataTableObjectsHistoryRow[0];
                }
                else {
                    return ((DataSetVi.DataTableObjectsHistoryRow[])(base.GetChildRows(this.Table.ChildRelations["DataTableDates_DataTableObjectsHistory"])));
                }
            }
            
            /// <summary>
            /// Children in the properties history table under
            /// DataTableDates_DataTablePropertiesHistory; with that relation missing the result is
            /// a zero-length array, and with no matching children GetChildRows also yields an empty
            /// array.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

            public DataSetVi.DataTablePropertiesHistoryRow[] GetDataTablePropertiesHistoryRowsByDataTableDates_DataTablePropertiesHistory() {
                if ((this.Table.ChildRelations["DataTableDates_DataTablePropertiesHistory"] == null)) {
                    return new DataTablePropertiesHistoryRow[0];
                }
                else {
                    return ((DataSetVi.DataTablePropertiesHistoryRow[])(base.GetChildRows(this.Table.ChildRelations["DataTableDates_DataTablePropertiesHistory"])));
                }
            }
            
            /// <summary>
            /// Second route to properties history rows, by relation
            /// DataTableDates_DataTablePropertiesHistory1; its result can differ from the method
            /// above since it follows a separate relation.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

            public DataSetVi.DataTablePropertiesHistoryRow[] GetDataTablePropertiesHistoryRowsByDataTableDates_DataTablePropertiesHistory1() {
                if ((this.Table.ChildRelations["DataTableDates_DataTablePropertiesHistory1"] == null)) {
                    return new DataTablePropertiesHistoryRow[0];
                }
                else {
                    return ((DataSetVi.DataTablePropertiesHistoryRow[])(base.GetChildRows(this.Table.ChildRelations["DataTableDates_DataTablePropertiesHistory1"])));
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class ObjectsInReportsRow : global::System.Data.DataRow {
            
            /// <summary>
            /// Typed table behind this row, set once in the constructor and used by every column
            /// accessor below.
            /// </summary>
            private DataSetVi.ObjectsInReportsDataTable tableObjectsInReports;
            
            /// <summary>
            /// Rows come from the table's builder; the cast below fixes the table class for the
            /// row's whole life.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ObjectsInReportsRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableObjectsInReports = ((DataSetVi.ObjectsInReportsDataTable)(this.Table));
            }
            
            /// <summary>
            /// A DBNull cell is not a string, so the (string) cast throws InvalidCastException,
            /// which is rethrown as StrongTypingException; check IsReportIDNull first when the cell
            /// may be empty.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

            public string ReportID {
                get {
                    try {
                        return ((string)(this[this.tableObjectsInReports.ReportIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ReportID\' in table \'ObjectsInReports\' is DBNull.", e);
                    }
                }
                set {
                    // Assigning null here stores null into the DataRow indexer; the column then
                    // holds DBNull, as the DataRow indexer treats a null value as DBNull.
                    this[this.tableObjectsInReports.ReportIDColumn] = value;
                }
            }
            
            /// <summary>
            /// ObjectType is a string in this table, while DataTableObjectTypeSummaryRow.ObjectType
            /// is an int, so values compared across the two tables need conversion.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ObjectType {
                get {
                    try {
                        return ((string)(this[this.tableObjectsInReports.ObjectTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ObjectType\' in table \'ObjectsInReports\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectsInReports.ObjectTypeColumn] = value;
                }
            }
            
            /// <summary>
            /// Returns the parent report row under relation DataTableReports_ObjectsInReports, or
            /// null when no parent row has matching key values; the cast assumes the parent table
            /// produces DataTableReportsRow objects.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataSetVi.DataTableReportsRow DataTableReportsRow {
                get {
                    return ((DataSetVi.DataTableReportsRow)(this.GetParentRow(this.Table.ParentRelations["DataTableReports_ObjectsInReports"])));
                }
                // SetParentRow copies the given parent's key values into this row's key columns of
                // that relation, so those cells of this row change as a side effect of the
                // assignment.
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["DataTableReports_ObjectsInReports"]);
                }
            }
            
            /// <summary>
            /// Null test for ReportID, read from the cell directly rather than through the ReportID
            /// property, so it never throws on an empty cell.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsReportIDNull() {
                return this.IsNull(this.tableObjectsInReports.ReportIDColumn);
            }
            
            /// <summary>
            /// Clears ReportID; if this column takes part in the report relation, the row then has
            /// no matching parent and DataTableReportsRow returns null.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetReportIDNull() {
                this[this.tableObjectsInReports.ReportIDColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for the string ObjectType cell of this table.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsObjectTypeNull() {
                return this.IsNull(this.tableObjectsInReports.ObjectTypeColumn);
            }
            
            /// <summary>
            /// Empties ObjectType; reading the ObjectType property afterwards throws
            /// StrongTypingException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetObjectTypeNull() {
                this[this.tableObjectsInReports.ObjectTypeColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Here this row is the parent: children come from relation
            /// ObjectsInReports_DataTableObjects, and a table without that relation yields an empty
            /// array, never null.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

            public DataSetVi.DataTableObjectsRow[] GetDataTableObjectsRows() {
                if ((this.Table.ChildRelations["ObjectsInReports_DataTableObjects"] == null)) {
                    return new DataTableObjectsRow[0];
                }
                else {
                    return ((DataSetVi.DataTableObjectsRow[])(base.GetChildRows(this.Table.ChildRelations["ObjectsInReports_DataTableObjects"])));
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class ConnectorsInReportsRow : global::System.Data.DataRow {
            
            /// <summary>
            /// Typed table for connector rows, cached so that the four column accessors and their
            /// null helpers avoid repeated casts.
            /// </summary>
            private DataSetVi.ConnectorsInReportsDataTable tableConnectorsInReports;
            
            /// <summary>
            /// Same construction pattern as the other rows: the DataRowBuilder supplies the table,
            /// and the cast to ConnectorsInReportsDataTable is kept in the field.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ConnectorsInReportsRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableConnectorsInReports = ((DataSetVi.ConnectorsInReportsDataTable)(this.Table));
            }
            
            /// <summary>
            /// Reads ReportID as a string; a DBNull cell surfaces as StrongTypingException, not as
            /// null.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

            public string ReportID {
                get {
                    try {
                        return ((string)(this[this.tableConnectorsInReports.ReportIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ReportID\' in table \'ConnectorsInReports\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableConnectorsInReports.ReportIDColumn] = value;
                }
            }
            
            /// <summary>
            /// ParentObjectType is a string here, while ChainRow.ParentType is an int; the two are
            /// not interchangeable without conversion.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ParentObjectType {
                get {
                    try {
                        return ((string)(this[this.tableConnectorsInReports.ParentObjectTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ParentObjectType\' in table \'ConnectorsInReports\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableConnectorsInReports.ParentObjectTypeColumn] = value;
                }
            }
            
            /// <summary>
            /// ChildObjectType string getter, with the same DBNull rule: test IsChildObjectTypeNull
            /// before reading if the cell may be empty.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

            public string ChildObjectType {
                get {
                    try {
                        return ((string)(this[this.tableConnectorsInReports.ChildObjectTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ChildObjectType\' in table \'ConnectorsInReports\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableConnectorsInReports.ChildObjectTypeColumn] = value;
                }
            }
            
            /// <summary>
            /// Color is read by unboxing an int; since a DBNull cell throws instead of yielding a
            /// default, a returned zero always means a stored zero.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

            public int Color {
                get {
                    try {
                        return ((int)(this[this.tableConnectorsInReports.ColorColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Color\' in table \'ConnectorsInReports\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableConnectorsInReports.ColorColumn] = value;
                }
            }
            
            /// <summary>
            /// Parent report row through relation DataTableReports_ConnectorsInReports; this is a
            /// separate relation from the one ObjectsInReportsRow uses, so the two row kinds link
            /// to reports independently.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DataSetVi.DataTableReportsRow DataTableReportsRow {
                get {
                    return ((DataSetVi.DataTableReportsRow)(this.GetParentRow(this.Table.ParentRelations["DataTableReports_ConnectorsInReports"])));
                }
                // Assigning a report row copies its key values into this row's columns of that
                // relation; both the relation lookup and the copy happen on each set.
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["DataTableReports_ConnectorsInReports"]);
                }
            }
            
            /// <summary>
            /// Null test for ReportID of a connector row, safe to call on any cell content.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsReportIDNull() {
                return this.IsNull(this.tableConnectorsInReports.ReportIDColumn);
            }
            
            /// <summary>
            /// Clears ReportID; a later read of ReportID throws until a value is written again.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetReportIDNull() {
                this[this.tableConnectorsInReports.ReportIDColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for ParentObjectType.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsParentObjectTypeNull() {
                return this.IsNull(this.tableConnectorsInReports.ParentObjectTypeColumn);
            }
            
            /// <summary>
            /// Sets ParentObjectType to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetParentObjectTypeNull() {
                this[this.tableConnectorsInReports.ParentObjectTypeColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for ChildObjectType, independent of ParentObjectType.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsChildObjectTypeNull() {
                return this.IsNull(this.tableConnectorsInReports.ChildObjectTypeColumn);
            }
            
            /// <summary>
            /// Sets ChildObjectType to DBNull without touching ParentObjectType.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetChildObjectTypeNull() {
                this[this.tableConnectorsInReports.ChildObjectTypeColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for Color; for example, a cell written with SetColorNull returns true
            /// here, while one written with Color = 0 returns false.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsColorNull() {
                return this.IsNull(this.tableConnectorsInReports.ColorColumn);
            }
            
            /// <summary>
            /// Empties Color so that IsColorNull becomes true; the int property cannot express this
            /// itself.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetColorNull() {
                this[this.tableConnectorsInReports.ColorColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DataTableObjectTypeSummaryRow : global::System.Data.DataRow {
            
            /// <summary>
            /// Typed summary table for this row, cast once in the constructor.
            /// </summary>
            private DataSetVi.DataTableObjectTypeSummaryDataTable tableDataTableObjectTypeSummary;
            
            /// <summary>
            /// Keeps the DataRowBuilder pattern of the other rows; the cast fixes the owning table
            /// class.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DataTableObjectTypeSummaryRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDataTableObjectTypeSummary = ((DataSetVi.DataTableObjectTypeSummaryDataTable)(this.Table));
            }
            
            /// <summary>
            /// RootKey string getter; a DBNull cell becomes StrongTypingException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RootKey {
                get {
                    try {
                        return ((string)(this[this.tableDataTableObjectTypeSummary.RootKeyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RootKey\' in table \'DataTableObjectTypeSummary\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableObjectTypeSummary.RootKeyColumn] = value;
                }
            }
            
            /// <summary>
            /// RootName string getter with the same DBNull rule as RootKey; the two cells are read
            /// and nulled independently.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RootName {
                get {
                    try {
                        return ((string)(this[this.tableDataTableObjectTypeSummary.RootNameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RootName\' in table \'DataTableObjectTypeSummary\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableObjectTypeSummary.RootNameColumn] = value;
                }
            }
            
            /// <summary>
            /// Here ObjectType is an int column, unboxed on read; a DBNull cell fails the unboxing
            /// and is rethrown as StrongTypingException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ObjectType {
                get {
                    try {
                        return ((int)(this[this.tableDataTableObjectTypeSummary.ObjectTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ObjectType\' in table \'DataTableObjectTypeSummary\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableObjectTypeSummary.ObjectTypeColumn] = value;
                }
            }
            
            /// <summary>
            /// Count is a column of this row, not a count of rows or cells; unboxing fails on
            /// DBNull, so test IsCountNull first when the cell may be empty.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    try {
                        return ((int)(this[this.tableDataTableObjectTypeSummary.CountColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Count\' in table \'DataTableObjectTypeSummary\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableObjectTypeSummary.CountColumn] = value;
                }
            }
            
            /// <summary>
            /// Null test for RootKey.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRootKeyNull() {
                return this.IsNull(this.tableDataTableObjectTypeSummary.RootKeyColumn);
            }
            
            /// <summary>
            /// Sets RootKey to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRootKeyNull() {
                this[this.tableDataTableObjectTypeSummary.RootKeyColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for RootName.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRootNameNull() {
                return this.IsNull(this.tableDataTableObjectTypeSummary.RootNameColumn);
            }
            
            /// <summary>
            /// Sets RootName to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRootNameNull() {
                this[this.tableDataTableObjectTypeSummary.RootNameColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for the int ObjectType cell.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsObjectTypeNull() {
                return this.IsNull(this.tableDataTableObjectTypeSummary.ObjectTypeColumn);
            }
            
            /// <summary>
            /// Sets ObjectType to DBNull; the int property can then no longer be read without an
            /// exception.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetObjectTypeNull() {
                this[this.tableDataTableObjectTypeSummary.ObjectTypeColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for Count; it tells an empty cell apart from a stored count of zero.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCountNull() {
                return this.IsNull(this.tableDataTableObjectTypeSummary.CountColumn);
            }
            
            /// <summary>
            /// Empties Count, which differs from assigning Count = 0.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCountNull() {
                this[this.tableDataTableObjectTypeSummary.CountColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class ObjectAuditRow : global::System.Data.DataRow {
            
            /// <summary>
            /// Typed audit table, cached for the nine column accessors below.
            /// </summary>
            private DataSetVi.ObjectAuditDataTable tableObjectAudit;
            
            /// <summary>
            /// Row constructor: casts the builder's table to ObjectAuditDataTable and keeps it.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ObjectAuditRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableObjectAudit = ((DataSetVi.ObjectAuditDataTable)(this.Table));
            }
            
            /// <summary>
            /// Name string getter; DBNull is reported as StrongTypingException naming column Name
            /// and table ObjectAudit.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Name {
                get {
                    try {
                        return ((string)(this[this.tableObjectAudit.NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Name\' in table \'ObjectAudit\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAudit.NameColumn] = value;
                }
            }
            
            /// <summary>
            /// Status string getter with the same DBNull handling as Name.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Status {
                get {
                    try {
                        return ((string)(this[this.tableObjectAudit.StatusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Status\' in table \'ObjectAudit\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAudit.StatusColumn] = value;
                }
            }
            
            /// <summary>
            /// Unboxing to bool fails on DBNull, so a missing flag surfaces as
            /// StrongTypingException rather than false; IsIsEventNull tells the two apart.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEvent {
                get {
                    try {
                        return ((bool)(this[this.tableObjectAudit.IsEventColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'IsEvent\' in table \'ObjectAudit\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAudit.IsEventColumn] = value;
                }
            }
            
            /// <summary>
            /// UserBy string getter; read it only after checking IsUserByNull when the cell may be
            /// empty.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string UserBy {
                get {
                    try {
                        return ((string)(this[this.tableObjectAudit.UserByColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'UserBy\' in table \'ObjectAudit\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAudit.UserByColumn] = value;
                }
            }
            
            /// <summary>
            /// CompleteTime is unboxed as a DateTime; an empty cell throws instead of giving
            /// DateTime.MinValue.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime CompleteTime {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableObjectAudit.CompleteTimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'CompleteTime\' in table \'ObjectAudit\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAudit.CompleteTimeColumn] = value;
                }
            }
            
            /// <summary>
            /// RequiredPropertyID int getter; DBNull gives StrongTypingException, never zero.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int RequiredPropertyID {
                get {
                    try {
                        return ((int)(this[this.tableObjectAudit.RequiredPropertyIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RequiredPropertyID\' in table \'ObjectAudit\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAudit.RequiredPropertyIDColumn] = value;
                }
            }
            
            /// <summary>
            /// String getter for RequriedPropertyValue; the exception text uses that same column
            /// name, so messages match the name as it stands.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RequriedPropertyValue {
                get {
                    try {
                        return ((string)(this[this.tableObjectAudit.RequriedPropertyValueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RequriedPropertyValue\' in table \'ObjectAudit\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAudit.RequriedPropertyValueColumn] = value;
                }
            }
            
            /// <summary>
            /// Description string getter with the common DBNull-to-StrongTypingException handling.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Description {
                get {
                    try {
                        return ((string)(this[this.tableObjectAudit.DescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Description\' in table \'ObjectAudit\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAudit.DescriptionColumn] = value;
                }
            }
            
            /// <summary>
            /// ObjectID int getter; unlike DataTableDatesRow.ID it wraps the cast, so DBNull gives
            /// StrongTypingException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ObjectID {
                get {
                    try {
                        return ((int)(this[this.tableObjectAudit.ObjectIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ObjectID\' in table \'ObjectAudit\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAudit.ObjectIDColumn] = value;
                }
            }
            
            /// <summary>
            /// Null test for Name.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsNameNull() {
                return this.IsNull(this.tableObjectAudit.NameColumn);
            }
            
            /// <summary>
            /// Sets Name to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetNameNull() {
                this[this.tableObjectAudit.NameColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for Status.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusNull() {
                return this.IsNull(this.tableObjectAudit.StatusColumn);
            }
            
            /// <summary>
            /// Sets Status to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusNull() {
                this[this.tableObjectAudit.StatusColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for IsEvent; a stored false returns false here.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsIsEventNull() {
                return this.IsNull(this.tableObjectAudit.IsEventColumn);
            }
            
            /// <summary>
            /// Sets IsEvent to DBNull, leaving the flag neither true nor false.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetIsEventNull() {
                this[this.tableObjectAudit.IsEventColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for UserBy.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsUserByNull() {
                return this.IsNull(this.tableObjectAudit.UserByColumn);
            }
            
            /// <summary>
            /// Sets UserBy to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetUserByNull() {
                this[this.tableObjectAudit.UserByColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for CompleteTime.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCompleteTimeNull() {
                return this.IsNull(this.tableObjectAudit.CompleteTimeColumn);
            }
            
            /// <summary>
            /// Empties CompleteTime; the DateTime property can then no longer be read without an
            /// exception.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCompleteTimeNull() {
                this[this.tableObjectAudit.CompleteTimeColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for RequiredPropertyID.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRequiredPropertyIDNull() {
                return this.IsNull(this.tableObjectAudit.RequiredPropertyIDColumn);
            }
            
            /// <summary>
            /// Sets RequiredPropertyID to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRequiredPropertyIDNull() {
                this[this.tableObjectAudit.RequiredPropertyIDColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for RequriedPropertyValue.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRequriedPropertyValueNull() {
                return this.IsNull(this.tableObjectAudit.RequriedPropertyValueColumn);
            }
            
            /// <summary>
            /// Sets RequriedPropertyValue to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRequriedPropertyValueNull() {
                this[this.tableObjectAudit.RequriedPropertyValueColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for Description.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDescriptionNull() {
                return this.IsNull(this.tableObjectAudit.DescriptionColumn);
            }
            
            /// <summary>
            /// Sets Description to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDescriptionNull() {
                this[this.tableObjectAudit.DescriptionColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for ObjectID.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsObjectIDNull() {
                return this.IsNull(this.tableObjectAudit.ObjectIDColumn);
            }
            
            /// <summary>
            /// Sets ObjectID to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetObjectIDNull() {
                this[this.tableObjectAudit.ObjectIDColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class ChainRow : global::System.Data.DataRow {
            
            /// <summary>
            /// Typed chain table, cached for the three int accessors.
            /// </summary>
            private DataSetVi.ChainDataTable tableChain;
            
            /// <summary>
            /// Casts the builder's table to ChainDataTable once and keeps it for the row's
            /// lifetime.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ChainRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableChain = ((DataSetVi.ChainDataTable)(this.Table));
            }
            
            /// <summary>
            /// ChainID int getter; a DBNull cell gives StrongTypingException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ChainID {
                get {
                    try {
                        return ((int)(this[this.tableChain.ChainIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ChainID\' in table \'Chain\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableChain.ChainIDColumn] = value;
                }
            }
            
            /// <summary>
            /// ParentType int getter; compare with ConnectorsInReportsRow.ParentObjectType, which
            /// is a string.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ParentType {
                get {
                    try {
                        return ((int)(this[this.tableChain.ParentTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ParentType\' in table \'Chain\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableChain.ParentTypeColumn] = value;
                }
            }
            
            /// <summary>
            /// ChildType int getter with the same DBNull handling as ParentType.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ChildType {
                get {
                    try {
                        return ((int)(this[this.tableChain.ChildTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ChildType\' in table \'Chain\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableChain.ChildTypeColumn] = value;
                }
            }
            
            /// <summary>
            /// Null test for ChainID.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsChainIDNull() {
                return this.IsNull(this.tableChain.ChainIDColumn);
            }
            
            /// <summary>
            /// Sets ChainID to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetChainIDNull() {
                this[this.tableChain.ChainIDColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for ParentType.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsParentTypeNull() {
                return this.IsNull(this.tableChain.ParentTypeColumn);
            }
            
            /// <summary>
            /// Sets ParentType to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetParentTypeNull() {
                this[this.tableChain.ParentTypeColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// Null test for ChildType.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsChildTypeNull() {
                return this.IsNull(this.tableChain.ChildTypeColumn);
            }
            
            /// <summary>
            /// Sets ChildType to DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetChildTypeNull() {
                this[this.tableChain.ChildTypeColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class ObjectAuditPropertyMapRow : global::System.Data.DataRow {
            
            /// <summary>
            /// Typed table for the property map row, cached in the constructor below.
            /// </summary>
            private DataSetVi.ObjectAuditPropertyMapDataTable tableObjectAuditPropertyMap;
            
            /// <summary>
            /// Casts the builder's table to ObjectAuditPropertyMapDataTable and keeps it.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ObjectAuditPropertyMapRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableObjectAuditPropertyMap = ((DataSetVi.ObjectAuditPropertyMapDataTable)(this.Table));
            }
            
            /// <summary>
            /// ID int getter; unlike DataTableDatesRow.ID, it wraps the cast, so a DBNull cell
            /// gives StrongTypingException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

            public int ID {
                get {
                    try {
                        return ((int)(this[this.tableObjectAuditPropertyMap.IDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ID\' in table \'ObjectAuditPropertyMap\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAuditPropertyMap.IDColumn] = value;
                }
            }
            
            /// <summary>
            /// ObjectAuditDescription string getter; the two message literals are constants joined
            /// at compile time into one message.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ObjectAuditDescription {
                get {
                    try {
                        return ((string)(this[this.tableObjectAuditPropertyMap.ObjectAuditDescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ObjectAuditDescription\' in table \'ObjectAuditPropertyMap\' is " +
                                "DBNull.", e);
                    }
                }
                set {
                    this[this.tableObjectAuditPropertyMap.ObjectAuditDescriptionColumn] = value;
                }
            }
        }
    }
}
#pragma warning restore 1591
