/*
 * Reads performance records through the generic table layer; createObject turns each reader row
 * into a PerfData bound to the same connection, scheme and database. Static helpers build filters
 * on recordTime from UTC DateTime values converted with PerfData.DateTimeToDB. The instance
 * queries use such filters to find the earliest and latest record times, and to estimate a
 * sampling step from up to ten rows sorted on recordTime.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using MonitorWebAccess.db;

namespace MonitorWebAccess
{
	public class PerfDataTable : global::MonitorWebAccess.db.Table<PerfData>
	{
		protected Database m_Database;

		internal PerfDataTable(Connection i_Connection,
		                       IScheme i_Scheme,
		                       Database i_Database)
			: base(i_Connection, i_Scheme)
		{
			m_Database = i_Database;
		}

		protected override PerfData createObject(SqlDataReader i_SqlReader)
		{
			return new PerfData(i_SqlReader, m_Connection, m_Scheme, m_Database);
		}

		public static ISqlFilter CreateTimeFilter(DateTime i_TimeUtc, global::MonitorWebAccess.db.FieldFilter.Comparation i_Cmp)
		{
			return new global::MonitorWebAccess.db.FieldFilter(PerfDataScheme.fn_recordTime, PerfData.DateTimeToDB(i_TimeUtc), i_Cmp);
		}

		public static ISqlFilter CreateTimeFilter(DateTime i_StartDateUtc, DateTime i_EndDateUtc)
		{
			// Both bounds are inclusive, so records exactly at the start or end time match.
			return new AndFilter(
					 CreateTimeFilter(i_StartDateUtc, global::MonitorWebAccess.db.FieldFilter.Comparation.GreaterOrEqual),
					 CreateTimeFilter(i_EndDateUtc, global::MonitorWebAccess.db.FieldFilter.Comparation.LessOrEqual));
		}

		internal DateTime? GetMinTime(ISqlFilter i_Filter)
		{
			SelectCommandInitializer l_Builder = new SelectCommandInitializer(this,
																	i_Filter,
																	null,
																	new SelectQueryMinField(PerfDataScheme.fn_recordTime));
			object l_Value = executeScalar(l_Builder);

			// SQL MIN returns NULL when no row matches the filter, which becomes a null result;
			// other values are converted back from the stored form to UTC.
			if (Convert.IsDBNull(l_Value))
				return null;
			else
				return PerfData.DBTimeToUTC(Converter.ToInt64(l_Value).Value);
		}

		internal DateTime? GetMaxTime(ISqlFilter i_Filter)
		{
			SelectCommandInitializer l_Builder = new SelectCommandInitializer(this,
																	i_Filter,
																	null,
																	new SelectQueryMaxField(PerfDataScheme.fn_recordTime));
			object l_Value = executeScalar(l_Builder);

			if (Convert.IsDBNull(l_Value))
				return null;
			else
				return PerfData.DBTimeToUTC(Converter.ToInt64(l_Value).Value);
		}

		internal TimeSpan GetAverageStep(ISqlFilter i_Filter)
		{
			SelectCommandInitializer l_CommandInitializer =
				new SelectCommandInitializer(this,
											 i_Filter,
											 new FieldSorter(PerfDataScheme.fn_recordTime),
											 new TopFilter(10));

			IList<PerfData> l_List = execute(l_CommandInitializer);
			// With zero or one row there is no interval to measure, so a zero span is returned.
			if (l_List.Count < 2)
				return new TimeSpan(0);

			const double minimalTicks = 0.0002;
			double averageStepTicks = 0;
			for(int i =1; i < l_List.Count; i++)
			{
				DateTime currTime = l_List[i].TimeUtc;
				double currStep = currTime.Ticks - l_List[i-1].TimeUtc.Ticks;
				// Ticks are whole numbers, so this only lifts zero or negative steps (equal or
				// out-of-order times) to a tiny positive value.
				if (currStep < minimalTicks)
					currStep = minimalTicks;

				averageStepTicks = averageStepTicks + currStep;
			}

			// Mean over Count - 1 gaps, truncated to whole ticks; for example, times 0s, 10s and
			// 20s give two 10s steps and a 10s result.
			TimeSpan l_TimeStep = new TimeSpan((long)(averageStepTicks / (l_List.Count - 1)));

			// If every step was clamped, for example three rows with the same time, the sum 0.0004
			// over 2 gaps truncates to 0 ticks and a one-minute default is used instead.
			if(l_TimeStep.Ticks <= 0)
				l_TimeStep = new TimeSpan(0, 1, 0);

			return l_TimeStep;
		}
	}
}
