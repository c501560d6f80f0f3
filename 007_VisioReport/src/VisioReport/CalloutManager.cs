/*
 * Places annotation callouts next to report objects on a Visio page and fills them with the
 * objects' custom properties. CalloutEl owns one callout shape. Drop places it. SetElement glues
 * its control point to the target shape, writes one text field per shown property and then guards
 * the control formulas. The two manager classes wrap the page layout step: ActionBeforeLayout
 * drops the callouts and ties each to its object, and ActionAfterLayout releases them again. One
 * manager links callout groups to objects with temporary connectors, the other has each object
 * group the callout with itself, and both do nothing while UseCallouts is off.
 */
using System;
using System.Collections.Generic;
using Visio = Microsoft.Office.Interop.Visio;
using Utils = Utilities.Utils;

namespace VisioReport
{
    /// <summary>
    /// One callout shape bound to a single VisioObject. m_Shape stays null until Drop runs, so
    /// every member that touches the shape needs Drop first.
    /// </summary>
    public class CalloutEl
    {
        #region  Declarations
        private Visio.Shape m_Shape;

        private string m_Caption;
        #endregion

        /// <summary>
        /// Only the first row (index 0) of the Controls section is used. Its X is glued to the
        /// target, and both its X and Y are guarded.
        /// </summary>
        private Visio.Cell CtlX
        {
            get { return m_Shape.get_CellsSRC((short)Visio.VisSectionIndices.visSectionControls, 0, (short)Visio.VisCellIndices.visCtlX); }
        }

        private Visio.Cell CtlY
        {
            get { return m_Shape.get_CellsSRC((short)Visio.VisSectionIndices.visSectionControls, 0, (short)Visio.VisCellIndices.visCtlY); }
        }

        private VisioObject m_VisObj;

        /// <summary>
        /// Конструктор объекта аннотации. Есть авязка на объект к которому аннотация привязана. Объект должен иметь метод SetCallout, который связывает объект с выноской.
        /// </summary>
        /// <param name="visObj"></param>
        public CalloutEl(VisioObject visObj)
        {
            m_VisObj = visObj;
        }

        /// <summary>
        /// Защищает формулы координат управляющей точки выноски от изменения.
        /// </summary>
        private void GuardCallout()
        {
            // Wraps whatever formula is there, so after SetElement the glue reference in CtlX
            // becomes GUARD(...) and Visio keeps it when the callout is moved. A second call would
            // nest it as GUARD(GUARD(...)).
            string cellFormulaX = CtlX.FormulaU;
            CtlX.FormulaU = String.Format("GUARD({0})", cellFormulaX);

            string cellFormulaY = CtlY.FormulaU;
            CtlY.FormulaU = String.Format("GUARD({0})", cellFormulaY);
        }

        /// <summary>
        /// Генератор для поля. Ссылается на ячейку Prop.Row_X
        /// </summary>
        /// <param name="shape">Ссылка на объект, котрый заполняет поля</param>
        /// <param name="indexRow">номер ряда поля на выноске</param>
        /// <returns></returns>
        private string FormatFieldFormula(Visio.Shape shape, int indexRow)
        {
            // Builds a text-field formula that shows one property row as "Label: Value" followed
            // by a newline. For NameU Sheet.5 and row 3 it yields 'Sheet.5'!Prop.Row_3.Label&":
            // "&'Sheet.5'!Prop.Row_3.Value&"<newline>", so a row labeled CPU with value 4 shows
            // CPU: 4. Quoting the name keeps references valid for names that contain dots or
            // spaces.
            return
                string.Format(
                    "\'{0}\'!Prop.Row_{1}.Label&\": \"&\'{0}\'!Prop.Row_{1}.Value&\"\n\"", shape.NameU, indexRow);                         
        }

        /// <summary>
        /// Проигрывает все дополнительные свойства объекта от которого берется аннотация.
        /// </summary>
        private void PropsToFields( Visio.Shape shape, VisObjProperty[] props)
        {
            //не будем рисовать объекты, которые не содержат в себе данных для отображения.
            if (props == null || props.Length == 0)
                return;
            string charFormula = string.Empty;

            // Field positions are tracked by moving the Begin/End range over the callout's own
            // text, while the formulas point at the other shape passed in.
            Visio.Characters shapeChars = m_Shape.Characters;
            int end_symbol = 0;

            for (int i = 0; i < props.Length; i++)
                // ищем только те у которых в ShapeSheet отображать в аннотации равно 1
                if(props[i].show_in_callout)
                {   
                    // end_symbol starts at 0, so the first field goes at the start of the text and
                    // each later one starts where the previous range ended, which keeps the fields
                    // in props order.
                    shapeChars.Begin = end_symbol;
                    // The row number is the 1-based position in props, not the position among
                    // shown items. If props[0] is hidden and props[1] is shown, the single field
                    // refers to Prop.Row_2, so props must be ordered like the shape's Prop rows.
                    charFormula = FormatFieldFormula( shape, i + 1 );
                    int size_of_txt = charFormula.Length + 1 ; // количество символов для нашей записи + перевод строки
                    shapeChars.End += size_of_txt;
                    shapeChars.AddCustomFieldU(charFormula, 0);
                    end_symbol = shapeChars.End; // обновляем только после того, как нашли размер нашей записи и добавили в аннотацию 
                }
        }

