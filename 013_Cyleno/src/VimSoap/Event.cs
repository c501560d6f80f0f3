using System;
using System.Collections.Generic;

using PerfHelperAPI;

using VimApi;

namespace Cyleno.VimSoap
{
// Soap event (wrapper of <see cref="VimApi.Event"/>) 
    /// <summary>
    /// Soap event (wrapper of <see cref="VimApi.Event"/>)
    /// </summary>
    public class Event : ICylenoEvent
    {
        /// <summary>
        /// Initialize event 
        /// </summary>
        /// <param name="i_VimEvent"><see cref="VimApi.Event"/> VIM Event object for initialization</param>
        /// <param name="i_EntitiesCache">List of available entities</param>
        /// <param name="i_VimEventTypeDesc"><see cref="VimApi.EventDescriptionEventDetail"/> desription of VIM event object if format of desription</param>
        /// <param name="timDiff">TimeSpan between server and client</param>
        internal Event(VimApi.Event i_VimEvent, IList<Entity> i_EntitiesCache, VimApi.EventDescriptionEventDetail i_VimEventTypeDesc, TimeSpan timDiff)
        {
            // Both fields must be set before the helpers run, because initSubstringArrays reads
            // the format strings and initTargets reads the event's entity references.
            m_VimEvent = i_VimEvent;
            m_VimEventTypeDesc = i_VimEventTypeDesc;
            // Any failure while reading placeholders is absorbed in initSubstringArrays, so a
            // malformed format never makes construction throw.
            initSubstringArrays();            
            initTargets(i_EntitiesCache);
            m_ServerToLocalTimeDiff = timDiff;
        }

    #region Initialization helpers
        /// <summary>
        /// Set target entities for event based on topology property
        /// </summary>
        /// <param name="i_EntitiesCache">List of available entities to search the event target in</param>
        protected void initTargets(IList<Entity> i_EntitiesCache)
        {
            // first find result entity
            Entity targetEntity = null;
            // Lookup order is vm, then host, then compute resource, then datacenter; the most
            // specific entity found in the cache wins.
            if (null != m_VimEvent.vm)
            {
                foreach (Entity entity in i_EntitiesCache)
                {
                    // The first matching cache entry is taken, so a duplicate in the cache never
                    // changes the result.
                    if (entity.IsEqual(m_VimEvent.vm.vm))
                    {
                        targetEntity = entity;
                        break;
                    }
                }
            }
            // Each level returns early once a match is found, so broader references are never
            // examined after a narrower one hits.
            if (null != targetEntity)
            {
                m_TargetEntity = targetEntity;
                return;
            }

            if (null != m_VimEvent.host)
            {
                foreach (Entity entity in i_EntitiesCache)
                {
                    if (entity.IsEqual(m_VimEvent.host.host))
                    {
                        targetEntity = entity;
                        break;
                    }
                }
            }
            if (null != targetEntity)
            {
                m_TargetEntity = targetEntity;
                return;
            }

            if (null != m_VimEvent.computeResource)
            {
                foreach (Entity entity in i_EntitiesCache)
                {
                    if (entity.IsEqual(m_VimEvent.computeResource.computeResource))
                    {
                        targetEntity = entity;
                        break;
                    }
                }
            }
            if (null != targetEntity)
            {
                m_TargetEntity = targetEntity;
                return;
            }

            if (null != m_VimEvent.datacenter)
            {
                foreach (Entity entity in i_EntitiesCache)
                {
                    if (entity.IsEqual(m_VimEvent.datacenter.datacenter))
                    {
                        targetEntity = entity;
                        break;
                    }
                }
            }
            if (null != targetEntity)
            {
                m_TargetEntity = targetEntity;
                return;
            }

            // When nothing matches or the cache holds none of the referenced entities, the target
            // stays null and Entity returns null.
            m_TargetEntity = targetEntity;
        }

