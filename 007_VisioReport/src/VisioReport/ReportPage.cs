/*
 * Wraps one Visio page and turns queued object and connector descriptions into drawn shapes.
 * Callers add VisioObjInfo entries, grouped by type, and VisioConnectorInfo entries, then call
 * GenerateReport. GenerateReport drops one shape per object, builds VisioObject wrappers keyed by
 * object key, drops and glues one connector per connector entry, lays out the page around callout
 * handling and finally drops a titled border. Shapes are matched to their descriptions only by
 * position in the drop arrays, so both the dropping and the wrapping code must walk the
 * dictionaries in the same order. Static helpers glue connectors between shape centers and draw
 * the border.
 */
namespace VisioReport
{
	using Microsoft.Office.Interop.Visio;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Cyleno.Common;

	public partial class ReportPage
	{
        private Microsoft.Office.Interop.Visio.Page m_MainPage;
		/// <summary>
		/// Object infos grouped by type name. Each non-empty list becomes one run of shapes from
		/// the same master.
		/// </summary>
		private Dictionary<string, List<VisioObjInfo>> m_VisioObjInfoByTypes = new Dictionary<string, List<VisioObjInfo>>();
		/// <summary>
		/// Filled by InitVisioObjects and keyed by object key alone. Connector endpoints are
		/// resolved against this dictionary.
		/// </summary>
		private Dictionary<string, VisioObject> m_VisioObjects = new Dictionary<string, VisioObject>();
		/// <summary>
		/// Connectors added with bIfl false, which DropAndConnectConnectors draws and glues.
		/// </summary>
		private Dictionary<string, VisioConnectorInfo> m_VisioConnectors = new Dictionary<string, VisioConnectorInfo>();
        /// <summary>
        /// Connectors added with bIfl true. They are kept apart from m_VisioConnectors and are not
        /// drawn by DropAndConnectConnectors.
        /// </summary>
        private Dictionary<string, VisioConnectorInfo> m_IflVisioConnectors = new Dictionary<string, VisioConnectorInfo>();
        private List<Shape> m_TempConnectors = new List<Shape>();
        private string m_PageTitle;
        /// <summary>
        /// Handed to VisioLayout in Layout and stays null unless a caller sets it.
        /// </summary>
        private string m_LayoutStyle;

        public ReportPage(Microsoft.Office.Interop.Visio.Page page)
		{
			m_MainPage = page;
		}

        public ReportPage(Microsoft.Office.Interop.Visio.Page page, string pageName)
        {
            m_MainPage = page;
            // Renames the page through its universal name, which PageName and the border title
            // also read.
            m_MainPage.NameU = pageName;
        }

        /// <summary>
        /// Renders everything that was queued and should be called after all Add calls. It throws
        /// when no object info is queued.
        /// </summary>
        public void GenerateReport()
        {
            if (( m_VisioObjInfoByTypes == null ) || ( m_VisioObjInfoByTypes.Count == 0 ))
            {
                throw new InvalidOperationException("There is no one object in m_VisioObjInfoByTypes dictionary");
            }

            // Shapes and VisioObject wrappers must exist first, because the callout manager and
            // the connector gluing both read m_VisioObjects.
            DropShapes();

            ICalloutManager callMan = new CalManCGrWithObj(m_MainPage, m_VisioObjects.Values);
            callMan.ActionBeforeLayout();

            // Connectors are glued before Layout so the layout positions the shapes along with
            // their links. Callout handling then wraps the layout.
            DropAndConnectConnectors();
            Layout();

            callMan.ActionAfterLayout();

            DropAndConnectConnectorsFl();

            Log.Message("Ready. Dropping border...");
            // The border is dropped last, after Layout fits and centers the drawing. Its title is
            // the configured caption, a colon and the page name.
            DropVisioBorder(
                m_MainPage,
                Engine.VisioReportsConfig.ReportsCaption + ": " + m_MainPage.NameU,
                Engine.VisioReportsConfig.CollectedFromOnDate);
            Log.Message("Dropped.");
        }

