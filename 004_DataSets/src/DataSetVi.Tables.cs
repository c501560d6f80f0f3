#pragma warning disable 1591

namespace DataSets {
    using System.Data;

    /// <summary>
    /// The body of the typed DataSet: its sixteen tables and the relations between them. Every
    /// relation is looked up by name, by the row classes and by callers' GetChildRows and
    /// GetParentRows. Only the two relations from an object to its own properties and
    /// connectors carry a foreign key: the other parents are not unique, or are written after
    /// their children (ReportInfoToDataSet adds type rows before the report row), or are date
    /// ids that a history row may name before the date exists.
    /// </summary>
    public partial class DataSetVi {
        /// <summary>
        /// Each field is set once in InitClass and returned by the matching typed property; the
        /// same table objects sit in base.Tables, so Tables by name and the typed property reach
        /// the same instance.
        /// </summary>
        private DataTableObjectsDataTable tableDataTableObjects;
        private DataTablePropertiesDataTable tableDataTableProperties;
        private DataTableConnectorsDataTable tableDataTableConnectors;
        private DataTableTypesDataTable tableDataTableTypes;
        private DataTableReportsDataTable tableDataTableReports;
        private DataTableCommonInformationDataTable tableDataTableCommonInformation;
        private DataTableExtendsDataTable tableDataTableExtends;
        private DataTableDatesDataTable tableDataTableDates;
        private DataTableObjectsHistoryDataTable tableDataTableObjectsHistory;
        private DataTablePropertiesHistoryDataTable tableDataTablePropertiesHistory;
        private ObjectsInReportsDataTable tableObjectsInReports;
        private ConnectorsInReportsDataTable tableConnectorsInReports;
        private DataTableObjectTypeSummaryDataTable tableDataTableObjectTypeSummary;
        private ObjectAuditDataTable tableObjectAudit;
        private ObjectAuditPropertyMapDataTable tableObjectAuditPropertyMap;
        private ChainDataTable tableChain;

        /// <summary>
        /// BeginInit and EndInit bracket InitClass so tables and relations are set up as one unit;
        /// every field is null until InitClass has run, so no typed property is usable before the
        /// constructor returns.
        /// </summary>
        public DataSetVi() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        /// <summary>
        /// Each typed property returns the field set in InitClass; none builds its table on demand.
        /// </summary>
        public DataTableObjectsDataTable DataTableObjects { get { return this.tableDataTableObjects; } }

        public DataTablePropertiesDataTable DataTableProperties { get { return this.tableDataTableProperties; } }

        public DataTableConnectorsDataTable DataTableConnectors { get { return this.tableDataTableConnectors; } }

        public DataTableTypesDataTable DataTableTypes { get { return this.tableDataTableTypes; } }

        public DataTableReportsDataTable DataTableReports { get { return this.tableDataTableReports; } }

        public DataTableCommonInformationDataTable DataTableCommonInformation { get { return this.tableDataTableCommonInformation; } }

        public DataTableExtendsDataTable DataTableExtends { get { return this.tableDataTableExtends; } }

        public DataTableDatesDataTable DataTableDates { get { return this.tableDataTableDates; } }

        public DataTableObjectsHistoryDataTable DataTableObjectsHistory { get { return this.tableDataTableObjectsHistory; } }

        public DataTablePropertiesHistoryDataTable DataTablePropertiesHistory { get { return this.tableDataTablePropertiesHistory; } }

        public ObjectsInReportsDataTable ObjectsInReports { get { return this.tableObjectsInReports; } }

        public ConnectorsInReportsDataTable ConnectorsInReports { get { return this.tableConnectorsInReports; } }

        public DataTableObjectTypeSummaryDataTable DataTableObjectTypeSummary { get { return this.tableDataTableObjectTypeSummary; } }

        public ObjectAuditDataTable ObjectAudit { get { return this.tableObjectAudit; } }

        public ObjectAuditPropertyMapDataTable ObjectAuditPropertyMap { get { return this.tableObjectAuditPropertyMap; } }

        public ChainDataTable Chain { get { return this.tableChain; } }

        /// <summary>
        /// Builds a fresh DataSetVi only to read its namespace and schema. The returned complex
        /// type is a sequence holding one wildcard element in that namespace, and the full schema
        /// is added to xs only when xs does not already contain the namespace, so repeated calls
        /// with one schema set add it once.
        /// </summary>
        public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedDataSetSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
            DataSetVi ds = new DataSetVi();
            global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
            global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
            global::System.Xml.Schema.XmlSchemaAny any = new global::System.Xml.Schema.XmlSchemaAny();
            any.Namespace = ds.Namespace;
            sequence.Items.Add(any);
            type.Particle = sequence;
            if (!xs.Contains(ds.Namespace)) {
                // WriteXmlSchema leaves the stream positioned at its end; rewinding to 0 is
                // required or XmlSchema.Read would find no content. With a null validation
                // handler, a schema error throws instead of being reported.
                global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream();
                ds.WriteXmlSchema(stream);
                stream.Position = 0;
                xs.Add(global::System.Xml.Schema.XmlSchema.Read(stream, null));
            }
            return type;
        }