        /// <summary>
        /// Builds parallel arrays of placeholder text and resolved value, e.g. "{vm.name}" paired
        /// with the machine's name, and copies the five format strings.
        /// </summary>
        protected void initSubstringArrays()
        {
            Dictionary<string, string> propSubstr2Values = new Dictionary<string, string>();
            try
            {
                // Keys are shared across all five formats, so a placeholder used in several
                // formats is resolved only once.
                appendPropsToMap(m_VimEvent, m_VimEventTypeDesc.formatOnComputeResource, propSubstr2Values);
                appendPropsToMap(m_VimEvent, m_VimEventTypeDesc.formatOnDatacenter, propSubstr2Values);
                appendPropsToMap(m_VimEvent, m_VimEventTypeDesc.formatOnHost, propSubstr2Values);
                appendPropsToMap(m_VimEvent, m_VimEventTypeDesc.formatOnVm, propSubstr2Values);
                appendPropsToMap(m_VimEvent, m_VimEventTypeDesc.fullFormat, propSubstr2Values);

                // Both arrays are filled from one enumeration of the same dictionary, so index i
                // in each always refers to the same placeholder.
                m_NotFormattedSubstrings = new string[propSubstr2Values.Count];
                m_FormattedSubstrings = new string[propSubstr2Values.Count];

                int i = 0;
                foreach (KeyValuePair<string, string> entry in propSubstr2Values)
                {
                    m_NotFormattedSubstrings[i] = entry.Key;
                    m_FormattedSubstrings[i] = entry.Value;
                    ++i;
                }

                // The formats are copied only after every placeholder resolves; the catch below
                // then clears all of them together.
                m_FormatOnVM = ensureNotNull(m_VimEventTypeDesc.formatOnVm);
                m_FormatOnHost = ensureNotNull(m_VimEventTypeDesc.formatOnHost);
                m_FormatOnDatacenter = ensureNotNull(m_VimEventTypeDesc.formatOnDatacenter);
                m_FormatOnComputeResource = ensureNotNull(m_VimEventTypeDesc.formatOnComputeResource);
                m_FormatFull = ensureNotNull(m_VimEventTypeDesc.fullFormat);
            }
            catch
            {
                // One unresolvable placeholder empties every format and both arrays, so callers
                // see empty strings and zero-length arrays rather than null.
                m_FormatOnVM = string.Empty;
                m_FormatOnHost = string.Empty;
                m_FormatOnDatacenter = string.Empty;
                m_FormatOnComputeResource = string.Empty;
                m_FormatFull = string.Empty;
                m_NotFormattedSubstrings = new string[0];
                m_FormattedSubstrings = new string[0];
            }
        }

        protected string ensureNotNull(string i_Str)
        {
            return (null == i_Str) ? string.Empty : i_Str;
        }

        /// <summary>
        /// Resolves a dotted path such as "{vm.name}" against the event by reflection, one property
        /// per segment.
        /// </summary>
        protected string getPropValue(object i_Object, string i_PropName)
        {
            System.Type objType = i_Object.GetType();
            i_PropName = i_PropName.TrimStart('{');
            i_PropName = i_PropName.TrimEnd('}');
            string[] propNameChain = i_PropName.Split('.');
            object propValue = i_Object;
            // get value of embeded property
            foreach (string singlePropName in propNameChain)
            {
                // A segment starting with '@' ends the walk, and the value reached so far is
                // returned.
                if (singlePropName.StartsWith("@"))
                    break;
                propValue = getDirectPropValue(propValue, singlePropName);
                // A null anywhere along the path throws, which makes initSubstringArrays fall back
                // to empty data.
                if (null == propValue)
                {
                    throw new Exception("Invalid value of property ("+i_PropName+")");
                }
            }
            return propValue.ToString();
        }
        protected object getDirectPropValue(object i_Object, string i_PropName)
        {
            System.Type objType = i_Object.GetType();
            // GetProperty is case sensitive, so segment names must match the generated property
            // names exactly.
            System.Reflection.PropertyInfo propInfo = objType.GetProperty(i_PropName);
            if (null == propInfo)
            {
                throw new Exception("Invalid name of property");
            }
            return propInfo.GetValue(i_Object, null);
        } 

        /// <summary>
        /// Scans i_Source for "{...}" pairs and adds each one that is not yet present, with its
        /// resolved value.
        /// </summary>
        private void appendPropsToMap(VimApi.Event i_Event, string i_Source, Dictionary<string, string> io_prop2DisplayMap)
        {
            int nStart = 0;
            int nEnd = 0;
            // A null i_Source has no placeholders and adds nothing to the map.
            if (null == i_Source)
                return;
            while ((nStart = i_Source.IndexOf('{', nStart)) > -1)
            {
                // A '{' with no later '}' stops the scan, but the pairs already added stay in the
                // map.
                if ((nEnd = i_Source.IndexOf('}', nStart)) < 0)
                {
                    // wrong format
                    return;
                }
                // check empty format {}
                if (nEnd - nStart == 1)
                {
                    // An empty "{}" has nothing to resolve and is skipped.
                    nStart = nEnd + 1;
                    continue;
                }
                // The key keeps its braces so callers can replace it in the format text exactly as
                // written.
                string strKey = i_Source.Substring(nStart, nEnd - nStart + 1);
                if (!io_prop2DisplayMap.ContainsKey(strKey))
                {
                    io_prop2DisplayMap[strKey] = getPropValue(i_Event, strKey);
                }
                // save start of search for next occurence
                nStart = nEnd + 1;
            }
        }
        #endregion