        /// <summary>
        /// With checkShowVMs false the legend is always imported. With true it is imported only
        /// when the ShowVMs setting is on.
        /// </summary>
        public void DropVMLegend( bool checkShowVMs )
        {
            if( checkShowVMs && !Engine.VisioReportsConfig.ShowVMs )
            {
                Log.Message( "Legend was not dropped. ShowVMs: false" );
                return;
            }

            string legendFileName = Engine.LegendFileName;

            Log.Message( "Importing legend. Legend file name: " + legendFileName );

            Shape legendShape = m_MainPage.Import( legendFileName );

            double x = 100;
            double y = 70;
            
            Log.FormatMessage( "Imported. Setting position x: {0}, y {1}.", x, y );

			// Places the imported legend at the fixed coordinates 100 and 70.
			VisioUtils.SetShapePinXYmm( legendShape, x, y );

			Log.Message( "Ok" );
        }
        
        /// <summary>
        /// Resets only the in-memory queues and wrappers. Shapes already dropped on the page are
        /// not removed.
        /// </summary>
        public void ClearAllShapes()
        {
            m_VisioObjInfoByTypes.Clear();
            m_VisioObjects.Clear();
            m_IflVisioConnectors.Clear();
            m_TempConnectors.Clear();
            m_VisioConnectors.Clear();
        }

        /// <summary>
        /// Appends the page name, then sends the text to both the log and the user notification
        /// log. The formatted text is returned.
        /// </summary>
        private string Notify(string msg)
        {
            string fullmsg = string.Format("{0} ({1} page)", msg, m_MainPage.NameU);

            Log.Message(fullmsg);
            
            Engine.UserNotificator.AddLog(fullmsg);

            return fullmsg;            
        }

        private void DropShapes()
        {
            Notify(Properties.Resources.DropShapes);

			short[] resIDs = DropManyShapes();
            InitVisioObjects(resIDs);
        }

        /// <summary>
        /// Pairs resIDs[Ind] with object infos in dictionary enumeration order, the same order
        /// DropManyShapes used to build the drop array. Keys must be unique across all types,
        /// because m_VisioObjects.Add throws on a repeated key.
        /// </summary>
        private void InitVisioObjects(short[] resIDs)
        {
            int Ind = 0;
            int Rate = 20;

            foreach (List<VisioObjInfo> ObjInfos in m_VisioObjInfoByTypes.Values)
            {
                foreach (VisioObjInfo ObjInfo in ObjInfos)
                {
                    Rate = incRate(resIDs.Length, Ind, Rate);
                    
                    Microsoft.Office.Interop.Visio.Shape curShape = m_MainPage.Shapes.get_ItemFromID16(resIDs[Ind]);
                    if (curShape == null)
                    {
                        throw new InvalidOperationException("curShape == null");
                    }
                    m_VisioObjects.Add(ObjInfo.Key, new VisioObject(curShape, ObjInfo));
                    ++Ind;
                }
            }
        }

        /// <summary>
        /// Reports progress only after the percentage has passed rate by at least one. Example:
        /// count 50, i 15 and rate 20 give 15*100/50 = 30, so SetProgress(20) is called and 30 is
        /// returned. The call reports the previous value, and the first report waits for 21
        /// percent.
        /// </summary>
        private int incRate(int count, int i, int rate)
        {
            if (rate + 1 <= ((i * 100) / count))
            {
                Engine.UserNotificator.SetProgress(rate);
                rate = ((i * 100) / count);
            }
            return rate;
        }
        
        /// <summary>
        /// Builds one drop entry per object. For each type the array holds the master once,
        /// followed by count-1 empty slots. Example: type A with 3 objects and type B with 1 give
        /// [masterA, null, null, masterB]. Empty lists add nothing, matching InitVisioObjects,
        /// which has nothing to pair for them.
        /// </summary>
        private short[] DropManyShapes()
        {
            ArrayList DropArr = new ArrayList();

            foreach (KeyValuePair<string, List<VisioObjInfo>> KeyValue in m_VisioObjInfoByTypes)
            {
                string Type = KeyValue.Key;
                List<VisioObjInfo> objs = KeyValue.Value;

                if ((objs != null) && (objs.Count > 0))
                {
                    DropArr.Add(Stencils.CylenoStencil.GetVisioMasterByObjectType(Type));
                    DropArr.AddRange(new object[objs.Count - 1]);
                }
            }

            return DropManyShapesToZeroXY(DropArr.ToArray());
        }

