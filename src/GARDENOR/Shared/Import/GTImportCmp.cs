/*
 * Record type named RECORD for XML import of computers; each string property maps to a same-named
 * element.
 */
using System.Xml.Serialization;

namespace GARDENOR.Shared.Import;

[XmlType("RECORD")]
public class GTImportCmp
{
    public string COMPUTERGROUP { get; set; }

    public string COMPUTERNAME { get; set; }

    public string DESCRIPTION { get; set; }

    public string ROLES { get; set; }
}
