/*
 * A message with one flag telling whether the XML import was a user import.
 */
namespace Shared.Messages;

public class GTXmlImportedMsg
{
    public bool IsUserImport { get; set; }

    public GTXmlImportedMsg(bool isUserImport) => IsUserImport = isUserImport;
}