        private short[] DropManyShapesToZeroXY(Array objectsToInstance)
        {
            return DropManyShapesToZeroXY(objectsToInstance, m_MainPage);
        }

        /// <summary>
        /// Uses the same pattern with a single connector master: one master plus Count-1 empty
        /// slots. With no connectors it returns an empty array, and the InitConnectors loop then
        /// does not run.
        /// </summary>
        private short[] DropManyConnectors()
        {
			if (m_VisioConnectors.Count == 0)
			{
				Log.Warning( "m_VisioConnectors.Count == 0" );
				return new short[0];
			}
            
            Master conn = Stencils.CylenoStencil.GetConnector();

            ArrayList DropArr = new ArrayList();
            DropArr.Add(conn);
            
            if (m_VisioConnectors.Count > 1)
            {
                DropArr.AddRange( new object[m_VisioConnectors.Count - 1] );
            }

            return DropManyShapesToZeroXY(DropArr.ToArray());
        }

		/// <summary>
		/// Copies the connector values into an array so that entry i pairs with dropped shape
		/// connectors[i]. A connector whose endpoint keys are unknown is deleted and left
		/// uncolored.
		/// </summary>
		private void InitConnectors(short[] connectors)
		{
            FormulaSet formset = new FormulaSet();

			VisioConnectorInfo[] connInfos = new VisioConnectorInfo[m_VisioConnectors.Count];
			m_VisioConnectors.Values.CopyTo(connInfos, 0);
			int Rate = 20;

			for (int i = 0; i < m_VisioConnectors.Count; ++i)
			{
                Rate = incRate(m_VisioConnectors.Count, i, Rate);
                
				VisioConnectorInfo conn = connInfos[i];
				Shape curShape = m_MainPage.Shapes.get_ItemFromID16(connectors[i]);
				
				if (ConnectConnector(conn, curShape))
				{
					// The line color comes from the connector type, so every connector of one type
					// shares a color.
					SetConnectorColor(curShape, (int)VisioConnectorInfo.GetColorByConnectorType(conn.Type));
				}
			}
		}

        /// <summary>
        /// Writes the integer color into the LineColor cell as formula text.
        /// </summary>
        private void SetConnectorColor(Shape connector, int color)
        {
            connector.get_CellsSRC(
                (short)VisSectionIndices.visSectionObject,
                (short)VisRowIndices.visRowLine,
                (short)VisCellIndices.visLineColor).FormulaU = color.ToString();
        }

		/// <summary>
		/// Looks up both endpoint keys in m_VisioObjects. On a miss it logs, deletes the connector
		/// shape and returns false. On success it glues the connector and registers it on both
		/// objects with its direction.
		/// </summary>
		private bool ConnectConnector(VisioConnectorInfo conn, Shape connectorShape)
		{
			VisioObject objFrom;
			if (false == m_VisioObjects.TryGetValue(conn.From, out objFrom))
			{
				Log.Error("Can not find connectors 'from' object.", "From: " + conn.From + Environment.NewLine + "To: " + conn.To + Environment.NewLine + "Type: " + conn.Type);
				connectorShape.Delete();
				return false;
			}
			VisioObject objTo;
			if (false == m_VisioObjects.TryGetValue(conn.To, out objTo))
			{
				Log.Error("Can not find connectors 'to' object.", "From: " + conn.From + Environment.NewLine + "To: " + conn.To + Environment.NewLine + "Type: " + conn.Type);
				connectorShape.Delete();
				return false;
			}

			ConnectConnector(connectorShape, objFrom, objTo);

			objFrom.AddConnector(connectorShape, conn, VisioObject.ConnectorDirection.from); 
			objTo.AddConnector(connectorShape, conn, VisioObject.ConnectorDirection.to);

			return true;
		}


