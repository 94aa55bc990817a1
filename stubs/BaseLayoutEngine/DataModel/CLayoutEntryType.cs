// Replaces part of the maker's BaseLayoutEngine library: the kinds of entry a layout table holds.
using System;
using System.Reflection;

namespace IXRIRIO.BaseLayoutEngine.DataModel
{
    /// <summary>
    /// One static instance per kind; its name is the text of the table's type column.
    /// </summary>
    public class CLayoutEntryType
    {
        public static readonly CLayoutEntryType Text = new CLayoutEntryType("Text");
        public static readonly CLayoutEntryType Image = new CLayoutEntryType("Image");
        public static readonly CLayoutEntryType Panel = new CLayoutEntryType("Panel");

        private readonly string m_strName;

        protected CLayoutEntryType(string a_strName)
        {
            m_strName = a_strName;
        }

        public override string ToString()
        {
            return m_strName;
        }

        /// <summary>
        /// The public static instance named a_strName that a_typeClass or one of its bases
        /// declares, or null.
        /// </summary>
        public static CLayoutEntryType fromName(Type a_typeClass, string a_strName)
        {
            FieldInfo field = a_typeClass.GetField(a_strName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return field == null ? null : field.GetValue(null) as CLayoutEntryType;
        }
    }
}