        //создаем на странице аннотацию
        public void Drop(Visio.Page page)
        {
            // The master comes from the shared stencil, so Stencils.OpenStencils must have run
            // before any callout is dropped.
            var mstCallout = Stencils.CylenoStencil.MainCallout;
            
            // Dropped at page coordinates (6, 0). Calling Drop again replaces m_Shape without
            // deleting the earlier shape.
            m_Shape = page.Drop(mstCallout, 6, 0);
        }

        /// <summary>
        /// Вытаскивает координаты центра фигуры.
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private Visio.Cell GetShapesCenter(Visio.Shape shape)
        {
            // Despite the name, only PinX is returned. Gluing CtlX to it ties the control point to
            // the object's horizontal pin.
            return shape.get_CellsSRC((short)Visio.VisSectionIndices.visSectionObject, 
                (short)Visio.VisRowIndices.visRowXFormOut, (short)Visio.VisCellIndices.visXFormPinX);
        }

        /// <summary>
        /// Вызывается объектом. Наполняет аннотацию данными и привязывает в объекту.
        /// </summary>
        /// <param name="shape">Объект, для которого выполняется записи</param>
        /// <param name="props">Дополнительные свойства объекта, которые отобразятся на аннотации</param>
        public void SetElement(Visio.Shape shape, VisObjProperty[] props)
        {
            // Order matters. Glue first so CtlX holds the reference to the target's PinX, then add
            // the fields, and guard last so the glue formula is what gets protected.
            Visio.Cell shapeCenter = GetShapesCenter(shape);
            CtlX.GlueTo(shapeCenter);
            PropsToFields(shape, props);
            GuardCallout();
        }

        /// <summary>
        /// Регистрирует аннотацию в объекте.
        /// </summary>
        public void Initialize()
        {
            // Only passes this instance to the object; nothing is filled or glued here.
            m_VisObj.SetCallout(this);
        }

        #region  Members

        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }

        public Visio.Shape Shape
        {
            get { return m_Shape; }
        }

        /// <summary>
        /// Deletes the shape from the page, but m_Shape keeps pointing at it.
        /// </summary>
        public void Destroy()
        {
            m_Shape.Delete();
        }