		/// <summary>
		/// Connects Visio shape and two Visio objects.
		/// </summary>
		public static void ConnectConnector(Shape connectorShape, VisioObject visObjFrom, VisioObject visObjTo)
		{
			ConnectConnector(connectorShape, visObjFrom.Shape, visObjTo.Shape);
		}

		private static Cell CenterCell(Shape shape)
		{
			// The center cell of the shape's Align row is the glue target, so connectors attach at
			// shape centers.
			return VisioObject.GetCellSRC(shape, VisSectionIndices.visSectionObject, VisRowIndices.visRowAlign, VisCellIndices.visAlignCenter);
		}

		/// <summary>
		/// Connects Visio shape and two objects.
		/// </summary>
		public static void ConnectConnector(Shape connectorShape, Shape shapeFrom, Shape shapeTo)
		{
			// Glues the begin point to the source and the end point to the target. SendToBack then
			// keeps the line beneath the shapes it joins.
			ConnectConnectorFrom(connectorShape, shapeFrom);
			ConnectConnectorTo(connectorShape, shapeTo);
			connectorShape.SendToBack();
		}

		public static void ConnectConnectorFrom(Shape connectorShape, Shape shapeFrom)
		{
			ConnectConnectorFrom(connectorShape, CenterCell(shapeFrom));
		}

		public static void ConnectConnectorTo(Shape connectorShape, Shape shapeTo)
		{
			ConnectConnectorTo(connectorShape, CenterCell(shapeTo));
        }

		private static void ConnectConnectorTo(Shape connectorShape, Cell toCenterCell)
        {
            // Gluing EndX of the one-dimensional connector moves its whole end point onto the
            // target cell.
            connectorShape.get_CellsSRC(
                (short)VisSectionIndices.visSectionObject,
                (short)VisRowIndices.visRowXForm1D,
                (short)VisCellIndices.vis1DEndX).GlueTo(toCenterCell);
        }

		private static void ConnectConnectorFrom(Shape connectorShape, Cell fromCenterCell)
		{
			// Gluing BeginX of the one-dimensional connector moves its whole begin point onto the
			// source cell.
			connectorShape.get_CellsSRC(
                (short)VisSectionIndices.visSectionObject,
                (short)VisRowIndices.visRowXForm1D,
                (short)VisCellIndices.vis1DBeginX).GlueTo(fromCenterCell);
		}

        private void DropAndConnectConnectors()
        {
            Notify(Properties.Resources.ConnectObjects);

            short[] connShapes = DropManyConnectors();
            InitConnectors(connShapes);
        }

        private void DropAndConnectConnectorsFl()
        {
        }

        /// <summary>
        /// Applies the layout style, then fits the page to the drawing and centers it. The border
        /// dropped afterwards depends on this final page size.
        /// </summary>
        private void Layout()
        {
            Notify(Properties.Resources.Layout);

            VisioLayout vl = new VisioLayout();

            vl.LayoutStyle = m_LayoutStyle;
            
            vl.Layout(m_MainPage);

            vl.FitPage(m_MainPage);

            vl.CenterDrawing(m_MainPage);
        }
        
