/*
 * Entity with ids and a usage reference whose kind UsageType names, loaded from a DTO by SetProps.
 */
using Database.Model.Templates.System.Dto;
using Shared.DB.Enums;

namespace Shared.DB.Model {
    public interface IGTInvLibEntity {
        long Id { get; set; }
        long? OriginalId { get; set; }
        long UsageId { get; set; }
        GTUsageType UsageType { get; set; }

        void SetProps(IGTInvLibDto dto);
    }
}
