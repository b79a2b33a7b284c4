/*
 * Holds string constants that other code uses as lookup keys and file names. Values starting with
 * // read as XPath expressions that match elements at any depth, and one uses /@ to pick an
 * attribute. Others are bare element or attribute names, .vm and .log file names, dotted session
 * keys and a fully qualified class name. Because they are const, each value is copied into every
 * assembly that references it, so changing one means rebuilding those assemblies.
 */
namespace GARDENOR.Shared.DApp.Creo.ConfigTasks.wt;

public static class GTWtConsts
{
    /// <summary>
    /// Evaluated as XPath, the leading // finds active_server elements anywhere in the document. A
    /// bare name such as AuxiliaryServer would match only children of the context node.
    /// </summary>
    public const string ActiveServer = "//active_server";
    public const string AuxiliaryServer = "auxiliary_server";
    public const string Context = "context";
    public const string ContextType = "context_type";
    public const string HasLicense = "has_license";
    public const string Id = "id";
    public const string IsAvailable = "is_available";
    public const string IsOnline = "is_online";
    public const string Item = "//item";
    public const string Label = "label";
    public const string LocationString = "location";
    public const string NameString = "name";
    public const string Online = "online";
    public const string OrgApacheVelocityRuntimeLogLog4JLogChute = "org.apache.velocity.runtime.log.Log4JLogChute";
    public const string Pointer = "pointer";
    public const string ProType = "pro_type";
    public const string QualifierActiveServerVm = "activeServerCfg.vm";
    public const string QualifierConfigVm = "config.vm";
    public const string QualifierMgrDb3Vm = "mgr_db3.vm";
    public const string QualifierMgrDbVm = "mgr_db.vm";
    public const string RuntimeLog = "runtime.log";
    public const string ServerActiveId = "serverActiveId";
    public const string ServerActiveName = "serverActiveName";
    public const string ServerCount = "serverCount";
    public const string ServersInfoSelectedServer = "//servers_info/@selected_server";
    /// <summary>
    /// XPath names are case-sensitive, so the upper-case ENTRY suffix must match the document
    /// exactly.
    /// </summary>
    public const string ServersNodesInfoEntry = "//servers_nodes_info_ENTRY";
    public const string ServersString = "servers";
    public const string ServerVersion = "server_version";
    public const string SessionReplacementWindchill = "session.replacement.windchill";
    public const string SessionWindchillActiveServerCfg = "session.windchill.activeServerCfg";
    public const string SessionWindchillDb3File = "session.windchill.db3File";
    public const string SessionWindchillDbFile = "session.windchill.dbFile";
    public const string SessionWindchillEnv = "session.windchill.env";
    public const string SessionWindchillWorkingDir = "session.windchill.workingDir";
    public const string Type = "type";
    public const string VelocityLog = "velocity.log";
    public const string Windchill = "Windchill";
    public const string Workspace = "workspace";
    public const string WsAvalOffline = "ws_aval_offline";
    public const string WsLocked = "ws_locked";
}
