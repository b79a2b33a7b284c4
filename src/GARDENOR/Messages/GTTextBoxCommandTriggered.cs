/*
 * Message carrying the IGTInvLibDto a text box command was triggered for, in a settable property.
 */
namespace GARDENOR.Messages
{
    public class GTTextBoxCommandTriggered
    {
        public GTTextBoxCommandTriggered(Database.Model.Templates.System.Dto.IGTInvLibDto dto)
        {
            OriginalDto = dto;
        }

        public Database.Model.Templates.System.Dto.IGTInvLibDto OriginalDto { get; set; }
    }
}
