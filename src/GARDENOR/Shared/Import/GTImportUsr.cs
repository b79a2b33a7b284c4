/*
 * Holds one imported user row for XML deserialization. Each of the eight upper-case string
 * properties maps to an element of the same name, and any element that is missing leaves its
 * property null.
 */
using System.Xml.Serialization;

namespace GARDENOR.Shared.Import
{
    /// <summary>
    /// GTImportCmp uses the same XML type name RECORD, so the class a record becomes depends on
    /// which type the serializer is built for.
    /// </summary>
    [XmlType("RECORD")]
    public class GTImportUsr
    {
        public string ALIAS
        {
            get;
            set;
        }

        public string ALIASLONG
        {
            get;
            set;
        }

        public string ALIASSHORT
        {
            get;
            set;
        }

        public string DESCRIPTION
        {
            get;
            set;
        }

        public string EMAIL
        {
            get;
            set;
        }

        public string ROLES
        {
            get;
            set;
        }

        public string USERGROUP
        {
            get;
            set;
        }

        public string USERNAME
        {
            get;
            set;
        }
    }
}
