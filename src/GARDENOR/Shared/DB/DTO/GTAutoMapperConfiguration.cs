/*
 * Builds an AutoMapper IMapper that converts between database entity types and their DTOs, and
 * between strings, nullable shorts, booleans and the GTYesNo enum. Configure registers every map
 * inside one MapperConfiguration lambda and then calls CreateMapper, so the returned mapper knows
 * only the type pairs listed here. Most pairs are registered in both directions and rely on
 * AutoMapper matching properties by name. The project environment tables for several CAD tools get
 * explicit member maps onto one shared DTO.
 */
using AutoMapper;
using Database.Model.Templates.System.Dto;
using GARDENOR.Shared.DB.DTO.Config;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums.SUT;

namespace GARDENOR.Shared.DB.DTO
{
    public static class GTAutoMapperConfiguration
    {
        /// <summary>
        /// Each call builds a new configuration and mapper, and nothing in this class keeps them,
        /// so a caller that wants one shared mapper has to keep the returned instance itself.
        /// </summary>
        public static IMapper Configure()
        {
            var config = new MapperConfiguration(cfg =>
            {
                // These converters replace AutoMapper's built-in conversion for their whole type
                // pair. Because the maps share one configuration, a string source member mapped
                // onto a GTYesNo or bool member in any of the class maps below also goes through
                // them.
                cfg.CreateMap<string, GTYesNo>().ConvertUsing(new GTStringToYesNoEnumConverter());
                cfg.CreateMap<string, bool>().ConvertUsing(new GTStringToBoolEnumConverter());
                cfg.CreateMap<GTYesNo, string>().ConvertUsing(new GTYesNoEnumToStringConverter());
                // The nullable short pair lets columns stored as short? map onto GTYesNo
                // properties and back. What a null short becomes is decided by the converter
                // classes.
                cfg.CreateMap<short?, GTYesNo>().ConvertUsing(new GTShortToYesNoEnumConverter());
                cfg.CreateMap<GTYesNo, short?>().ConvertUsing(new GTYesNoEnumToShortConverter());

                // A plain CreateMap with no options fills destination members only from source
                // members that match by name. A destination member with no match is not set by the
                // map.
                cfg.CreateMap<GTSyncServer, GTSyncServerDto>();
                cfg.CreateMap<GTSyncServerDto, GTSyncServer>();

                cfg.CreateMap<GTTblProject, GTCreoProjectDto>();
                cfg.CreateMap<GTCreoProjectDto, GTTblProject>();

                cfg.CreateMap<GTTblProjectEnvAdd, GTTblProjectEnvAddDto>();
                cfg.CreateMap<GTTblProjectEnvAddDto, GTTblProjectEnvAdd>();

                cfg.CreateMap<GTTblSystemEnv, GTTblSystemEnv>();
                cfg.CreateMap<GTTblSystemEnv, GTTblSystemEnv>();
                cfg.CreateMap<GTTblSystemEnvAddDto, GTTblSystemEnvAdd>();
                cfg.CreateMap<GTTblSystemEnvAdd, GTTblSystemEnvAddDto>();

                cfg.CreateMap<GTRoleRightAssoc, GTRoleRightDto>();
                cfg.CreateMap<GTRoleRightDto, GTRoleRightAssoc>();
                cfg.CreateMap<GTUnit, GTUnitDto>();
                cfg.CreateMap<GTUnitDto, GTUnit>();

                cfg.CreateMap<GTTblAccessGroupDto, GTTblAccessGroup>();
                cfg.CreateMap<GTTblAccessGroup, GTTblAccessGroupDto>();

                cfg.CreateMap<GTTblCreoLicFiles, GTCreoLicFilesDto>();
                cfg.CreateMap<GTCreoLicFilesDto, GTTblCreoLicFiles>();
                cfg.CreateMap<GTTblCreoLicServer, GTCreoLicServerDto>();
                cfg.CreateMap<GTCreoLicServerDto, GTTblCreoLicServer>();
                cfg.CreateMap<GTTblProjectGrouping, GTProjectGroupingDto>();
                cfg.CreateMap<GTProjectGroupingDto, GTTblProjectGrouping>();

                cfg.CreateMap<GTPsfKeyUsageDto, GTPsfFileAggregationEntity>();
                cfg.CreateMap<GTPsfFileAggregationEntity, GTPsfKeyUsageDto>();
                cfg.CreateMap<GTTblCedProjectDTO, GTTblCedProject>();
                // This pair is registered in one direction only, so the mapper has no map from
                // GTGitUserDTO back to GTGitUserEntity.
                cfg.CreateMap<GTGitUserEntity, GTGitUserDTO>();

                cfg.CreateMap<GTTblCedProject, GTTblCedProjectDTO>();
                // The CED, SolidWorks, Inventor and AutoCAD environment tables all project onto
                // GTTblProjectEnvAddDto. Their property names lack the Int and Txt prefixes, so
                // name matching alone would leave the ids and parameters unset. For example,
                // CedProjectId 7 and CedProjectEnvAddId 12 become IntProjectId 7 and
                // IntProjectEnvAddId 12.
                cfg.CreateMap<GTTblCedProjectEnvAdd, GTTblProjectEnvAddDto>()
                    .ForMember(dest => dest.IntProjectEnvAddId, opt => opt.MapFrom(src => src.CedProjectEnvAddId))
                    .ForMember(dest => dest.IntProjectId, opt => opt.MapFrom(src => src.CedProjectId))
                    .ForMember(dest => dest.TxtParam, opt => opt.MapFrom(src => src.Param))
                    .ForMember(dest => dest.TxtParamValue, opt => opt.MapFrom(src => src.ParamValue));

                // This reverse map mirrors the same four member pairs. A member added to only one
                // direction is dropped when a row is mapped to the DTO and back.
                cfg.CreateMap<GTTblProjectEnvAddDto, GTTblCedProjectEnvAdd>()
                    .ForMember(dest => dest.CedProjectEnvAddId, opt => opt.MapFrom(src => src.IntProjectEnvAddId))
                    .ForMember(dest => dest.CedProjectId, opt => opt.MapFrom(src => src.IntProjectId))
                    .ForMember(dest => dest.Param, opt => opt.MapFrom(src => src.TxtParam))
                    .ForMember(dest => dest.ParamValue, opt => opt.MapFrom(src => src.TxtParamValue));

                // The SolidWorks table uses ProjectEnvAddId and ProjectId without the Ced prefix.
                // Otherwise it maps the same four members as the CED table.
                cfg.CreateMap<GTTblSolidWorksProjectEnvAdd, GTTblProjectEnvAddDto>()
                    .ForMember(dest => dest.IntProjectEnvAddId, opt => opt.MapFrom(src => src.ProjectEnvAddId))
                    .ForMember(dest => dest.IntProjectId, opt => opt.MapFrom(src => src.ProjectId))
                    .ForMember(dest => dest.TxtParam, opt => opt.MapFrom(src => src.Param))
                    .ForMember(dest => dest.TxtParamValue, opt => opt.MapFrom(src => src.ParamValue));

                cfg.CreateMap<GTTblProjectEnvAddDto, GTTblSolidWorksProjectEnvAdd>()
                    .ForMember(dest => dest.ProjectEnvAddId, opt => opt.MapFrom(src => src.IntProjectEnvAddId))
                    .ForMember(dest => dest.ProjectId, opt => opt.MapFrom(src => src.IntProjectId))
                    .ForMember(dest => dest.Param, opt => opt.MapFrom(src => src.TxtParam))
                    .ForMember(dest => dest.ParamValue, opt => opt.MapFrom(src => src.TxtParamValue));

                // The Inventor table has the same member names as the SolidWorks table, so its
                // maps in both directions repeat the SolidWorks member pairs.
                cfg.CreateMap<GTTblInventorProjectEnvAdd, GTTblProjectEnvAddDto>()
                    .ForMember(dest => dest.IntProjectEnvAddId, opt => opt.MapFrom(src => src.ProjectEnvAddId))
                    .ForMember(dest => dest.IntProjectId, opt => opt.MapFrom(src => src.ProjectId))
                    .ForMember(dest => dest.TxtParam, opt => opt.MapFrom(src => src.Param))
                    .ForMember(dest => dest.TxtParamValue, opt => opt.MapFrom(src => src.ParamValue));

                cfg.CreateMap<GTTblProjectEnvAddDto, GTTblInventorProjectEnvAdd>()
                    .ForMember(dest => dest.ProjectEnvAddId, opt => opt.MapFrom(src => src.IntProjectEnvAddId))
                    .ForMember(dest => dest.ProjectId, opt => opt.MapFrom(src => src.IntProjectId))
                    .ForMember(dest => dest.Param, opt => opt.MapFrom(src => src.TxtParam))
                    .ForMember(dest => dest.ParamValue, opt => opt.MapFrom(src => src.TxtParamValue));

                // The AutoCAD maps repeat the same four member pairs again, so all four tools read
                // and write the DTO fields identically.
                cfg.CreateMap<GTTblAutoCadProjectEnvAdd, GTTblProjectEnvAddDto>()
                    .ForMember(dest => dest.IntProjectEnvAddId, opt => opt.MapFrom(src => src.ProjectEnvAddId))
                    .ForMember(dest => dest.IntProjectId, opt => opt.MapFrom(src => src.ProjectId))
                    .ForMember(dest => dest.TxtParam, opt => opt.MapFrom(src => src.Param))
                    .ForMember(dest => dest.TxtParamValue, opt => opt.MapFrom(src => src.ParamValue));

                cfg.CreateMap<GTTblProjectEnvAddDto, GTTblAutoCadProjectEnvAdd>()
                    .ForMember(dest => dest.ProjectEnvAddId, opt => opt.MapFrom(src => src.IntProjectEnvAddId))
                    .ForMember(dest => dest.ProjectId, opt => opt.MapFrom(src => src.IntProjectId))
                    .ForMember(dest => dest.Param, opt => opt.MapFrom(src => src.TxtParam))
                    .ForMember(dest => dest.ParamValue, opt => opt.MapFrom(src => src.TxtParamValue));

                // The remaining entity and DTO pairs use name matching only, in both directions.
                cfg.CreateMap<GTFreeStyleProjectEntity, GTFreeStyleProjectDto>();
                cfg.CreateMap<GTFreeStyleProjectDto, GTFreeStyleProjectEntity>();

                cfg.CreateMap<GTTblInvProteinLib, GTTblInvProteinLibDto>();
                cfg.CreateMap<GTTblInvProteinLibDto, GTTblInvProteinLib>();

                cfg.CreateMap<GTTblInvProjectPathLib, GTTblInvProjectPathLibDto>();
                cfg.CreateMap<GTTblInvProjectPathLibDto, GTTblInvProjectPathLib>();

                cfg.CreateMap<GTTblInvContentCenterLib, GTTblInvContentCenterLibDto>();
                cfg.CreateMap<GTTblInvContentCenterLibDto, GTTblInvContentCenterLib>();
            });

            // The configuration is local, so it can be reached afterwards only through the mapper
            // created from it.
            return config.CreateMapper();
        }
    }
}
