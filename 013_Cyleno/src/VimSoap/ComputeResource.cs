using System;

using VimApi;

namespace Cyleno.VimSoap
{
    /// <summary>
    /// Класс описывает вычислительный ресурс виртуального центра
    /// Вычислительные ресурсы могут содержать сами ВМ, пулы, хосты и виртуальные приложения
    /// </summary>
    public class ComputeResource : Entity
    {
        // название типа, запрашивается у VI SDK для получения объектов по требованию
        internal const string type_name = "ComputeResource";

        // название свойства - имя
        internal const string prop_name = "name";
        // объект связанного родительского объекта
        internal const string prop_parent = "parent";

        /// <summary>
        /// A missing parent leaves m_ParentId unset, as for an object at the root.
        /// </summary>
        internal ComputeResource(ObjectContentAccessor i_Content)
            : base(i_Content.VimObject)
        {
            m_Name = i_Content.Find<string>(prop_name);

            ManagedObjectReference parent = i_Content.Find<ManagedObjectReference>(prop_parent);
            if (parent != null)
                m_ParentId = parent.Value;
        }

        /// <summary>
        /// Asks only for name and parent so a bulk retrieval stays small; the constructor reads
        /// exactly these two paths.
        /// </summary>
        public static PropertySpec CreatePropertySpec()
        {
            PropertySpec pspec = new PropertySpec();
            pspec.type = type_name;
            pspec.all = false;
            pspec.allSpecified = true;
            pspec.pathSet = new String[]
                {
                    prop_name,
                    prop_parent,
                };
            return pspec;
        }
    }
}