        #endregion Members
    }

	
    /// <summary>
    /// Wraps a callout in a one-shape Visio group so other shapes can connect to the group, and
    /// Ungroup unwraps it again. The group is created in the constructor, so the callout must
    /// already be dropped.
    /// </summary>
    class GroupedCalloutEl
    {
        private CalloutEl m_Callout;
        private Visio.Shape m_GroupedCalloutShape;

        public Visio.Shape Shape
        {
            get { return m_GroupedCalloutShape; }
            set { m_GroupedCalloutShape = value; }
        }

        public GroupedCalloutEl(CalloutEl callout)
        {
            m_Callout = callout;
            m_GroupedCalloutShape = m_Callout.Shape.Group();
        }

        public CalloutEl Ungroup()
        {
            // Dissolving the group leaves the original callout shape on the page, which is why the
            // stored CalloutEl is returned unchanged.
            m_GroupedCalloutShape.Ungroup();
            return m_Callout;
        }
    }

    /// <summary>
    /// Template for the callout managers: each public action logs, checks the UseCallouts setting
    /// and only then calls the subclass step. The setting is read on every call, so the before and
    /// after steps are gated separately.
    /// </summary>
    abstract class BaseCalloutManager : ICalloutManager
    {
        protected Visio.Page m_Page;
        protected IEnumerable<VisioObject> m_VisObjects;

        public BaseCalloutManager(Visio.Page page, IEnumerable<VisioObject> visObjects)
        {
            m_Page = page;
            m_VisObjects = visObjects;
        }

        protected abstract void ActionBeforeLayoutImpl();

        protected abstract void ActionAfterLayoutImpl();

        public void ActionBeforeLayout()
        {
            Cyleno.Common.Log.Message("ActionBeforeLayout. UseCallouts: " + Engine.VisioReportsConfig.UseCallouts.ToString());
            if (!Engine.VisioReportsConfig.UseCallouts)
                return;
            ActionBeforeLayoutImpl();
        }

        public void ActionAfterLayout()
        {
            Cyleno.Common.Log.Message("ActionAfterLayout. UseCallouts: " + Engine.VisioReportsConfig.UseCallouts.ToString());
            if (!Engine.VisioReportsConfig.UseCallouts)
                return;
            ActionAfterLayoutImpl();
        }
    }

    /// <summary>
    /// Before layout, each callout is dropped, grouped and connected to its object with a temporary
    /// dynamic connector. After layout the connectors are deleted, the groups are dissolved and
    /// each callout is registered with its object.
    /// </summary>
    class CalManGCConToObj : BaseCalloutManager
    {
        /// <summary>
        /// Both lists are filled by DropAndConnectCallouts and consumed by InitializeCallouts. The
        /// connector list is cleared afterwards; the group list is not.
        /// </summary>
        List<Visio.Shape> m_TempCalloutsConnectors = new List<Visio.Shape>();
        List<GroupedCalloutEl> m_GroupedCallouts = new List<GroupedCalloutEl>();

        public CalManGCConToObj(Visio.Page page, IEnumerable<VisioObject> visObjects)
            : base(page, visObjects)
        {
        }

        protected override void ActionBeforeLayoutImpl()
        {
            DropAndConnectCallouts(m_Page, m_VisObjects);
        }

        protected override void ActionAfterLayoutImpl()
        {
            InitializeCallouts();
        }

        private void DropAndConnectCallouts(Visio.Page page, IEnumerable<VisioObject> visObjects)
        {
            foreach (VisioObject visObj in visObjects)
            {
                if (visObj.NeedCallout)
                {
                    CalloutEl callout = new CalloutEl(visObj);
                    callout.Drop(page);
                    GroupedCalloutEl groupedCallout = new GroupedCalloutEl(callout);
                    m_GroupedCallouts.Add(groupedCallout);

                    var dynConnector = page.Drop(Stencils.CylenoStencil.GetConnector(), 0, 0);
                    // The connector joins the group shape rather than the bare callout shape.
                    ReportPage.ConnectConnector(dynConnector, groupedCallout.Shape, visObj.Shape);
                    m_TempCalloutsConnectors.Add(dynConnector);
                }
            }
        }

        /// <summary>
        /// Public, so calling it directly skips the UseCallouts check that ActionAfterLayout makes.
        /// </summary>
        public void InitializeCallouts()
        {
            // Connectors go first because they are glued to the group shapes that Ungroup
            // dissolves.
            DestroyTempConnectors();

            foreach (var groupedCallout in m_GroupedCallouts)
            {
                CalloutEl callout = groupedCallout.Ungroup();
                callout.Initialize();
            }
        }

        private void DestroyTempConnectors()
        {
            foreach (Visio.Shape connector in m_TempCalloutsConnectors)
            {
                connector.Delete();
            }
            m_TempCalloutsConnectors.Clear();
        }
    }
    /// <summary>
    /// Each object holds its callout in a group during layout. Before layout the callout is
    /// dropped, registered and grouped with the object; afterwards the object ungroups it.
    /// </summary>
    class CalManCGrWithObj : BaseCalloutManager
    {
        public CalManCGrWithObj(Visio.Page page, IEnumerable<VisioObject> visObjects)
            : base(page, visObjects)
        {
        }
        protected override void ActionBeforeLayoutImpl()
        {
            DropCalloutsAndGroupWithObjects(m_Page, m_VisObjects);
        }

        protected override void ActionAfterLayoutImpl()
        {
            UngroupObjectsAndCallouts(m_VisObjects);
        }

        private void DropCalloutsAndGroupWithObjects(Visio.Page page, IEnumerable<VisioObject> visObjects)
        {
            foreach (VisioObject visObj in visObjects)
            {
                if (visObj.NeedCallout)
                {
                    CalloutEl callout = new CalloutEl(visObj);
                    callout.Drop(page);
                    // Registration happens before grouping here, while the connector manager
                    // registers only after layout.
                    callout.Initialize();
                    visObj.GroupWithCallout(callout, page);
                }
            }
        }

        private void UngroupObjectsAndCallouts(IEnumerable<VisioObject> visObjects)
        {
            foreach (VisioObject visObj in visObjects)
            {
                // NeedCallout must give the same answer it gave before layout; otherwise an object
                // is asked to ungroup a callout it never grouped, or a grouped one is skipped.
                if (visObj.NeedCallout)
                {
                    CalloutEl callout = visObj.UngroupCallout();
                    // A null result means the object had no callout grouped with it, which is
                    // treated as a broken state and stops the run.
                    if (callout == null)
                        throw new InvalidOperationException("callout == null");
                }
            }
        }
    }
}