        #region Public members
        /// <summary>
        /// Get low level description of event
        /// </summary>
        public VimApi.Event VimEvent
        {
            get
            {
                return m_VimEvent;
            }
        }
        /// <summary>
        /// Id of this event
        /// </summary>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public long Id
        {
            get
            {
                return m_VimEvent.key;
            }
        }
        /// <summary>
        /// Severity of this event (info, warning, error or user)
        /// </summary>
        /// <value>
        /// <para>Severity of event, marked with constants: 'info', 'warning', or 'error' or 'user'</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string Category
        {
            get {
                return m_VimEventTypeDesc.category;
            }
        }
        /// <summary>
        /// Time when the event was created
        /// </summary>
        /// <value>
        /// <para>Time when this event was created</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public DateTime CreatedTime
        {
            get
            {
                DateTime time;
                try{                    
                    // The server-to-client offset is added before converting to UTC; with a zero
                    // offset the server time is converted unchanged.
                    time = (m_VimEvent.createdTime + m_ServerToLocalTimeDiff).ToUniversalTime();
                }
                catch (Exception)
                {
                    throw;
                }
                return time;
            }
        }
        /// <summary>
        /// Display type of event
        /// </summary>
        /// <value>
        /// <para>Display type of event</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string typeEvent
        {
            get
            {
                return m_VimEventTypeDesc.key;
            }
        }
        /// <summary>
        /// Author of action that triggers event
        /// </summary>
        /// <value>
        /// <para>Author of triggered event</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string InitiatedBy
        {
            get
            {                
                return m_VimEvent.userName;
            }
        }
        /// <summary>
        /// Description of event in non-formatted state (proper displayed on VM)
        /// </summary>
        /// <value>
        /// <para>Non formatted description of event for VM</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string NotFormattedOnVmDesc
        {
            get
            {
                return m_FormatOnVM;
            }
        }
        /// <summary>
        /// Description of event in non-formatted state (proper displayed on host)
        /// </summary>
        /// <value>
        /// <para>Non formatted description of event for host</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string NotFormattedOnHostDesc
        {
            get
            {
                return m_FormatOnHost;
            }
        }
        /// <summary>
        /// Description of event in non-formatted state (proper displayed on datacenter)
        /// </summary>
        /// <value>
        /// <para>Non formatted description of event for datacenter</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string NotFormattedOnDatacenterDesc
        {
            get
            {
                return m_FormatOnDatacenter;
            }
        }
        /// <summary>
        /// Description of event in non-formatted state (proper displayed on compute resource)
        /// </summary>
        /// <value>
        /// <para>Non formatted description of event for compute resource</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string NotFormattedOnCompResDesc
        {
            get
            {
                return m_FormatOnComputeResource;
            }
        }
        /// <summary>
        /// Non-formatted full description of event (can be displayed any way you want)
        /// </summary>
        /// <value>
        /// <para>Non formatted full description of event</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string NotFormattedFullDesc
        {
            get
            {
                return m_FormatFull;
            }
        }
        /// <summary>
        /// Formatted full description of event (ready to be displayed)
        /// </summary>
        /// <value>
        /// <para>Formatted full description of event</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string FormattedFullDesc
        {
            get
            {
                // A missing server message is returned as an empty string, never null.
                return ensureNotNull(m_VimEvent.fullFormattedMessage);
            }
        }
        /// <summary>
        /// List of substrings for non formatted descriptions that will be changed with formatted while formatting
        /// </summary>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string[] NotFormattedSubstrings
        {
            get
            {
                return m_NotFormattedSubstrings;
            }
        }

        /// <summary>
        /// List of substrings for formatted descriptions that will be changed with non formatted while unformatting
        /// </summary>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public string[] FormattedSubstrings
        {
            get
            {
                return m_FormattedSubstrings;
            }
        }

        /// <summary>
        /// Target for this event
        /// </summary>
        /// <value>
        /// <para>Entity which is target for this event</para>
        /// </value>
        /// <exception cref="System.Exception">Some VIM Api problem occur.</exception>
        public PerfHelperAPI.ICylenoEntity Entity
        {
            get
            {
                return m_TargetEntity;
            }
        }
        #endregion

        #region Protected members
        protected VimApi.Event m_VimEvent;
        protected VimApi.EventDescriptionEventDetail m_VimEventTypeDesc;
        protected string[] m_NotFormattedSubstrings;
        protected string[] m_FormattedSubstrings;
        protected string m_FormatOnVM;
        protected string m_FormatOnHost;
        protected string m_FormatOnDatacenter;
        protected string m_FormatOnComputeResource;
        protected string m_FormatFull;
        protected Entity m_TargetEntity;
        protected System.TimeSpan m_ServerToLocalTimeDiff;
        #endregion
    }
}
