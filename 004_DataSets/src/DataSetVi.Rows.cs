#pragma warning disable 1591

namespace DataSets {
    using System.Data;

    public partial class DataSetVi {
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DataTableObjectsRow : DataRow {
            /// <summary>
            /// The typed table that owns this row, cast once in the constructor so each property
            /// can reach its DataColumn directly instead of looking it up by name on every read.
            /// </summary>
            private DataTableObjectsDataTable tableDataTableObjects;

            /// <summary>
            /// Built by DataTableObjectsDataTable.NewRowFromBuilder; the builder binds the row to
            /// that table, which is why casting this.Table to the typed table succeeds here.
            /// </summary>
            internal DataTableObjectsRow(DataRowBuilder rb) : base(rb) {
                this.tableDataTableObjects = ((DataTableObjectsDataTable)(this.Table));
            }

            /// <summary>
            /// Key has no DBNull guard: the objects table makes Key its non-null primary key, so a
            /// row added to the table holds a string here.
            /// </summary>
            public string Key {
                get { return ((string)(this[this.tableDataTableObjects.KeyColumn])); }
                set { this[this.tableDataTableObjects.KeyColumn] = value; }
            }

            /// <summary>
            /// Type holds a type id matched against DataTableTypes.TypeId by a relation; if the
            /// cell is DBNull the cast throws and the catch rethrows it as StrongTypingException
            /// with the cast error kept as the inner exception.
            /// </summary>
            public string Type {
                get {
                    try {
                        return ((string)(this[this.tableDataTableObjects.TypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Type\' in table \'DataTableObjects\' is DBNull.", e);
                    }
                }
                set { this[this.tableDataTableObjects.TypeColumn] = value; }
            }

            public string Value {
                get {
                    try {
                        return ((string)(this[this.tableDataTableObjects.ValueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Value\' in table \'DataTableObjects\' is DBNull.", e);
                    }
                }
                set { this[this.tableDataTableObjects.ValueColumn] = value; }
            }

            /// <summary>
            /// GetChildRows returns the property rows whose ObjectKey equals this row's Key, or an
            /// empty array when there are none. The array comes back typed as
            /// DataTablePropertiesRow[] because the child table overrides GetRowType, which is what
            /// lets this cast succeed.
            /// </summary>
            public DataTablePropertiesRow[] GetDataTablePropertiesRows() {
                return ((DataTablePropertiesRow[])(this.GetChildRows(this.Table.ChildRelations["DataTableObjects_DataTableProperties"])));
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DataTablePropertiesRow : DataRow {
            /// <summary>
            /// Cached typed table, used the same way as in DataTableObjectsRow.
            /// </summary>
            private DataTablePropertiesDataTable tableDataTableProperties;

            internal DataTablePropertiesRow(DataRowBuilder rb) : base(rb) {
                this.tableDataTableProperties = ((DataTablePropertiesDataTable)(this.Table));
            }

            public string Key {
                get { return ((string)(this[this.tableDataTableProperties.KeyColumn])); }
                set { this[this.tableDataTableProperties.KeyColumn] = value; }
            }

            /// <summary>
            /// ObjectKey is the child side of the constrained relation from objects, so while the
            /// row is in the table it can only be set to null or to the Key of an existing object
            /// row; any other value throws.
            /// </summary>
            public string ObjectKey {
                get {
                    try {
                        return ((string)(this[this.tableDataTableProperties.ObjectKeyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'ObjectKey\' in table \'DataTableProperties\' is DBNull.", e);
                    }
                }
                set { this[this.tableDataTableProperties.ObjectKeyColumn] = value; }
            }

            public string Label {
                get {
                    try {
                        return ((string)(this[this.tableDataTableProperties.LabelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Label\' in table \'DataTableProperties\' is DBNull.", e);
                    }
                }
                set { this[this.tableDataTableProperties.LabelColumn] = value; }
            }

            public string Value {
                get {
                    try {
                        return ((string)(this[this.tableDataTableProperties.ValueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Value\' in table \'DataTableProperties\' is DBNull.", e);
                    }
                }
                set { this[this.tableDataTableProperties.ValueColumn] = value; }
            }

            /// <summary>
            /// Unboxing DBNull to bool throws InvalidCastException just as a string cast does, so a
            /// ShowInCallout cell that was never set surfaces as StrongTypingException.
            /// </summary>
            public bool ShowInCallout {
                get {
                    try {
                        return ((bool)(this[this.tableDataTableProperties.ShowInCalloutColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'ShowInCallout\' in table \'DataTableProperties\' is DBNull.", e);
                    }
                }
                set { this[this.tableDataTableProperties.ShowInCalloutColumn] = value; }
            }

            /// <summary>
            /// The Label column allows null, so callers that may meet an unset label call this
            /// first; reading Label on such a row would throw instead.
            /// </summary>
            public bool IsLabelNull() {
                return this.IsNull(this.tableDataTableProperties.LabelColumn);
            }

        }

        public partial class DataTableConnectorsRow {
            /// <summary>
            /// Cached typed connectors table, read by every property below.
            /// </summary>
            private DataTableConnectorsDataTable tableDataTableConnectors;

            internal DataTableConnectorsRow(DataRowBuilder rb) : base(rb) {
                this.tableDataTableConnectors = ((DataTableConnectorsDataTable)(this.Table));
            }

            /// <summary>
            /// Unlike the object and property tables, the connectors table does not mark Key
            /// non-null, so this getter carries the DBNull guard. Key holds the parent object's
            /// key; a non-null value must match an object row while the relation's constraint is
            /// enforced.
            /// </summary>
            public string Key {
                get {
                    try {
                        return ((string)(this[this.tableDataTableConnectors.KeyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Key\' in table \'DataTableConnectors\' is DBNull.", e);
                    }
                }
                set { this[this.tableDataTableConnectors.KeyColumn] = value; }
            }

            /// <summary>
            /// ChildKey names the object a connector leads to. Its relation is built without
            /// constraints, so it may hold a key that no object row has.
            /// </summary>
            public string ChildKey {
                get {
                    try {
                        return ((string)(this[this.tableDataTableConnectors.ChildKeyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'ChildKey\' in table \'DataTableConnectors\' is DBNull.", e);
                    }
                }
                set { this[this.tableDataTableConnectors.ChildKeyColumn] = value; }
            }

            public string Type {
                get {
                    try {
                        return ((string)(this[this.tableDataTableConnectors.TypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Type\' in table \'DataTableConnectors\' is DBNull.", e);
                    }
                }
                set { this[this.tableDataTableConnectors.TypeColumn] = value; }
            }

            public string Purpose {
                get {
                    try {
                        return ((string)(this[this.tableDataTableConnectors.PurposeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Purpose\' in table \'DataTableConnectors\' is DBNull.", e);
                    }
                }
                set { this[this.tableDataTableConnectors.PurposeColumn] = value; }
            }

        }

        public partial class ObjectAuditPropertyMapRow {
            /// <summary>
            /// PropertyID and ObjectTypeID are int columns; unboxing a DBNull cell to int throws,
            /// which the catch reports as StrongTypingException.
            /// </summary>
            public int PropertyID {
                get {
                    try {
                        return ((int)(this[this.tableObjectAuditPropertyMap.PropertyIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'PropertyID\' in table \'ObjectAuditPropertyMap\' is DBNull.", e);
                    }
                }
                set { this[this.tableObjectAuditPropertyMap.PropertyIDColumn] = value; }
            }

            public int ObjectTypeID {
                get {
                    try {
                        return ((int)(this[this.tableObjectAuditPropertyMap.ObjectTypeIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'ObjectTypeID\' in table \'ObjectAuditPropertyMap\' is DBNull.", e);
                    }
                }
                set { this[this.tableObjectAuditPropertyMap.ObjectTypeIDColumn] = value; }
            }
        }
    }
}

#pragma warning restore 1591
