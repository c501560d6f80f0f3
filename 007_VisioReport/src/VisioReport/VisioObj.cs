/*
 * Wraps a Visio shape that stands for one report object. Its name, text and custom properties come
 * from a VisioObjInfo, and it records the connectors attached to it. Properties are written as
 * Shape Data rows through a FormulaSet, which queues section/row/cell triples with formulas so
 * they can be applied to the shape in one call. When a property is flagged for a callout, the
 * shape can be grouped with a callout shape and later ungrouped. Ungrouping restores the original
 * shape and reattaches each recorded connector to it. While grouped, Shape, Caption and GetCellSRC
 * act on the group shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Visio = Microsoft.Office.Interop.Visio;
using Cyleno.Common;

namespace VisioReport
{
    /// <summary>
    /// Describes one Shape Data row. The value and label are turned into cell formulas, and
    /// show_in_callout feeds NeedCallout.
    /// </summary>
    public class VisObjProperty
    {
        public string name = null;
        public string prop_value = null;
        public string label = null;
        public bool show_in_callout = false;
    }

    /// <summary>
    /// The input handed to the VisioObject constructor: Key becomes the shape's universal name,
    /// Caption its text, and Properties its data rows.
    /// </summary>
    public class VisioObjInfo
    {
        protected List<VisObjProperty> m_Properties = null;
        public List<VisObjProperty> Properties
        {
            get { return m_Properties; }
            set { m_Properties = value; }
        }

        protected string m_Type = string.Empty;
        protected string m_Key = string.Empty;
        protected string m_Caption = string.Empty;

        #region  -- Constructors --

        public VisioObjInfo()
        {
        }

        /// <summary>
        /// Caption keeps its empty default, so the shape text is set to empty unless Caption is
        /// assigned before the VisioObject is built.
        /// </summary>
        public VisioObjInfo( string type, string key )
        {
            m_Type = type;
            m_Key = key;
        }

        #endregion

        #region  -- Public Methods --

        public string Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }

        public string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }
        #endregion
    }

    public class VisioObject
    {
        #region Public

        public List<VisioConnector> Connectors
        {
            get
            {
                return m_Connectors;
            }
            set
            {
                m_Connectors = value;
            }
        }

        /// <summary>
        /// The direction is stored with the connector so that UngroupCallout knows which end to
        /// reattach to this object.
        /// </summary>
        public void AddConnector(Visio.Shape connShape, VisioConnectorInfo visConnInfo, ConnectorDirection connDirection)
        {
            m_Connectors.Add(new VisioConnector(connShape, visConnInfo, connDirection));
        }

        public enum ConnectorDirection : int
        {
            from = 0,
            to = 1,
        };

        public Visio.Shape Shape
        {
            get
            {
                return m_Shape;
            }
        }

        /// <summary>
        /// Reads the text of the current m_Shape, which is the group shape after GroupWithCallout.
        /// </summary>
        public string Caption
        {
            get { return m_Shape.Text; }
        }

        /* Any properties shown in callout? */
        public bool NeedCallout
        {
            // Returns false when the constructor got a null or empty property list, and true as
            // soon as it finds one flagged property.
            get
            {
                if (m_Properties == null)
                {
                    return false;
                }
                foreach (VisObjProperty prop in m_Properties)
                {
                    if (prop.show_in_callout)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public class VisioConnector
        {
            private ConnectorDirection m_Direction;
            private Visio.Shape m_ConnShape;
            private VisioConnectorInfo m_ConnInfo;
            public VisioObject.ConnectorDirection Direction
            {
                get
                {
                    return m_Direction;
                }
                set
                {
                    m_Direction = value;
                }
            }

            public Visio.Shape Shape
            {
                get
                {
                    return m_ConnShape;
                }
                set
                {
                    m_ConnShape = value;
                }
            }

            public VisioConnectorInfo Info
            {
                get
                {
                    return m_ConnInfo;
                }
                set
                {
                    m_ConnInfo = value;
                }
            }

            public VisioConnector(Visio.Shape connShape, VisioConnectorInfo visConnInfo, ConnectorDirection direction)
            {
                m_ConnShape = connShape;
                m_ConnInfo = visConnInfo;
                m_Direction = direction;
            }

        }

        #endregion

        #region Private

        protected List<VisioConnector> m_Connectors = new List<VisioConnector>();

        #endregion

        #region Constructor
        /// <summary>
        /// The name and text are written to the shape before its data rows are added.
        /// </summary>
        public VisioObject(Visio.Shape shape, VisioObjInfo obj_info)
        {
            m_Shape = shape;
            m_Shape.NameU = obj_info.Key;
            m_Shape.Text = obj_info.Caption;
            SetProperties(obj_info.Properties);
        }
        #endregion

        /// <summary>
        /// Wraps the value in double quotes and doubles any quote inside it. Example: a"b becomes
        /// "a""b".
        /// </summary>
        protected string FormatValue(string s_val)
        {
            StringBuilder result = new StringBuilder("\"");
            foreach (char ch in s_val)
            {
                if (ch == '\"')
                {
                    result.Append("\"\"");
                }
                else
                {
                    result.Append(ch);
                }
            }
            result.Append('\"');
            return result.ToString();
        }

        /// <summary>
        /// A null or empty value leaves the row added by SetProperties without formulas, and its
        /// label is skipped too. The label is written whenever it differs from string.Empty.
        /// </summary>
        protected void SetStringProperty(VisObjProperty prop, short row, FormulaSet formulaSet)
        {
            if (string.IsNullOrEmpty(prop.prop_value))
            {
                return;
            }
            string prop_param = VisioUtils.StringToFormula(prop.prop_value);
            formulaSet.AddFormula(Visio.VisSectionIndices.visSectionProp, row,
                Visio.VisCellIndices.visCustPropsValue, prop_param);
            if (prop.label != string.Empty)
            {
                string label_param = VisioUtils.StringToFormula(prop.label);
                formulaSet.AddFormula(Visio.VisSectionIndices.visSectionProp, row,
                    Visio.VisCellIndices.visCustPropsLabel, label_param);
            }
        }

        /// <summary>
        /// Starts from an empty selection and adds the callout and then the object shape. Group
        /// returns a new shape, which replaces m_Shape, while the original shape is kept in
        /// ShapeCalloutGroup so UngroupCallout can bring it back.
        /// </summary>
        public void GroupWithCallout(CalloutEl callout, Visio.Page page)
        {
            Visio.Selection selection = page.CreateSelection(
                Visio.VisSelectionTypes.visSelTypeEmpty,
                Visio.VisSelectMode.visSelModeSkipSuper);
            m_ShapeCalloutGroup = new ShapeCalloutGroup();
            m_ShapeCalloutGroup.Callout = callout;

            selection.Select(callout.Shape, (short)Visio.VisSelectArgs.visSelect);
            m_ShapeCalloutGroup.ObjectShape = this.m_Shape;
            selection.Select(this.m_Shape, (short)Visio.VisSelectArgs.visSelect);
            m_ShapeCalloutGroup.GroupShape = selection.Group();
            m_Shape = m_ShapeCalloutGroup.GroupShape;
        }

        /// <summary>
        /// Returns null, and changes nothing, when no property is flagged for a callout. Otherwise
        /// it ungroups the current group shape and switches m_Shape back to the object shape.
        /// </summary>
        public CalloutEl UngroupCallout()
        {
            if (NeedCallout)
            {
                m_Shape.Ungroup();
                if (m_ShapeCalloutGroup == null)
                {
                    // Reached when NeedCallout is true but GroupWithCallout never ran. By this
                    // point Ungroup has already been called on m_Shape.
                    throw new InvalidOperationException("m_ShapeCalloutGroup == null");
                }
                m_Shape = m_ShapeCalloutGroup.ObjectShape;

                // Each recorded connector is attached again to the restored object shape, at its
                // from or to end according to its direction.
                foreach (VisioConnector connector in m_Connectors)
                {
                    if (connector.Direction == ConnectorDirection.from)
                    {
                        ReportPage.ConnectConnectorFrom(connector.Shape,
                            m_ShapeCalloutGroup.ObjectShape);
                    }
                    else
                    {
                        ReportPage.ConnectConnectorTo(connector.Shape,
                           m_ShapeCalloutGroup.ObjectShape);
                    }
                }
                return m_ShapeCalloutGroup.Callout;
            }
            return null;
        }

        /// <summary>
        /// Stores the callout, the original object shape and the group created from them, so the
        /// grouping can be undone.
        /// </summary>
        public class ShapeCalloutGroup
        {
            private CalloutEl m_Callout;
            private Visio.Shape m_ObjectShape;
            private Visio.Shape m_GroupShape;

            public CalloutEl Callout
            {
                get { return m_Callout; }
                set { m_Callout = value; }
            }
            public Visio.Shape GroupShape
            {
                get { return m_GroupShape; }
                set { m_GroupShape = value; }
            }
            public Visio.Shape ObjectShape
            {
                get { return m_ObjectShape; }
                set { m_ObjectShape = value; }
            }
        }

        /// <summary>
        /// Passes the current m_Shape, which is the group shape while grouped, together with the
        /// stored property array.
        /// </summary>
        public void SetCallout(CalloutEl callout)
        {
            callout.SetElement(m_Shape, m_Properties);
        }

        /// <summary>
        /// A prefix test: true when propLabel starts with propName. An empty propName matches any
        /// label, and this IndexOf overload compares using the current culture.
        /// </summary>
        private bool IsProperty(string propLabel, string propName)
        {
            return propLabel.IndexOf(propName, 0) == 0;
        }
        /// <summary>
        /// Returns false and leaves m_Properties null for a null or empty list.
        /// </summary>
        private bool SetProperties(List<VisObjProperty> props)
        {
            if (props == null || props.Count == 0)
            {
                return false;
            }

            // Adds one row per property at index 0 of the custom property section, so row i holds
            // the i-th list entry.
            m_Shape.AddRows((short)Visio.VisSectionIndices.visSectionProp, 0, (short)Visio.VisRowTags.visTagDefault, (short)props.Count);
            FormulaSet formulaSet = new FormulaSet();
            short row = 0;
            foreach (VisObjProperty prop in props)
            {
                SetStringProperty(prop, row, formulaSet);
                row++;
            }
            // All queued formulas are applied to the shape in one call, using universal syntax.
            formulaSet.SetFormulasTo(m_Shape, (short)Visio.VisSetFormulaFlags.visSetUniversalSyntax);
            // The array holds the same property objects, but adding or removing list items
            // afterwards does not change it.
            m_Properties = props.ToArray();
            return true;
        }

        public Visio.Cell GetCellSRC(Visio.VisSectionIndices section, Visio.VisRowIndices row,
            Visio.VisCellIndices cell)
        {
            return m_Shape.get_CellsSRC((short)section, (short)row, (short)cell);
        }

        /// <summary>
        /// Static form of the cell lookup for any shape. It casts the enum indices to short as
        /// get_CellsSRC requires.
        /// </summary>
        public static Visio.Cell GetCellSRC(Visio.Shape shape, Visio.VisSectionIndices section, Visio.VisRowIndices row,
            Visio.VisCellIndices cell)
        {
            return shape.get_CellsSRC((short)section, (short)row, (short)cell);
        }
        protected Visio.Shape m_Shape = null;
        protected VisObjProperty[] m_Properties = null;
        private ShapeCalloutGroup m_ShapeCalloutGroup = null;
    }

    public partial class FormulaSet
    {
        /// <summary>
        /// Keeps parallel storage: three shorts per formula (section, row, cell) in m_SrcStream,
        /// and the formula text at the matching position in m_Formulas. Formula i pairs with
        /// entries 3i to 3i+2.
        /// </summary>
        private List<short> m_SrcStream = new List<short>();

        private ArrayList m_Formulas = new ArrayList();

        public void AddFormula(Visio.VisSectionIndices section, short row, Visio.VisCellIndices cell, string formula)
        {
            m_SrcStream.Add((short)section);
            m_SrcStream.Add(row);
            m_SrcStream.Add((short)cell);
            m_Formulas.Add(formula);
        }

        /// <summary>
        /// Casts the row enum to short and defers to the overload above.
        /// </summary>
        public void AddFormula(Visio.VisSectionIndices section, Visio.VisRowIndices row, Visio.VisCellIndices cell, string formula)
        {
            AddFormula(section, (short)row, cell, formula);
        }
    }
}
