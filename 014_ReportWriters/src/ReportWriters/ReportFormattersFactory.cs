using System;
using System.Collections.Generic;
using System.Reflection;

namespace ReportWriters
{
    /// <summary>
    /// This factory class will create the reporter (formatter) object. It uses the reflection approach in order to create the reporter object base on it's type.
    /// Type of reporter object must be known before hand, and formatter must implement the IReportFormatter interface. Default constructor should exist for that type.
    /// Usage: ReportFormattersFactory.TryCreateFormatter(type) will create the specified type object (it's type must be known!) of the reporter.
    /// </summary>
    public class ReportFormattersFactory
    {
        /// <summary>
        /// The registry maps each formatter's type id to a creator. Adding a report type means
        /// registering it here.
        /// </summary>
        public ReportFormattersFactory()
        {
            m_FormatterCreators = new Dictionary<Guid, IFormatterCreator>();

            RegisterFormatter(ReportMonitorPerformance.GetFormatterType(),
                              new FormatterCreator<ReportMonitorPerformance>());

            RegisterFormatter(ReportMonitorPerformance2.GetFormatterType(),
                              new FormatterCreator<ReportMonitorPerformance2>());

            RegisterFormatter(ReportConfiguratorExcel.GetFormatterType(), 
                              new FormatterCreator<ReportConfiguratorExcel>());

            RegisterFormatter(ReportVisio.GetFormatterType(),
                              new FormatterCreator<ReportVisio>());

            RegisterFormatter(ReportInventoryWord.GetFormatterType(),
                              new FormatterCreator<ReportInventoryWord>());

            RegisterFormatter(ReportInventoryPDF.GetFormatterType(),
                              new FormatterCreator<ReportInventoryPDF>());

            RegisterFormatter(ReportInventoryExcel.GetFormatterType(),
                              new FormatterCreator<ReportInventoryExcel>());

            RegisterFormatter(ReportStorageCapacityExcel.GetFormatterType(),
                              new FormatterCreator<ReportStorageCapacityExcel>());

            RegisterFormatter(ReportChangeManagementExcel.GetFormatterType(),
                              new FormatterCreator<ReportChangeManagementExcel>());

            RegisterFormatter(ReportRawDataExcel.GetFormatterType(),
                              new FormatterCreator<ReportRawDataExcel>());

        }

        /// <summary>
        /// Registering an id that already exists replaces its earlier creator rather than throwing.
        /// </summary>
        protected void RegisterFormatter(Guid i_Type, IFormatterCreator i_FormatterCreator)
        {
            m_FormatterCreators[i_Type] = i_FormatterCreator;
        }

        public interface IFormatterCreator
        {
            /// <summary>
            /// Create the concrete report format.
            /// </summary>
            IReportFormatter Create();
        }

        /// <summary>
        /// Validation happens once, at registration. If T lacks IReportFormatter or a public
        /// parameterless constructor, the factory constructor throws.
        /// </summary>
        public class FormatterCreator<T> : IFormatterCreator
        {
            public FormatterCreator()
            {
                Type concreteCreator = typeof(T);

                // The interface is looked up by its simple name only, so an unrelated interface
                // with the same name would also pass this check.
                if (concreteCreator.GetInterface(typeof(IReportFormatter).Name) == null)
                    throw new Exception("Formatter must implement the IReportFormatter interface");

                m_Ctor = concreteCreator.GetConstructor(Type.EmptyTypes);
                if (m_Ctor == null)
                    throw new Exception("Default constructor was not found for specified type");
            }

            IReportFormatter IFormatterCreator.Create()
            {
                // Every call builds a fresh instance through the cached constructor.
                return (IReportFormatter)m_Ctor.Invoke((Object[])null);
            }

            protected ConstructorInfo m_Ctor;
        }

        /// <summary>
        /// Try to create the formatter instance of the specified type.
        /// </summary>
        /// <param name="i_Type">Type id of the formatter, as returned by its GetFormatterType method.</param>
        public IReportFormatter TryCreateFormatter(Guid i_Type)
        {
            // Unknown ids yield null instead of throwing, so callers must check the result for
            // null.
            IFormatterCreator creator;

            if (!m_FormatterCreators.TryGetValue(i_Type, out creator))
                return null;

            return creator.Create();
        }

        protected IDictionary<Guid, IFormatterCreator> m_FormatterCreators;       
    }
}