        /// <summary>
        /// Drops the border master at the origin and sets its text to the title. It then appends
        /// the date line to the first sub-shape that has a caption field. When no such sub-shape
        /// exists, the border is returned with the title only.
        /// </summary>
        public static Shape DropVisioBorder(Page page, string sTitle, string sCollectedFromOnDate)
        {
            Master borderMaster = Stencils.CylenoStencil.Border;

            Shape VisBorder = page.Drop(borderMaster, 0, 0);

            VisBorder.Text = sTitle;

            Shape msIntro = null;

            foreach (Shape shape in VisBorder.Shapes)
            {
                // Passing 0 to CellExistsU counts inherited cells as well as local ones.
                bool isTitleCaption = Convert.ToBoolean(shape.get_CellExistsU("Prop.CaptionField", Convert.ToInt16(false)));

                if (isTitleCaption)
                {
                    msIntro = shape;
                    break;
                }
            }

            if (msIntro == null)
            {
                return VisBorder;
            }

            Characters msIntroCharacters = msIntro.Characters;

            int end = msIntroCharacters.CharCount;

            // Collapses the range to the end of the existing text so the assigned text is inserted
            // after it rather than replacing it. Size 12 and style 0 are then applied to this
            // Characters range.
            msIntroCharacters.Begin = end;
            msIntroCharacters.End = end;
            msIntroCharacters.Text = Environment.NewLine + sCollectedFromOnDate;
            msIntroCharacters.set_CharProps((short)VisCellIndices.visCharacterSize, 12);
            msIntroCharacters.set_CharProps((short)VisCellIndices.visCharacterStyle, 0);

            return VisBorder;
        }

        #region Page properties

        public string PageName
        {
            get { return m_MainPage.NameU; }
            set { m_MainPage.NameU = value; }
        }

        public string PageTitle
        {
            get { return m_PageTitle; }
            set { m_PageTitle = value; }
        }

        public string LayoutStyle
        {
            get { return m_LayoutStyle; }
            set { m_LayoutStyle = value; }
        }

        public Microsoft.Office.Interop.Visio.Page Page
        {
            get { return m_MainPage; }
        }

        #endregion

        /// <summary>
        /// Finds the type list first, then the first entry with a matching key. It returns null
        /// when the type is unknown or no key matches.
        /// </summary>
        public VisioObjInfo GetObjInfo( string key, string type )
        {
            List<VisioObjInfo> infos = null;

            if ( m_VisioObjInfoByTypes.TryGetValue( type, out infos ) )
            {
                return infos.Find( delegate( VisioObjInfo cur_obj_info ) { return cur_obj_info.Key == key; } );
            }

            return null;
        }
        
        public bool IsContainsObjInfo( string key, string type )
        {
            return GetObjInfo( key, type ) != null;
        }

        public bool IsContainsObjInfo( VisioObjInfo obj_info )
        {
            return IsContainsObjInfo( obj_info.Key, obj_info.Type );
        }

        /// <summary>
        /// A duplicate is an existing entry with the same key and type; it is logged and skipped.
        /// The list for a new type is created on first use.
        /// </summary>
        public void AddVisioObjectInfo(VisioObjInfo visObjInfo)
        {
            if (visObjInfo == null)
            {
                throw new ArgumentNullException("visObjInfo");
            }
            
			if ( IsContainsObjInfo( visObjInfo ) )
			{
				Log.Error( "Duplicated object.", "Key: " + visObjInfo.Key + " Caption: " + visObjInfo.Caption + " Type: " + visObjInfo.Type );
				return;
			}

			List<VisioObjInfo> list = null;

            if ( false == m_VisioObjInfoByTypes.TryGetValue( visObjInfo.Type, out list ) )
            {
                list = new List<VisioObjInfo>();
                m_VisioObjInfoByTypes.Add( visObjInfo.Type, list );
            }

            list.Add(visObjInfo);
        }
        
        /// <summary>
        /// The bIfl flag selects which of the two connector dictionaries receives the entry. A
        /// duplicate Key is logged and the call is ignored.
        /// </summary>
        public void AddVisioConnector(VisioConnectorInfo VisConn, bool bIfl)
        {
            Dictionary<string, VisioConnectorInfo> conns;

            if (bIfl)
            {
                conns = m_IflVisioConnectors;
            }
            else
            {
                conns = m_VisioConnectors;
            }

            if (conns.ContainsKey(VisConn.Key))
            {
				Log.Error( "Duplicated connector.", "From: " + VisConn.From + " To: " + VisConn.To + " Type: " + VisConn.Type );
				return;
            }

            conns.Add(VisConn.Key, VisConn);
        }
    }
}