        /// <summary>
        /// The schema is the one InitClass builds, so the inline schema of the stream is skipped
        /// and only the diffgram is read into the existing tables.
        /// </summary>
        protected override void ReadXmlSerializable(global::System.Xml.XmlReader reader) {
            // IgnoreSchema also means XML elements that do not match a table or column of this
            // schema are dropped rather than added as new tables.
            this.ReadXml(reader, XmlReadMode.IgnoreSchema);
        }

        /// <summary>
        /// Tables must be added before relations: a DataRelation can only join columns of tables
        /// that already belong to this data set, and Relations.Add throws otherwise.
        /// </summary>
        private void InitClass() {
            // DataSetName and Namespace set the root element name and namespace of WriteXml
            // output, which ReadXml expects back; the empty Prefix writes elements unprefixed.
            this.DataSetName = "DataSetVi";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DataSetVi.xsd";
            // With EnforceConstraints on, unique, non-null and foreign-key rules are checked on
            // each row change. Code that turns it off to load rows out of order gets a
            // ConstraintException when it turns it back on if any row still breaks a rule.
            this.EnforceConstraints = true;
            // Tables.Add throws DuplicateNameException when two tables share a TableName, so the
            // names set in each table constructor must stay distinct.
            this.tableDataTableObjects = new DataTableObjectsDataTable();
            base.Tables.Add(this.tableDataTableObjects);
            this.tableDataTableProperties = new DataTablePropertiesDataTable();
            base.Tables.Add(this.tableDataTableProperties);
            this.tableDataTableConnectors = new DataTableConnectorsDataTable();
            base.Tables.Add(this.tableDataTableConnectors);
            this.tableDataTableTypes = new DataTableTypesDataTable();
            base.Tables.Add(this.tableDataTableTypes);
            this.tableDataTableReports = new DataTableReportsDataTable();
            base.Tables.Add(this.tableDataTableReports);
            this.tableDataTableCommonInformation = new DataTableCommonInformationDataTable();
            base.Tables.Add(this.tableDataTableCommonInformation);
            this.tableDataTableExtends = new DataTableExtendsDataTable();
            base.Tables.Add(this.tableDataTableExtends);
            this.tableDataTableDates = new DataTableDatesDataTable();
            base.Tables.Add(this.tableDataTableDates);
            this.tableDataTableObjectsHistory = new DataTableObjectsHistoryDataTable();
            base.Tables.Add(this.tableDataTableObjectsHistory);
            this.tableDataTablePropertiesHistory = new DataTablePropertiesHistoryDataTable();
            base.Tables.Add(this.tableDataTablePropertiesHistory);
            this.tableObjectsInReports = new ObjectsInReportsDataTable();
            base.Tables.Add(this.tableObjectsInReports);
            this.tableConnectorsInReports = new ConnectorsInReportsDataTable();
            base.Tables.Add(this.tableConnectorsInReports);
            this.tableDataTableObjectTypeSummary = new DataTableObjectTypeSummaryDataTable();
            base.Tables.Add(this.tableDataTableObjectTypeSummary);
            this.tableObjectAudit = new ObjectAuditDataTable();
            base.Tables.Add(this.tableObjectAudit);
            this.tableObjectAuditPropertyMap = new ObjectAuditPropertyMapDataTable();
            base.Tables.Add(this.tableObjectAuditPropertyMap);
            this.tableChain = new ChainDataTable();
            base.Tables.Add(this.tableChain);
            // Passing true creates a foreign key on DataTableProperties.ObjectKey with the default
            // cascade rules. Deleting an object row deletes its property rows, and renaming an
            // object's Key rewrites their ObjectKey: object "A" with two properties whose
            // ObjectKey is "A", renamed to "B", leaves both properties pointing at "B". A null
            // ObjectKey passes the check.
            this.Relations.Add(new DataRelation("DataTableObjects_DataTableProperties", this.tableDataTableObjects.KeyColumn, this.tableDataTableProperties.ObjectKeyColumn, true));
            // Same cascade rules for connectors keyed by their parent object's Key: deleting an
            // object removes the connectors that start from it, but not those that lead to it
            // through ChildKey, which this constraint does not cover.
            this.Relations.Add(new DataRelation("DataTableObjects_DataTableConnectors", this.tableDataTableObjects.KeyColumn, this.tableDataTableConnectors.KeyColumn, true));
            // The reverse direction, from a connector's ChildKey to the object row with that Key.
            // It has no constraints because ChildKey is not unique; GetChildRows on a connector
            // with this relation gives the child object, or an empty array when no object has that
            // key.
            this.Relations.Add(new DataRelation("DataTableConnectors_DataTableObjects", this.tableDataTableConnectors.ChildKeyColumn, this.tableDataTableObjects.KeyColumn, false));
            // Joins a report to the type rows listing it by ReportId; Reports.ReportId is unique,
            // so GetParentRows on a type row finds at most one report.
            this.Relations.Add(new DataRelation("DataTableReports_DataTableTypes", this.tableDataTableReports.ReportIdColumn, this.tableDataTableTypes.ReportIdColumn, false));
            // TypeId is not unique in DataTableTypes, so GetParentRows on an object row can return
            // one type row for each report that lists the object's type.
            this.Relations.Add(new DataRelation("DataTableTypes_DataTableObjects", this.tableDataTableTypes.TypeIdColumn, this.tableDataTableObjects.TypeColumn, false));
            // Same join as for objects, applied to the Type column of connectors.
            this.Relations.Add(new DataRelation("DataTableTypes_DataTableConnectors", this.tableDataTableTypes.TypeIdColumn, this.tableDataTableConnectors.TypeColumn, false));
            // ObjectsInReports and ConnectorsInReports rows hang off a report by ReportID; with no
            // constraint, rows naming an unknown report stay and simply have no parent.
            this.Relations.Add(new DataRelation("DataTableReports_ObjectsInReports", this.tableDataTableReports.ReportIdColumn, this.tableObjectsInReports.ReportIDColumn, false));
            this.Relations.Add(new DataRelation("DataTableReports_ConnectorsInReports", this.tableDataTableReports.ReportIdColumn, this.tableConnectorsInReports.ReportIDColumn, false));
            // Starting from a report's ObjectsInReports rows, GetChildRows with this relation
            // yields every object whose Type equals the listed ObjectType.
            this.Relations.Add(new DataRelation("ObjectsInReports_DataTableObjects", this.tableObjectsInReports.ObjectTypeColumn, this.tableDataTableObjects.TypeColumn, false));
            // History rows join by the integer ID of DataTableObjectsHistory, not by ObjectKey, so
            // property history follows the object history row rather than the live object row.
            this.Relations.Add(new DataRelation("DataTableObjectsHistory_DataTablePropertiesHistory", this.tableDataTableObjectsHistory.IDColumn, this.tableDataTablePropertiesHistory.ObjectIDColumn, false));
            // Two relations join DataTableDates to the same history table, one for CreationID and
            // one for DeletionID. Relation names must be unique within a data set, hence the
            // trailing 1; a caller asking which rows were deleted on date 3 must pass the second
            // relation, since the first returns the rows created on it.
            this.Relations.Add(new DataRelation("DataTableDates_DataTableObjectsHistory", this.tableDataTableDates.IDColumn, this.tableDataTableObjectsHistory.CreationIDColumn, false));
            this.Relations.Add(new DataRelation("DataTableDates_DataTableObjectsHistory1", this.tableDataTableDates.IDColumn, this.tableDataTableObjectsHistory.DeletionIDColumn, false));
            // Same pairing for property history: the first relation follows CreationID and the one
            // ending in 1 follows ModificationID.
            this.Relations.Add(new DataRelation("DataTableDates_DataTablePropertiesHistory", this.tableDataTableDates.IDColumn, this.tableDataTablePropertiesHistory.CreationIDColumn, false));
            this.Relations.Add(new DataRelation("DataTableDates_DataTablePropertiesHistory1", this.tableDataTableDates.IDColumn, this.tableDataTablePropertiesHistory.ModificationIDColumn, false));
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTableObjectsDataTable : DataTable, global::System.Collections.IEnumerable {
            /// <summary>
            /// Column objects created in InitClass and exposed through the Column properties;
            /// DataTableObjectsRow indexes its cells by these objects.
            /// </summary>
            private DataColumn columnKey;
            private DataColumn columnType;
            private DataColumn columnValue;

            /// <summary>
            /// TableName is set before InitClass; it is the key in DataSet.Tables and the element
            /// name for the table's rows in XML. The remaining table constructors follow the same
            /// pattern.
            /// </summary>
            public DataTableObjectsDataTable() {
                this.TableName = "DataTableObjects";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn KeyColumn { get { return this.columnKey; } }

            public DataColumn TypeColumn { get { return this.columnType; } }

            public DataColumn ValueColumn { get { return this.columnValue; } }

            /// <summary>
            /// Rows.Count includes rows marked Deleted until AcceptChanges removes them; reading a
            /// field of such a row throws DeletedRowInaccessibleException.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// DataTable does not implement IEnumerable itself; this lets foreach run over the
            /// table directly, yielding the same rows, deleted ones included, in the order of Rows.
            /// </summary>
            public virtual global::System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }

            /// <summary>
            /// Positional access cast to the typed row; an index outside 0 to Count - 1 throws
            /// IndexOutOfRangeException from the row collection.
            /// </summary>
            public DataTableObjectsRow this[int index] { get { return ((DataTableObjectsRow)(this.Rows[index])); } }

            /// <summary>
            /// Rows.Find needs a primary key, which Constraint1 sets on Key, and returns null when
            /// no row matches. String keys compare ignoring case by default, so FindByKey("abc")
            /// finds a row keyed "ABC", and the same rule makes "A" and "a" collide as duplicate
            /// keys.
            /// </summary>
            public DataTableObjectsRow FindByKey(string Key) {
                return ((DataTableObjectsRow)(this.Rows.Find(new object[] { Key })));
            }

            /// <summary>
            /// NewRow returns a detached row with every cell DBNull; it joins the table only
            /// through Rows.Add, and Key must be set first since it is non-null and unique.
            /// </summary>
            public DataTableObjectsRow NewDataTableObjectsRow() {
                return ((DataTableObjectsRow)(this.NewRow()));
            }

            /// <summary>
            /// DataTable calls this for every row it creates, through NewRow or while loading, so
            /// every row in the table is a DataTableObjectsRow and the typed indexer's cast holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTableObjectsRow(builder);
            }

            /// <summary>
            /// DataTable uses this type for the arrays it returns, such as from Select and
            /// GetChildRows, so those arrays can be cast to DataTableObjectsRow[].
            /// </summary>
            protected override global::System.Type GetRowType() {
                return typeof(DataTableObjectsRow);
            }

            /// <summary>
            /// Each column maps to an XML element named by the string given here, so renaming a
            /// column changes what WriteXml writes and what ReadXml can match.
            /// </summary>
            private void InitClass() {
                this.columnKey = new DataColumn("Key", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnKey);
                this.columnType = new DataColumn("Type", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnType);
                this.columnValue = new DataColumn("Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnValue);
                // The last argument true makes Key the table's primary key, which FindByKey and
                // Rows.Find rely on; AllowDBNull false then rejects rows without a Key.
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] { this.columnKey }, true));
                this.columnKey.AllowDBNull = false;
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTablePropertiesDataTable : DataTable {
            /// <summary>
            /// Column objects of the properties table; Key identifies a property row and ObjectKey
            /// names its owning object.
            /// </summary>
            private DataColumn columnKey;
            private DataColumn columnObjectKey;
            private DataColumn columnPropKey;
            private DataColumn columnNameBase;
            private DataColumn columnLabel;
            private DataColumn columnValue;
            private DataColumn columnShowInCallout;
            private DataColumn columnPropertyID;

            public DataTablePropertiesDataTable() {
                this.TableName = "DataTableProperties";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn KeyColumn { get { return this.columnKey; } }

            public DataColumn ObjectKeyColumn { get { return this.columnObjectKey; } }

            public DataColumn LabelColumn { get { return this.columnLabel; } }

            public DataColumn ValueColumn { get { return this.columnValue; } }

            public DataColumn ShowInCalloutColumn { get { return this.columnShowInCallout; } }

            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// A new property row needs a unique Key before it is added, and its ObjectKey must be
            /// null or match an existing object Key, or Rows.Add throws.
            /// </summary>
            public DataTablePropertiesRow NewDataTablePropertiesRow() {
                return ((DataTablePropertiesRow)(this.NewRow()));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTablePropertiesRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(DataTablePropertiesRow);
            }

            /// <summary>
            /// PropertyID is stored as int and ShowInCallout as bool; DataTable converts values set
            /// through the row indexer to these column types.
            /// </summary>
            private void InitClass() {
                this.columnKey = new DataColumn("Key", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnKey);
                this.columnObjectKey = new DataColumn("ObjectKey", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnObjectKey);
                this.columnPropKey = new DataColumn("PropKey", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnPropKey);
                this.columnNameBase = new DataColumn("NameBase", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnNameBase);
                this.columnLabel = new DataColumn("Label", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnLabel);
                this.columnValue = new DataColumn("Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnValue);
                this.columnShowInCallout = new DataColumn("ShowInCallout", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnShowInCallout);
                this.columnPropertyID = new DataColumn("PropertyID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnPropertyID);
                // Key is the primary key and may not be null; ObjectKey carries no constraint
                // here, as its foreign key comes from the relation DataSetVi adds.
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] { this.columnKey }, true));
                this.columnKey.AllowDBNull = false;
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTableConnectorsDataTable : DataTable {
            /// <summary>
            /// Column objects of the connectors table; Color is an int column and no column here is
            /// marked unique.
            /// </summary>
            private DataColumn columnKey;
            private DataColumn columnChildKey;
            private DataColumn columnType;
            private DataColumn columnPurpose;
            private DataColumn columnColor;

            /// <summary>
            /// With no primary key, connector rows cannot be looked up with Rows.Find; callers
            /// reach them through the relations on Key, ChildKey and Type.
            /// </summary>
            public DataTableConnectorsDataTable() {
                this.TableName = "DataTableConnectors";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn KeyColumn { get { return this.columnKey; } }

            public DataColumn ChildKeyColumn { get { return this.columnChildKey; } }

            public DataColumn TypeColumn { get { return this.columnType; } }

            public DataColumn PurposeColumn { get { return this.columnPurpose; } }

            public DataColumn ColorColumn { get { return this.columnColor; } }

            /// <summary>
            /// The detached row may be added with Key left null, since the connectors table does
            /// not forbid it.
            /// </summary>
            public DataTableConnectorsRow NewDataTableConnectorsRow() {
                return ((DataTableConnectorsRow)(this.NewRow()));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTableConnectorsRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(DataTableConnectorsRow);
            }

            /// <summary>
            /// No unique constraint is set, so several rows may share Key, which is how one object
            /// holds several connectors through the cascading relation.
            /// </summary>
            private void InitClass() {
                this.columnKey = new DataColumn("Key", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnKey);
                this.columnChildKey = new DataColumn("ChildKey", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnChildKey);
                this.columnType = new DataColumn("Type", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnType);
                this.columnPurpose = new DataColumn("Purpose", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnPurpose);
                this.columnColor = new DataColumn("Color", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnColor);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTableTypesDataTable : DataTable {
            /// <summary>
            /// Column objects of the types table, pairing a ReportId with a TypeId.
            /// </summary>
            private DataColumn columnReportId;
            private DataColumn columnTypeId;

            public DataTableTypesDataTable() {
                this.TableName = "DataTableTypes";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// ReportIdColumn and TypeIdColumn are the columns DataSetVi.InitClass joins to
            /// reports, objects and connectors.
            /// </summary>
            public DataColumn ReportIdColumn { get { return this.columnReportId; } }

            public DataColumn TypeIdColumn { get { return this.columnTypeId; } }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTableTypesRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(DataTableTypesRow);
            }

            /// <summary>
            /// Neither column is unique, so the same type id may be listed under several reports
            /// and the same pair may repeat; only a null ReportId is rejected.
            /// </summary>
            private void InitClass() {
                this.columnReportId = new DataColumn("ReportId", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnReportId);
                this.columnTypeId = new DataColumn("TypeId", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnTypeId);
                this.columnReportId.AllowDBNull = false;
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTableReportsDataTable : DataTable, global::System.Collections.IEnumerable {
            /// <summary>
            /// Column objects of the reports table; UseCoefficient is stored as bool.
            /// </summary>
            private DataColumn columnReportId;
            private DataColumn columnLabel;
            private DataColumn columnLayoutStyle;
            private DataColumn columnUseCoefficient;

            public DataTableReportsDataTable() {
                this.TableName = "DataTableReports";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn ReportIdColumn { get { return this.columnReportId; } }

            public DataColumn LabelColumn { get { return this.columnLabel; } }

            public DataColumn LayoutStyleColumn { get { return this.columnLayoutStyle; } }

            public DataColumn UseCoefficientColumn { get { return this.columnUseCoefficient; } }

            /// <summary>
            /// Counts every row in Rows, deleted ones included until AcceptChanges.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTableReportsRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(DataTableReportsRow);
            }

            /// <summary>
            /// LayoutStyle is kept as a string; the only checks on a report row are on ReportId.
            /// </summary>
            private void InitClass() {
                this.columnReportId = new DataColumn("ReportId", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnReportId);
                this.columnLabel = new DataColumn("Label", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnLabel);
                this.columnLayoutStyle = new DataColumn("LayoutStyle", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnLayoutStyle);
                this.columnUseCoefficient = new DataColumn("UseCoefficient", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnUseCoefficient);
                // ReportId is the primary key and may not be null; like every string key here it
                // compares ignoring case by default.
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] { this.columnReportId }, true));
                this.columnReportId.AllowDBNull = false;
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTableCommonInformationDataTable : DataTable {
            /// <summary>
            /// Column objects of a property and value table holding one value per Property name.
            /// </summary>
            private DataColumn columnProperty;
            private DataColumn columnValue;

            public DataTableCommonInformationDataTable() {
                this.TableName = "DataTableCommonInformation";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn PropertyColumn { get { return this.columnProperty; } }

            public DataColumn ValueColumn { get { return this.columnValue; } }

            /// <summary>
            /// ItemArray fills columns in the order InitClass adds them, so the first argument
            /// lands in Property and the second in Value. Rows.Add throws ConstraintException when
            /// a row with that Property already exists, so a caller changing a setting must update
            /// the existing row's Value instead of adding another.
            /// </summary>
            public DataTableCommonInformationRow AddDataTableCommonInformationRow(string Property, string Value) {
                DataTableCommonInformationRow rowDataTableCommonInformationRow = ((DataTableCommonInformationRow)(this.NewRow()));
                rowDataTableCommonInformationRow.ItemArray = new object[] { Property, Value };
                this.Rows.Add(rowDataTableCommonInformationRow);
                return rowDataTableCommonInformationRow;
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTableCommonInformationRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(DataTableCommonInformationRow);
            }

            /// <summary>
            /// Both columns are strings; any value stored here has to be written and read back as
            /// text.
            /// </summary>
            private void InitClass() {
                this.columnProperty = new DataColumn("Property", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnProperty);
                this.columnValue = new DataColumn("Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnValue);
                // Property is the primary key and may not be null, which keeps one row for each
                // setting name.
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] { this.columnProperty }, true));
                this.columnProperty.AllowDBNull = false;
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTableExtendsDataTable : DataTable {
            /// <summary>
            /// Column objects of the extends table; Type and Size are long columns.
            /// </summary>
            private DataColumn columnType;
            private DataColumn columnSize;
            private DataColumn columnReportId;
            private DataColumn columnName;

            public DataTableExtendsDataTable() {
                this.TableName = "DataTableExtends";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn TypeColumn { get { return this.columnType; } }

            public DataColumn SizeColumn { get { return this.columnSize; } }

            public DataColumn ReportIdColumn { get { return this.columnReportId; } }

            public DataColumn NameColumn { get { return this.columnName; } }

            /// <summary>
            /// Rows.Add throws ArgumentException when the row already belongs to this or another
            /// table, so the row should come from NewDataTableExtendsRow and be added once.
            /// </summary>
            public void AddDataTableExtendsRow(DataTableExtendsRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a detached row; no column of this table forbids null, so any cell may be
            /// left unset.
            /// </summary>
            public DataTableExtendsRow NewDataTableExtendsRow() {
                return ((DataTableExtendsRow)(this.NewRow()));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTableExtendsRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(DataTableExtendsRow);
            }

            /// <summary>
            /// No key or unique constraint: rows may repeat and stay in the order they were added.
            /// </summary>
            private void InitClass() {
                this.columnType = new DataColumn("Type", typeof(long), null, MappingType.Element);
                base.Columns.Add(this.columnType);
                this.columnSize = new DataColumn("Size", typeof(long), null, MappingType.Element);
                base.Columns.Add(this.columnSize);
                this.columnReportId = new DataColumn("ReportId", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnReportId);
                this.columnName = new DataColumn("Name", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnName);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTableDatesDataTable : DataTable {
            /// <summary>
            /// Column objects of the dates table, an int ID and a DateTime Date.
            /// </summary>
            private DataColumn columnID;
            private DataColumn columnDate;

            public DataTableDatesDataTable() {
                this.TableName = "DataTableDates";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn IDColumn { get { return this.columnID; } }

            public DataColumn DateColumn { get { return this.columnDate; } }

            /// <summary>
            /// Positional access; an index outside 0 to Count - 1 of Rows throws
            /// IndexOutOfRangeException.
            /// </summary>
            public DataTableDatesRow this[int index] { get { return ((DataTableDatesRow)(this.Rows[index])); } }

            /// <summary>
            /// Looks the ID up through the primary key set in InitClass and returns null when no
            /// date has it. The history relations carry no constraint, so a history row may name an
            /// ID with no date row, and callers must check for null.
            /// </summary>
            public DataTableDatesRow FindByID(int ID) {
                return ((DataTableDatesRow)(this.Rows.Find(new object[] { ID })));
            }

            public DataTableDatesRow NewDataTableDatesRow() {
                return ((DataTableDatesRow)(this.NewRow()));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTableDatesRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(DataTableDatesRow);
            }

            /// <summary>
            /// ID is the unique, non-null primary key; Date is a DateTime column.
            /// </summary>
            private void InitClass() {
                this.columnID = new DataColumn("ID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnDate = new DataColumn("Date", typeof(global::System.DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnDate);
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] { this.columnID }, true));
                this.columnID.AllowDBNull = false;
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTableObjectsHistoryDataTable : DataTable, global::System.Collections.IEnumerable {
            /// <summary>
            /// Column objects of the object history table; CreationID and DeletionID hold date ids.
            /// </summary>
            private DataColumn columnID;
            private DataColumn columnObjectKey;
            private DataColumn columnType;
            private DataColumn columnCreationID;
            private DataColumn columnDeletionID;
            private DataColumn columnName;

            public DataTableObjectsHistoryDataTable() {
                this.TableName = "DataTableObjectsHistory";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn IDColumn { get { return this.columnID; } }

            public DataColumn ObjectKeyColumn { get { return this.columnObjectKey; } }

            public DataColumn TypeColumn { get { return this.columnType; } }

            public DataColumn CreationIDColumn { get { return this.columnCreationID; } }

            public DataColumn DeletionIDColumn { get { return this.columnDeletionID; } }

            public DataColumn NameColumn { get { return this.columnName; } }

            /// <summary>
            /// Counts all rows in Rows, deleted ones included until AcceptChanges.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }

            public DataTableObjectsHistoryRow this[int index] { get { return ((DataTableObjectsHistoryRow)(this.Rows[index])); } }

            public DataTableObjectsHistoryRow NewDataTableObjectsHistoryRow() {
                return ((DataTableObjectsHistoryRow)(this.NewRow()));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTableObjectsHistoryRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(DataTableObjectsHistoryRow);
            }

            /// <summary>
            /// No key is set, so ID may repeat and null CreationID or DeletionID cells are allowed;
            /// the relations to dates and to property history join on these columns without
            /// checking them.
            /// </summary>
            private void InitClass() {
                this.columnID = new DataColumn("ID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnObjectKey = new DataColumn("ObjectKey", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnObjectKey);
                this.columnType = new DataColumn("Type", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnType);
                this.columnCreationID = new DataColumn("CreationID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnCreationID);
                this.columnDeletionID = new DataColumn("DeletionID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnDeletionID);
                this.columnName = new DataColumn("Name", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnName);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTablePropertiesHistoryDataTable : DataTable, global::System.Collections.IEnumerable {
            /// <summary>
            /// Column objects of the property history table; ObjectID matches the ID of an object
            /// history row.
            /// </summary>
            private DataColumn columnID;
            private DataColumn columnObjectID;
            private DataColumn columnPropKey;
            private DataColumn columnCreationID;
            private DataColumn columnModificationID;
            private DataColumn columnIsDeleted;
            private DataColumn columnPropertyID;
            private DataColumn columnReportName;
            private DataColumn columnReportNameSuffix;
            private DataColumn columnValue;

            public DataTablePropertiesHistoryDataTable() {
                this.TableName = "DataTablePropertiesHistory";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn IDColumn { get { return this.columnID; } }

            public DataColumn ObjectIDColumn { get { return this.columnObjectID; } }

            public DataColumn PropKeyColumn { get { return this.columnPropKey; } }

            public DataColumn CreationIDColumn { get { return this.columnCreationID; } }

            public DataColumn ModificationIDColumn { get { return this.columnModificationID; } }

            public DataColumn IsDeletedColumn { get { return this.columnIsDeleted; } }

            public DataColumn PropertyIDColumn { get { return this.columnPropertyID; } }

            public DataColumn ReportNameColumn { get { return this.columnReportName; } }

            public DataColumn ReportNameSuffixColumn { get { return this.columnReportNameSuffix; } }

            public DataColumn ValueColumn { get { return this.columnValue; } }

            /// <summary>
            /// Lets foreach run over the table directly and yields every row in Rows.
            /// </summary>
            public virtual global::System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }

            public DataTablePropertiesHistoryRow NewDataTablePropertiesHistoryRow() {
                return ((DataTablePropertiesHistoryRow)(this.NewRow()));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTablePropertiesHistoryRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(DataTablePropertiesHistoryRow);
            }

            /// <summary>
            /// No constraints are set, so property history rows may repeat and any of these columns
            /// may be null; IsDeleted is stored as bool.
            /// </summary>
            private void InitClass() {
                this.columnID = new DataColumn("ID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnObjectID = new DataColumn("ObjectID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnObjectID);
                this.columnPropKey = new DataColumn("PropKey", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnPropKey);
                this.columnCreationID = new DataColumn("CreationID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnCreationID);
                this.columnModificationID = new DataColumn("ModificationID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnModificationID);
                this.columnIsDeleted = new DataColumn("IsDeleted", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnIsDeleted);
                this.columnPropertyID = new DataColumn("PropertyID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnPropertyID);
                this.columnReportName = new DataColumn("ReportName", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnReportName);
                this.columnReportNameSuffix = new DataColumn("ReportNameSuffix", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnReportNameSuffix);
                this.columnValue = new DataColumn("Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnValue);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class ObjectsInReportsDataTable : DataTable {
            /// <summary>
            /// Column objects joining a report id to an object type.
            /// </summary>
            private DataColumn columnReportID;
            private DataColumn columnObjectType;

            public ObjectsInReportsDataTable() {
                this.TableName = "ObjectsInReports";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn ReportIDColumn { get { return this.columnReportID; } }

            public DataColumn ObjectTypeColumn { get { return this.columnObjectType; } }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ObjectsInReportsRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(ObjectsInReportsRow);
            }

            /// <summary>
            /// No key or constraint: the same report and type pair may appear more than once.
            /// </summary>
            private void InitClass() {
                this.columnReportID = new DataColumn("ReportID", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnReportID);
                this.columnObjectType = new DataColumn("ObjectType", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnObjectType);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class ConnectorsInReportsDataTable : DataTable {
            /// <summary>
            /// Column objects joining a report id to a parent and child object type, with an int
            /// Color.
            /// </summary>
            private DataColumn columnReportID;
            private DataColumn columnParentObjectType;
            private DataColumn columnChildObjectType;
            private DataColumn columnColor;

            public ConnectorsInReportsDataTable() {
                this.TableName = "ConnectorsInReports";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn ReportIDColumn { get { return this.columnReportID; } }

            public DataColumn ParentObjectTypeColumn { get { return this.columnParentObjectType; } }

            public DataColumn ChildObjectTypeColumn { get { return this.columnChildObjectType; } }

            public DataColumn ColorColumn { get { return this.columnColor; } }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ConnectorsInReportsRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(ConnectorsInReportsRow);
            }

            /// <summary>
            /// Both type columns are strings and nothing constrains them; a row may repeat or name
            /// types that no object uses.
            /// </summary>
            private void InitClass() {
                this.columnReportID = new DataColumn("ReportID", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnReportID);
                this.columnParentObjectType = new DataColumn("ParentObjectType", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnParentObjectType);
                this.columnChildObjectType = new DataColumn("ChildObjectType", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnChildObjectType);
                this.columnColor = new DataColumn("Color", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnColor);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DataTableObjectTypeSummaryDataTable : DataTable, global::System.Collections.IEnumerable {
            /// <summary>
            /// Column objects of the type summary table; ObjectType and Count are int columns.
            /// </summary>
            private DataColumn columnRootKey;
            private DataColumn columnRootName;
            private DataColumn columnObjectType;
            private DataColumn columnCount;

            public DataTableObjectTypeSummaryDataTable() {
                this.TableName = "DataTableObjectTypeSummary";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn RootKeyColumn { get { return this.columnRootKey; } }

            public DataColumn RootNameColumn { get { return this.columnRootName; } }

            public DataColumn ObjectTypeColumn { get { return this.columnObjectType; } }

            public DataColumn CountColumn { get { return this.columnCount; } }

            /// <summary>
            /// Lets foreach run over the table directly and yields every row in Rows.
            /// </summary>
            public virtual global::System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DataTableObjectTypeSummaryRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(DataTableObjectTypeSummaryRow);
            }

            /// <summary>
            /// No relation in DataSetVi.InitClass names this table, so its rows are reached only by
            /// scanning it.
            /// </summary>
            private void InitClass() {
                this.columnRootKey = new DataColumn("RootKey", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnRootKey);
                this.columnRootName = new DataColumn("RootName", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnRootName);
                this.columnObjectType = new DataColumn("ObjectType", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnObjectType);
                this.columnCount = new DataColumn("Count", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnCount);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class ObjectAuditDataTable : DataTable {
            /// <summary>
            /// Column objects of the audit table; CompleteTime is a DateTime and RequiredPropertyID
            /// an int.
            /// </summary>
            private DataColumn columnName;
            private DataColumn columnStatus;
            private DataColumn columnIsEvent;
            private DataColumn columnUserBy;
            private DataColumn columnCompleteTime;
            private DataColumn columnRequiredPropertyID;
            private DataColumn columnRequriedPropertyValue;
            private DataColumn columnDescription;
            private DataColumn columnObjectID;

            public ObjectAuditDataTable() {
                this.TableName = "ObjectAudit";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn NameColumn { get { return this.columnName; } }

            public DataColumn StatusColumn { get { return this.columnStatus; } }

            public DataColumn IsEventColumn { get { return this.columnIsEvent; } }

            public DataColumn UserByColumn { get { return this.columnUserBy; } }

            public DataColumn CompleteTimeColumn { get { return this.columnCompleteTime; } }

            public DataColumn RequiredPropertyIDColumn { get { return this.columnRequiredPropertyID; } }

            /// <summary>
            /// The property name follows the column name set in InitClass, which is also the XML
            /// element name, so the two must change together.
            /// </summary>
            public DataColumn RequriedPropertyValueColumn { get { return this.columnRequriedPropertyValue; } }

            public DataColumn DescriptionColumn { get { return this.columnDescription; } }

            public DataColumn ObjectIDColumn { get { return this.columnObjectID; } }

            /// <summary>
            /// The row must come from NewObjectAuditRow and be added once; Rows.Add throws
            /// ArgumentException for a row that already belongs to a table.
            /// </summary>
            public void AddObjectAuditRow(ObjectAuditRow row) {
                this.Rows.Add(row);
            }

            public ObjectAuditRow NewObjectAuditRow() {
                return ((ObjectAuditRow)(this.NewRow()));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ObjectAuditRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(ObjectAuditRow);
            }

            /// <summary>
            /// No key or constraint is set, so audit rows may repeat and any column may be null.
            /// </summary>
            private void InitClass() {
                this.columnName = new DataColumn("Name", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnName);
                this.columnStatus = new DataColumn("Status", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnStatus);
                this.columnIsEvent = new DataColumn("IsEvent", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnIsEvent);
                this.columnUserBy = new DataColumn("UserBy", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnUserBy);
                this.columnCompleteTime = new DataColumn("CompleteTime", typeof(global::System.DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnCompleteTime);
                this.columnRequiredPropertyID = new DataColumn("RequiredPropertyID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnRequiredPropertyID);
                this.columnRequriedPropertyValue = new DataColumn("RequriedPropertyValue", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnRequriedPropertyValue);
                this.columnDescription = new DataColumn("Description", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnDescription);
                this.columnObjectID = new DataColumn("ObjectID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnObjectID);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class ObjectAuditPropertyMapDataTable : DataTable {
            /// <summary>
            /// Column objects of the audit property map; every column but ObjectAuditDescription is
            /// an int.
            /// </summary>
            private DataColumn columnID;
            private DataColumn columnObjectAuditDescription;
            private DataColumn columnPropertyID;
            private DataColumn columnObjectTypeID;

            public ObjectAuditPropertyMapDataTable() {
                this.TableName = "ObjectAuditPropertyMap";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn IDColumn { get { return this.columnID; } }

            public DataColumn ObjectAuditDescriptionColumn { get { return this.columnObjectAuditDescription; } }

            public DataColumn PropertyIDColumn { get { return this.columnPropertyID; } }

            public DataColumn ObjectTypeIDColumn { get { return this.columnObjectTypeID; } }

            public ObjectAuditPropertyMapRow NewObjectAuditPropertyMapRow() {
                return ((ObjectAuditPropertyMapRow)(this.NewRow()));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ObjectAuditPropertyMapRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(ObjectAuditPropertyMapRow);
            }

            /// <summary>
            /// No key is set on ID, so rows may share it; PropertyID and ObjectTypeID are the
            /// columns ObjectAuditPropertyMapRow reads as int.
            /// </summary>
            private void InitClass() {
                this.columnID = new DataColumn("ID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnObjectAuditDescription = new DataColumn("ObjectAuditDescription", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnObjectAuditDescription);
                this.columnPropertyID = new DataColumn("PropertyID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnPropertyID);
                this.columnObjectTypeID = new DataColumn("ObjectTypeID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnObjectTypeID);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class ChainDataTable : DataTable {
            /// <summary>
            /// Column objects of the chain table, three int columns.
            /// </summary>
            private DataColumn columnChainID;
            private DataColumn columnParentType;
            private DataColumn columnChildType;

            public ChainDataTable() {
                this.TableName = "Chain";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn ChainIDColumn { get { return this.columnChainID; } }

            public DataColumn ParentTypeColumn { get { return this.columnParentType; } }

            public DataColumn ChildTypeColumn { get { return this.columnChildType; } }

            /// <summary>
            /// Returns a detached row that joins the table only through Rows.Add; no column forbids
            /// null.
            /// </summary>
            public ChainRow NewChainRow() {
                return ((ChainRow)(this.NewRow()));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ChainRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(ChainRow);
            }

            /// <summary>
            /// No key or constraint: several rows may share a ChainID.
            /// </summary>
            private void InitClass() {
                this.columnChainID = new DataColumn("ChainID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnChainID);
                this.columnParentType = new DataColumn("ParentType", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnParentType);
                this.columnChildType = new DataColumn("ChildType", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnChildType);
            }
        }
    }
}

#pragma warning restore 1591
