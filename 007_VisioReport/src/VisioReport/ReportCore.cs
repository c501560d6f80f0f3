/*
 * Holds small shared types. RootObject describes the dataset's root as a type, name and key.
 * Stencils keeps the single stencil instance that report pages and callouts read masters from.
 */
using System;
using Visio = Microsoft.Office.Interop.Visio;
using System.Resources;
using DataSets;

namespace VisioReport
{
    public class RootObject
    {
        private VIObjectType m_Type = VIObjectType.vi_Unknown;
        private string m_Name = string.Empty;
        private string m_Key = string.Empty;
        public RootObject()
        { }

        public VIObjectType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }
    }

    internal static class Stencils
    {
        /// <summary>
        /// Created with the type but not opened; OpenStencils must run before any master is read.
        /// </summary>
        private static CylenoStencil m_CylenoStencil = new CylenoStencil();

        /// <summary>
        /// Открывает трафарет, расположенный по текущему пути приложения.
        /// </summary>
        /// <param name="visApp"></param>
        public static void OpenStencils(Visio.Application visApp)
        {
            // The stencil file must be in the folder that GetCurrentPath returns.
            m_CylenoStencil.OpenStencil(visApp, Utilities.Utils.GetCurrentPath());
        }

        public static CylenoStencil CylenoStencil
        {
            get { return m_CylenoStencil; }
        }
    }
}
