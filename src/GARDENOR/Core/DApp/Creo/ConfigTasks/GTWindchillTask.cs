/*
 * Registers a configured Windchill server in Creo's server manager file under WF_ROOT. OnDo reads
 * any existing file into a queue of per-server dictionaries and reads the active server name into
 * a Velocity context. It then finds the configured server by name or else by URL, adds or updates
 * it and may mark it active. The queue, host data and active name are rendered through an embedded
 * template that replaces the file. The queue is rebuilt at the start of each run, and
 * SetAutoActive and ModifyServer rely on it being filled first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DB.DTO;
using NLog;
using NVelocity;
using NVelocity.App;
using NVelocity.Context;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
  internal class GTWindchillTask : GTGenericCreoTask
  {
    private const string ServerActiveName = "serverActiveName";
    private const string Location = "location";
    private const string IsOnline = "is_online";
    private const string XPathName = "name";
    private const string Context = "context";
    private const string Workspace = "workspace";
    private const string ContextType = "context_type";
    private const string IsAvailable = "is_available";
    private const string ProType = "pro_type";
    private const string WsAvalOffline = "ws_aval_offline";
    private const string WsLocked = "ws_locked";
    private const string ServerVersion = "server_version";
    private const string HasLicense = "has_license";
    private const string AuxiliaryServer = "auxiliary_server";
    /// <summary>
    /// Holds one dictionary per server, keyed by the constants above; a found entry is the same
    /// object as the queued one, so edits to it change what is rendered.
    /// </summary>
    private Queue<Dictionary<string, string>> _servers;
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    public override void OnDo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
      try
      {
        Logger.Info("{0}", new string('-', 68));


        // The task does nothing unless search mode is Yes and the application is not in admin
        // status.
        if (prj.Prj.TbxSearchMode != Api.Enums.SUT.GTTbxSearchMode.Yes || AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.Admin))
        {
          Logger.Info("Windchill not activated. Skipping");
          return;
        }

        if (prj.Prj.SutWcSrvName.IsEmpty())
        {
          Logger.Info("Server name is empty. Skipping.");
          return;
        }

        _servers = new Queue<Dictionary<string, string>>();
        var context = new VelocityContext();

        var wfRoot = app.ResolveSetting(prj.Prj.PtcWfRoot);
        Logger.Info("WF_ROOT {0}", wfRoot);

        var serverMgr = GTFileUtil.PathCombine(wfRoot, ".ssappd", "ServerMgr");
        var wfFile = GTFileUtil.PathCombine(serverMgr, ".srv_mgr_db3.fldx");

        Logger.Info("wf file {0}", wfFile);
        if (File.Exists(wfFile))
        {
          ReadFile(context, wfFile);
        }

        Logger.Info("Found {0} servers", _servers.Count);
        // With auto registration off, a successful activation returns here, before SUT_WCSRVNAME
        // is set or the file is rewritten.
        if (prj.Prj.SutAutoReg != GTYesNo.Yes)
        {
          Logger.Info("Auto registry is No. Checking activation only");
          if (SetAutoActive(prj, context))
          {
            return;
          }
        }

        // Looks up by name first, then by URL; when neither matches, an empty dictionary tells
        // ModifyServer to create a new entry.
        var srv = _servers.FirstOrDefault(x => x[XPathName] == prj.Prj.SutWcSrvName) ??
           _servers.FirstOrDefault(x => x[Location] == prj.Prj.SutWcSrvUrl) ?? new Dictionary<string, string>();
        context.Put("servers", _servers);
        context.Put("hostname", Environment.MachineName);
        context.Put("user", GTAppUtil.GetUserName());
        context.Put("machinetype", Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"));

        ModifyServer(prj, app, context, srv);

        // When nothing put an active name into the context, the lookup throws and the catch uses
        // the configured server name instead. A file without active_server left an empty string
        // here, and that empty string is used as is.
        try
        {
          app.SetEnvSetting("SUT_WCSRVNAME", context.Get(ServerActiveName).ToString());
          Logger.Info("Adding server to environment {0}", context.Get(ServerActiveName));
        }
        catch
        {
          app.SetEnvSetting("SUT_WCSRVNAME", prj.Prj.SutWcSrvName);
          Logger.Info("Adding server to environment {0}", prj.Prj.SutWcSrvName);
        }


        // The count is taken after ModifyServer, so a newly added server is included.
        context.Put("serverCount", _servers.Count);
        Logger.Info("Server Count {0}", _servers.Count);
        if (!serverMgr.DirectoryExists())
          Directory.CreateDirectory(serverMgr);

        Logger.Info("Writing db File {0}", wfFile);
        var engine = new VelocityEngine();
        engine.Init();
        // The template is rendered in memory before the file is written, so a missing resource
        // leaves the file as it was and is only logged.
        using (TextWriter writer = new StringWriter())
        {
          var appDef = app.GetAppDefinition() as GTGenericCreoAppDefinition;
          using (TextReader streamReader = new StreamReader(typeof(App).Assembly.GetManifestResourceStream(appDef.GetWtTemplate()) ?? throw new InvalidOperationException()))
          {
            engine.Evaluate(context, writer, null, streamReader);
          }
          File.WriteAllText(wfFile, writer.ToString());
        }
      }
      catch (Exception e)
      {
        Logger.Error("Error while processing windchill settings {0}", e.Message);
      }
      finally
      {
        Logger.Info("Windchill finished");
        Logger.Info("");
      }
    }

    /// <summary>
    /// Anything other than Yes maps to "0".
    /// </summary>
    private static string ConvertToString(GTYesNo param)
    {
      return param == GTYesNo.Yes ? "1" : "0";
    }

    /// <summary>
    /// Missing child elements become empty strings, so every entry read from the file has all
    /// thirteen keys.
    /// </summary>
    private static Dictionary<string, string> CreateServer(XmlNode node)
    {
      Logger.Info("Found server {0}", node.SelectSingleNode(XPathName)?.InnerText ?? "");
      return new Dictionary<string, string>()
      {
        {XPathName, node.SelectSingleNode(XPathName)?.InnerText.Replace("<", "&lt;").Replace(">", "&gt;") ?? ""},
        {IsOnline, ReadInnerText(node.SelectSingleNode(IsOnline))},
        {Context, ReadInnerText(node.SelectSingleNode(Context))},
        {Location, ReadInnerText(node.SelectSingleNode(Location))},
        {Workspace, ReadInnerText(node.SelectSingleNode(Workspace))},
        {ContextType, ReadInnerText(node.SelectSingleNode(ContextType))},
        {ProType, ReadInnerText(node.SelectSingleNode(ProType))},
        {WsAvalOffline, ReadInnerText(node.SelectSingleNode(WsAvalOffline))},
        {WsLocked, ReadInnerText(node.SelectSingleNode(WsLocked))},
        {ServerVersion, ReadInnerText(node.SelectSingleNode(ServerVersion))},
        {HasLicense, ReadInnerText(node.SelectSingleNode(HasLicense))},
        {IsAvailable, ReadInnerText(node.SelectSingleNode(IsAvailable))},
        {AuxiliaryServer, ReadInnerText(node.SelectSingleNode(AuxiliaryServer))}
      };
    }

    /// <summary>
    /// An empty srv means no match, so a new entry with seven keys is built from the project
    /// settings and queued. Otherwise the found entry is updated in place: renamed only when auto
    /// rename is Yes, online and available flags always overwritten, context, workspace and context
    /// type filled only when empty, and location replaced unless the project URL is empty.
    /// </summary>
    private void ModifyServer(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app, IContext context, Dictionary<string, string> srv)
    {
      if (srv.Count == 0)
      {
        Logger.Info("Adding server");
        srv.Add(XPathName, prj.Prj.SutWcSrvName);
        srv.Add(IsOnline, ConvertToString(prj.Prj.SutWcSetOnline));
        // Ampersands are escaped so that new values match the escaped form ReadFile produces for
        // entries that already exist.
        srv.Add(Context, app.ResolveSetting(prj.Prj.SutWcContext).Replace("&", "&amp;"));
        srv.Add(Location, prj.Prj.SutWcSrvUrl);
        srv.Add(Workspace, app.ResolveSetting(prj.Prj.SutWcWs).Replace("&", "&amp;"));
        srv.Add(ContextType, ((int)prj.Prj.SutWcContextType).ToString());
        srv.Add(IsAvailable, ConvertToString(prj.Prj.SutWcSetOnline));
        _servers.Enqueue(srv);
        if (prj.Prj.SutAutoReg != GTYesNo.Yes)
        {
          return;
        }
        Logger.Info("Set configured server {0} as active", prj.Prj.SutWcSrvName);
        context.Put(ServerActiveName, prj.Prj.SutWcSrvName);
        return;
      }

      Logger.Info("Adding server");
      if (prj.Prj.SutAutoRen == GTYesNo.Yes)
      {
        srv[XPathName] = prj.Prj.SutWcSrvName;
      }

      if (prj.Prj.SutWcSetOnline == GTYesNo.Yes)
      {
        srv[IsAvailable] = ConvertToString(prj.Prj.SutWcSetOnline);
      }
      srv[IsOnline] = ConvertToString(prj.Prj.SutWcSetOnline);
      srv[Context] = srv[Context].IsEmpty() ? app.ResolveSetting(prj.Prj.SutWcContext).Replace("&", "&amp;") : srv[Context];
      srv[Workspace] = srv[Workspace].IsEmpty() ? app.ResolveSetting(prj.Prj.SutWcWs).Replace("&", "&amp;") : srv[Workspace];
      srv[ContextType] = srv[ContextType].IsEmpty() ? ((int)prj.Prj.SutWcContextType).ToString() : srv[ContextType];
      srv[IsAvailable] = ConvertToString(prj.Prj.SutWcSetOnline);
      srv[Location] = prj.Prj.SutWcSrvUrl.IsEmpty() ? srv[Location] : prj.Prj.SutWcSrvUrl;
      SetAutoActive(prj, context);
    }

    /// <summary>
    /// Every "&amp;" is escaped before parsing, so InnerText returns the file's raw text:
    /// "A&amp;amp;B" in the file reads back as "A&amp;amp;B", and a bare "A&amp;B" reads back as
    /// "A&amp;B".
    /// </summary>
    private void ReadFile(IContext context, string file)
    {
      Logger.Info("Reading old wf file");
      var doc = new XmlDocument();
      // Names stored as "<name><x></name>" would break the XML, so their brackets are escaped
      // first. The "&" replace runs last and turns those escapes into "&amp;lt;", so InnerText
      // returns "&lt;x&gt;".
      var content = File.ReadAllText(file).Replace("<name><", "<name>&lt;").Replace("></name>", "&gt;</name>").Replace("&", "&amp;");
      doc.LoadXml(content);
      // The active name is stored even when empty, so a file without active_server leaves an empty
      // string rather than no value.
      context.Put(ServerActiveName, doc.SelectSingleNode("//active_server")?.InnerText??"");
      Logger.Info("Active server {0}", doc.SelectSingleNode("//active_server")?.InnerText ?? "");
      XmlNodeList nodes = doc.SelectNodes("//item");
      if (nodes == null)
      {
        return;
      }
      // Each item element becomes one dictionary, queued in document order.
      foreach (var srv in nodes.Cast<XmlNode>().Select(node => CreateServer(node)))
      {
        _servers.Enqueue(srv);
      }
    }

    private static string ReadInnerText(XmlNode xmlNode)
    {
      return xmlNode?.InnerText ?? "";
    }

    /// <summary>
    /// Returns true only when set online is Yes and a queued server matches by name or URL, and in
    /// that case it makes the configured name active. With an empty queue and auto registration on,
    /// the name is made active but false is still returned. Any real match has at least seven keys,
    /// so the Count &lt;= 1 test only catches the empty fallback.
    /// </summary>
    private bool SetAutoActive(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, IContext context)
    {
      if (prj.Prj.SutWcSetOnline != GTYesNo.Yes)
      {
        return false;
      }

      if (_servers.Count == 0 && prj.Prj.SutAutoReg == GTYesNo.Yes)
      {
        Logger.Info("Set configured server {0} as active", prj.Prj.SutWcSrvName);

        context.Put(ServerActiveName, prj.Prj.SutWcSrvName);
      }

      if ((_servers.FirstOrDefault(x => x[XPathName] == prj.Prj.SutWcSrvName) ??
           _servers.FirstOrDefault(x => x[Location] == prj.Prj.SutWcSrvUrl) ?? new Dictionary<string, string>()).Count <= 1)
      {
        Logger.Info("Server {0} not found. Active server will not be changed.", prj.Prj.SutWcSrvName);
        return false;
      }

      Logger.Info("Set configured server {0} as active", prj.Prj.SutWcSrvName);
      context.Put(ServerActiveName, prj.Prj.SutWcSrvName);
      return true;
    }
  }
}
