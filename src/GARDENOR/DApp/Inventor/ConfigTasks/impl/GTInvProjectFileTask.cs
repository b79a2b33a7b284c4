/*
 * Produces the Inventor project file (.ipj) for a project start: it finds a template, adds library
 * entries read from the database, and saves the result into the working directory. OnValidate must
 * run first, because it searches for the template, fixes the target path in _targetPrjFile and
 * publishes it on app.PrjFile. OnBeforeDo and OnDo then read that field. OnBeforeDo creates the
 * target folder, and OnDo searches for the template again and writes the file only when copying is
 * enabled and no file exists at the target. The private helpers build one XML element per database
 * entry and hang it under a fixed XPath, creating any missing parent elements.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Database.Model.Templates.System;
using Database.Model.Templates.System.Dto;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Inventor;
using GARDENOR.Shared.Logging;
using NLog;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.DApp.Inventor.ConfigTasks.impl;

public class GTInvProjectFileTask : GTGenericInventorTask
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    /// <summary>
    /// Set in OnValidate from the template's file name and the app working directory; every later
    /// step checks or writes this path.
    /// </summary>
    private string _targetPrjFile;
    /// <summary>
    /// Path of the template chosen by SearchPrjFile; it may name a file that does not exist, which
    /// WritePrjFile checks before loading.
    /// </summary>
    private string _templatePrjFile;

    public override void OnBeforeDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs,
        GTInventorLicenseContext> prj, GTInventorApp app)
    {
        var targetPrjDir = Path.GetDirectoryName(_targetPrjFile);
        // The null test keeps CreateDirectory from getting a null folder when _targetPrjFile is
        // unset or is a root path; the folder is only made when copying is enabled.
        if (prj.SysEnv.CopyPrjFile == GTYesNo.Yes && !GTFileUtil.DirectoryExists(targetPrjDir) && targetPrjDir != null)
            Directory.CreateDirectory(targetPrjDir);
    }

    public override
        void OnDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
    {
        Logger.Info("{0}", new string('-', 68));
        Logger.Info("Start creating project file");
        // When copying is off, nothing is searched or written and the try block is never entered,
        // so the closing log lines are skipped too.
        if (prj.SysEnv.CopyPrjFile != GTYesNo.Yes)
        {
            Logger.Info("Copy Inventor project file disabled.");
            return;
        }
        try
        {
            Logger.Info("Copy Inventor project file enabled.");
            // The template is searched again with the same precedence as in OnValidate, but the
            // target name stays the one fixed during validation.
            _templatePrjFile = SearchPrjFile(prj, app);
            prj.SendProgressDetail("Creating project file");
            // An existing target is left untouched, so library entries are only added when the
            // file is first created.
            if (!File.Exists(_targetPrjFile))
            {
                Logger.Info("Writing project file");
                WritePrjFile(prj, app);
            }
            else
            {
                Logger.Info("Skip copy project file to {0}, found already a project file {1}",
                    Path.GetDirectoryName(_targetPrjFile), _targetPrjFile);
            }
        }
        finally
        {
            Logger.Info("Finished creating project file");
            Logger.Info("");
        }
    }

    public override void OnValidate(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj,
        GTInventorApp app)
    {
        var sb = new GTLogStringBuilder(); sb.AppendLine("**********"); sb.AppendLine("\tStart calculate Inventor project file");
        try
        {
            _templatePrjFile = SearchPrjFile(prj, app);
            sb.AppendLine("\tTarget of Inventor project file: startup folder");
            // The target keeps the template's file name but lives in the working directory, e.g. a
            // template named Design.ipj with working dir D:\Work gives D:\Work\Design.ipj.
            _targetPrjFile = GTFileUtil.PathCombine(app.WorkingDir, Path.GetFileName(_templatePrjFile));
            app.PrjFile = _targetPrjFile;
            sb.AppendLine("\t\tLocation " + _targetPrjFile);
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            // Any failure while locating the template or building the path is logged and surfaced
            // as validation error ERR-3, carrying the original message.
            throw new GTValidationException("ERR-3", "Error during project file handling " + ex.Message,
                GTErrorObject.GTSeverity.Error);
        }
        finally
        {
            sb.AppendLine("\tFinished calculate Inventor project file");
            sb.AppendLine("**********");

            // The finally block hands the collected lines to the project log on failure as well,
            // so the start and finish markers reach it either way.
            GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.Inventor, sb);
        }
    }

    /// <summary>
    /// Each content center entry becomes a Library element under ConfiguredLibraries; the Select is
    /// lazy, so each library file is opened only when the loop reaches its entry.
    /// </summary>
    private void AddContentCenterLibs(IEnumerable<GTTblInvContentCenterLibDto> dtos, XmlDocument doc, GTInventorApp app)
    {
        var nodes = dtos.Select(libDto => CreateContentCenterLibNode(doc, libDto, app));

        foreach (var node in nodes)
            AppendChildNode(doc, node, "/InventorProject/FolderOptions/ContentCenterFolder/ContentCenterConfig/ConfiguredLibraries");
    }

    /// <summary>
    /// Used for four path kinds; all of them end up as ProjectPath children of the same
    /// ProjectPaths element, in the order WritePrjFile calls this method.
    /// </summary>
    private void AddProjectPathLibs(IEnumerable<GTTblInvProjectPathLibDto> dtos, XmlDocument doc, GTInventorApp app)
    {
        var nodes = dtos.Select(libDto => CreateProjectPathLibNode(doc, libDto, app));

        foreach (var node in nodes)
            AppendChildNode(doc, node, "/InventorProject/ProjectPaths");
    }

    /// <summary>
    /// rootNode names the direct child of InventorProject that receives the ProteinLibrary
    /// elements, e.g. AppearanceProteinLibraries.
    /// </summary>
    private void AddProteinLibs(IEnumerable<GTTblInvProteinLibDto> dtos, XmlDocument doc, string rootNode, GTInventorApp app)
    {
        var nodes = dtos.Select(libDto => CreateProteinLibNode(doc, libDto, app));

        foreach (var node in nodes)
            AppendChildNode(doc, node, "/InventorProject/" + rootNode);
    }

    /// <summary>
    /// Walks the XPath one segment at a time, reusing the node found at each depth and creating
    /// missing ones, then appends toAppend to the deepest node. Trace for
    /// /InventorProject/ProjectPaths: the split gives an empty first part, InventorProject and
    /// ProjectPaths. Level 2 selects /InventorProject, the root. Level 3 selects
    /// /InventorProject/ProjectPaths and, if it is absent, creates ProjectPaths under the root
    /// before the entry is appended.
    /// </summary>
    private static void AppendChildNode(XmlDocument doc, XmlElement toAppend, string xPath)
    {
        var xPathParts = xPath.Split('/');
        // Starts at 2 because the leading slash makes the first part empty; joining two parts
        // yields the first real segment.
        var level = 2;
        XmlNode prev = null;
        XmlNode last = null;
        while (level <= xPathParts.Length)
        {
            var tmpXpath = string.Join("/", xPathParts, 0, level);
            // The paths are absolute, so they resolve from the document root rather than from the
            // element they are called on; with several matches only the first is used.
            var tmpNode = doc.DocumentElement?.SelectSingleNode(tmpXpath);

            if (tmpNode != null)
            {
                prev = tmpNode;
                last = tmpNode;
                level++;
                continue;
            }

            var newNode = doc.CreateElement(xPathParts[level - 1]);

            // prev is null only when the very first segment is missing, e.g. a root not named
            // InventorProject, so the new element goes directly under the document element.
            if (prev == null)
                doc.DocumentElement?.AppendChild(newNode);
            else
                prev.AppendChild(newNode);

            last = newNode;
            prev = newNode;
            level++;
        }

        // last stays null only for a path with fewer than two parts, in which case nothing is
        // appended.
        last?.AppendChild(toAppend);
    }

    /// <summary>
    /// Opens the library file as an SQLite database, reads the library id and display name, and
    /// writes them with the entry's flags as attributes of a Library element. If the file cannot be
    /// opened or queried, the error is logged and both names stay empty, yet the element is still
    /// returned and added.
    /// </summary>
    private static XmlElement CreateContentCenterLibNode(XmlDocument doc, GTTblInvContentCenterLibDto libDto, GTInventorApp app)
    {
        var node = doc.CreateElement("Library");
        var path = app.ResolveSetting(libDto.LibFile);
        var internalName = string.Empty;
        var displayName = string.Empty;
        try
        {
            var connection = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + path);
            connection.Open();
            var transactionScope = connection.BeginTransaction();
            try
            {
                // Get field internal name
                var reader = new Microsoft.Data.Sqlite.SqliteCommand(
                        "Select OptionValue FROM KnowledgeOption WHERE OptionName='_LibraryId'", connection,
                        transactionScope)
                    .ExecuteReader();
                // If several rows match, each iteration overwrites the value, so the last row read
                // wins.
                while (reader.Read())
                    internalName = reader.GetString(0);

                //Get display name
                reader = new Microsoft.Data.Sqlite.SqliteCommand(
                        "Select OptionValue FROM KnowledgeOption WHERE OptionName='_LibraryDisplayName'", connection,
                        transactionScope)
                    .ExecuteReader();
                while (reader.Read())
                    displayName = reader.GetString(0);
            }
            catch (Exception ex)
            {
                Logger.Error("{0} {1}", ex.Message, ex);
            }
            finally
            {
                // The transaction only wraps the reads and is committed in the finally block,
                // after a failed query too.
                transactionScope.Commit();
                connection.Close();
            }
        }
        catch (Exception e)
        {
            Logger.Info("Could not read library file");
            Logger.Error(e);
        }

        node.SetAttribute("DisplayName", displayName);
        node.SetAttribute("InternalName", internalName);
        node.SetAttribute("IsReadOnly", libDto.ReadOnly ? "True" : "False");
        node.SetAttribute("LibraryAttachName", libDto.AttachName);
        node.SetAttribute("ServerName", libDto.ServerName);

        return node;
    }

    /// <summary>
    /// Builds a ProjectPath element with a pathtype attribute set to the enum name, followed by
    /// PathName and Path children; the path is passed through ResolveSetting first.
    /// </summary>
    private static XmlElement CreateProjectPathLibNode(XmlDocument doc, GTTblInvProjectPathLibDto libDto, GTInventorApp app)
    {
        var node = doc.CreateElement("ProjectPath");

        node.SetAttribute("pathtype", libDto.PathType.ToString());

        var pathName = doc.CreateElement("PathName");
        var path = doc.CreateElement("Path");
        pathName.InnerText = libDto.PathName;
        path.InnerText = app.ResolveSetting(libDto.LibPath);

        node.AppendChild(pathName);
        node.AppendChild(path);
        return node;
    }

    /// <summary>
    /// Builds a ProteinLibrary element whose children are the resolved path, a fixed library type
    /// value and an active flag written as 1 or 0.
    /// </summary>
    private static XmlElement CreateProteinLibNode(XmlDocument doc, GTTblInvProteinLibDto libDto, GTInventorApp app)
    {
        var node = doc.CreateElement("ProteinLibrary");

        var path = doc.CreateElement("Path");
        var proteinLibType = doc.CreateElement("ProteinLibraryType");
        var active = doc.CreateElement("ActiveProteinLibrary");
        path.InnerText = app.ResolveSetting(libDto.LibPath);
        proteinLibType.InnerText = "4";
        active.InnerText = libDto.Active ? "1" : "0";

        node.AppendChild(path);
        node.AppendChild(proteinLibType);
        node.AppendChild(active);

        return node;
    }

    /// <summary>
    /// Returns the first .ipj found in this order: the project's inventor folder, the current
    /// user's folder (only with the advanced extension licence flag), each current unit folder
    /// (only when units are used), the standard folder, and finally Default.ipj in the common
    /// Inventor folder.
    /// </summary>
    private string SearchPrjFile(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj,
        GTInventorApp app)
    {
        //1. Search for project file in directory from GTProject field ProjectDir.
        var file = SearchPrjFile(GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "inventor"));
        if (!file.IsEmpty())
        {
            return file;
        }


        //2. Search for project file in current user directory.
        if (Globals.HasAdvExtLic)
        {
            file = SearchPrjFile(GTAppUtil.GetCurrentUserFolder("inventor"));

            if (!file.IsEmpty()) return file;
        }

        //3. Search for project file in the folders of the current units
        if (Globals.UseUnits())
            foreach (var dir in GTAppUtil.GetCurrentUnitFolders("inventor"))
            {
                file = SearchPrjFile(dir);
                if (!file.IsEmpty()) return file;
            }

        //4. Search for project file in the standard folder
        file = SearchPrjFile(GTAppUtil.GetStandardFolder("inventor"));
        if (!file.IsEmpty())
        {
            return file;
        }

        //5. Use Inventor template
        Logger.Info("No project file found. Use Inventor Default.ipj");
        file = GTFileUtil.PathCombine(app.AppDefinition.CommonInvFolder, "Default.ipj");

        // A missing Default.ipj is only a warning on both project and app; the path is still
        // returned, and WritePrjFile then skips writing.
        if (!File.Exists(file))
        {
            prj.SetError(new GTErrorObject("ERR-0", "No template project file found.", GTErrorObject.GTSeverity.Warning));
            app.SetError(new GTErrorObject("ERR-0", "No template project file found.", GTErrorObject.GTSeverity.Warning));
        }

        return file;
    }

    /// <summary>
    /// Any exception, including a missing or null folder or First on an empty sequence, turns into
    /// an empty string, which callers read as not found; among several files, the first one
    /// enumerated is taken.
    /// </summary>
    private static string SearchPrjFile(string dir)
    {
        try
        {
            return Directory.EnumerateFiles(dir, "*.ipj").First();
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Loads the template, appends the merged database entries for each library kind under its
    /// section, and saves the result; the template file itself is only read.
    /// </summary>
    private void WritePrjFile(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
    {
        if (!File.Exists(_templatePrjFile))
        {
            Logger.Info("Project file {0} could not be found. Skip copy project file.", _templatePrjFile);

            return;
        }

        var doc = new XmlDocument();
        doc.Load(_templatePrjFile);

        var prjId = prj.Prj.ProjectId;

        var db = new GTInventorDatabase();
        // Entries are appended after whatever the template already holds in each section; nothing
        // existing is removed.
        AddProteinLibs(
            db.GetMergedLibEntries<GTTblInvProteinLibDto>(prjId, App_Inventor.DApp.Inventor.Enums.GTInvLibType.Appearance),
            doc, "AppearanceProteinLibraries", app);

        AddProteinLibs(
            db.GetMergedLibEntries<GTTblInvProteinLibDto>(prjId, App_Inventor.DApp.Inventor.Enums.GTInvLibType.Physical),
            doc, "PhysicalProteinLibraries", app);

        AddProjectPathLibs(
            db.GetMergedLibEntries<GTTblInvProjectPathLibDto>(prjId, App_Inventor.DApp.Inventor.Enums.GTInvLibType.Library), doc,
            app);

        AddProjectPathLibs(
            db.GetMergedLibEntries<GTTblInvProjectPathLibDto>(prjId, App_Inventor.DApp.Inventor.Enums.GTInvLibType.Workspace),
            doc, app);

        AddProjectPathLibs(
            db.GetMergedLibEntries<GTTblInvProjectPathLibDto>(prjId, App_Inventor.DApp.Inventor.Enums.GTInvLibType.Workgroup), doc,
            app);

        AddProjectPathLibs(
            db.GetMergedLibEntries<GTTblInvProjectPathLibDto>(prjId, App_Inventor.DApp.Inventor.Enums.GTInvLibType.FrequentlyUsedFolder),
            doc, app);

        AddContentCenterLibs(
            db.GetMergedLibEntries<GTTblInvContentCenterLibDto>(prjId, App_Inventor.DApp.Inventor.Enums.GTInvLibType.ContentCenter),
            doc, app);

        // Needs _targetPrjFile from OnValidate; an existing file at that path is overwritten only
        // if OnDo's existence check was passed.
        doc.Save(_targetPrjFile);
    }
}
