/*
 * Finds an installed SolidWorks release through its registry Setup key and answers path, release
 * and language queries for it. Each strategy holds one registry year and a Definition.
 * SetDefinition must run before ReadRegistry, the getters or ApplyLangValues, because
 * CreateDefinition clones the Definition's concrete type and the getters read its folder, release
 * and Exe. GTSolidWorksStrategy adds at most one definition per ReadRegistry call, and only when
 * the executable exists on disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App_SolidWorks.DApp.SolidWorks.Enums;
using Microsoft.Win32;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.SolidWorks
{
    /// <summary>
    /// Base class for finding valid versions of SolidWorks on the system and loading the required information
    /// in order for the version to be used within the tools.
    /// </summary>
    public abstract class GTAbstractSolidWorksStrategy : IGTSolidWorksStrategy
    {
        protected const string Hklm = @"HKEY_LOCAL_MACHINE\";

        /// <summary>
        /// Turns a release string into a number used to order releases; GTSolidWorksStrategy parses
        /// the year, so "2024" becomes 2024.
        /// </summary>
        public abstract long ConvertToComparableVersion(string version);

        public abstract long GetComparableVersion();

        /// <summary>
        /// Sets the execution and <see cref="Definition"/> object's execution path based on the passed path.
        /// </summary>
        /// <param name="path"></param>
        public abstract void SetByPath(string path);

        /// <summary>
        /// Implementations append what they find to the passed list, so ReadRegistry returns only
        /// entries added before any failure.
        /// </summary>
        protected abstract void CreateDefinition(List<IGTAppDefinition> list);

        public List<GTSolidWorksLang> AllLang { get; protected set; }
        
        /// <summary>
        /// Holds the languages that have a folder under the install's lang directory, plus None and
        /// System, sorted by enum value.
        /// </summary>
        public List<GTSolidWorksLang> InstalledLang { get; protected set; }


        /// <summary>
        /// The registry version of SolidWorks the strategy wraps around.
        /// </summary>
        public string RegVersion { get; }

        protected GTGenericSolidWorksAppDefinition Definition { get; set; }

        protected GTAbstractSolidWorksStrategy(string regVersion)
        {
            RegVersion = regVersion;
        }

        /// <summary>
        /// Reads Definition without a null check, so SetDefinition must have run first; the result
        /// is Definition.Exe inside SolidWorksFolder.
        /// </summary>
        public virtual string GetExecFile()
        {
            return GTFileUtil.PathCombine(GetExecutionDir(), Definition.Exe);
        }

        public virtual string GetExecutionDir()
        {
            return Definition.SolidWorksFolder;
        }

        public virtual string GetInstallDir()
        {
            return Definition.SolidWorksFolder;
        }

        public virtual string GetRelease()
        {
            return Definition.Release;
        }

        public virtual string GetVersion()
        {
            return GetRelease();
        }

        public List<GTSolidWorksLang> GetInstalledLangs()
        {
            return InstalledLang;
        }

        public List<GTSolidWorksLang> GetAllLangs()
        {
            return AllLang;
        }

        /// <summary>
        /// Reads the registry and creates a valid SolidWorks version.
        /// </summary>
        public IEnumerable<IGTAppDefinition> ReadRegistry()
        {
            List<IGTAppDefinition> ret = new List<IGTAppDefinition>();

            // The list is created on each call, so every call returns a fresh list; for
            // GTSolidWorksStrategy it holds zero or one entries.
            CreateDefinition(ret);

            return ret;
        }

        /// <summary>
        /// Required before ReadRegistry, the path getters and ApplyLangValues, all of which
        /// dereference Definition.
        /// </summary>
        public void SetDefinition(GTGenericSolidWorksAppDefinition d)
        {
            Definition = d;
        }

        /// <summary>
        /// Checks the solidworks install folder lang parameter for installed versions/culture information
        /// for solidworks
        /// </summary>
        public void ApplyLangValues()
        {
            // Any exception is swallowed, for example a missing lang folder or an unset
            // Definition. AllLang is assigned before the folder scan, so after such a failure
            // AllLang is current while InstalledLang keeps its previous value.
            try
            {
                // Every enum member is read through reflection on the type of None, so values
                // added to GTSolidWorksLang appear in AllLang without changes here.
                IEnumerable<GTSolidWorksLang> tValues =
                    GTSolidWorksLang.None.GetType().GetEnumValues().Cast<GTSolidWorksLang>();
                AllLang = tValues.ToList();

                //C:\Program Files\SOLIDWORKS Corp\SOLIDWORKS\lang
                string[] langs = System.IO.Directory.GetDirectories(GTFileUtil.PathCombine(Definition.SolidWorksFolder, "lang"));

                // None and System are always included, whatever folders exist; the capacity of 15
                // is only an initial size.
                InstalledLang = new List<GTSolidWorksLang>(15)
                {
                    GTSolidWorksLang.None,
                    GTSolidWorksLang.System
                };


                foreach (var lang in langs)
                {
                    // Folder names are lower-cased before matching, so "English" and "ENGLISH"
                    // both map to English; "chinese-simplified" must match exactly, and any name
                    // not listed is ignored.
                    switch (System.IO.Path.GetFileName(lang).ToLower())
                    {
                        case "english":
                            // Each case adds its language at most once, so two folders that
                            // lower-case to the same name do not produce duplicates.
                            if (InstalledLang.Contains(GTSolidWorksLang.English))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.English);
                            break;
                        case "german":
                            if (InstalledLang.Contains(GTSolidWorksLang.German))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.German);
                            break;
                        case "italian":
                            if (InstalledLang.Contains(GTSolidWorksLang.Italian))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.Italian);
                            break;
                        case "french":
                            if (InstalledLang.Contains(GTSolidWorksLang.French))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.French);
                            break;
                        case "spanish":
                            if (InstalledLang.Contains(GTSolidWorksLang.Spanish))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.Spanish);
                            break;
                        case "portuguese":
                            if (InstalledLang.Contains(GTSolidWorksLang.Portuguese))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.Portuguese);
                            break;
                        case "czech":
                            if (InstalledLang.Contains(GTSolidWorksLang.Czech))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.Czech);
                            break;
                        case "polish":
                            if (InstalledLang.Contains(GTSolidWorksLang.Polish))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.Polish);
                            break;
                        case "turkish":
                            if (InstalledLang.Contains(GTSolidWorksLang.Turkish))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.Turkish);
                            break;
                        case "russian":
                            if (InstalledLang.Contains(GTSolidWorksLang.Russian))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.Russian);
                            break;
                        case "japanese":
                            if (InstalledLang.Contains(GTSolidWorksLang.Japanese))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.Japanese);
                            break;
                        case "korean":
                            if (InstalledLang.Contains(GTSolidWorksLang.Korean))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.Korean);
                            break;
                        case "chinese-simplified":
                            if (InstalledLang.Contains(GTSolidWorksLang.ChineseSimple))
                                break;

                            InstalledLang.Add(GTSolidWorksLang.ChineseSimple);
                            break;
                    }
                }
                // Sorts by the numeric enum value, so the final order follows the enum values and
                // not the order of the folders.
                InstalledLang = InstalledLang.OrderBy(x => (int)x).ToList();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets a property by name through reflection, including non-public instance properties. A
        /// name that does not exist is ignored without error, while a property with the wrong type
        /// or no setter makes SetValue throw.
        /// </summary>
        protected static void SetProperty(IGTSolidWorksDefinition obj, string propName, string value)
        {
            PropertyInfo prop = obj.GetType()
                .GetProperty(propName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (prop != null)
            {
                prop.SetValue(obj, value, null);
            }
        }
    }

    /// <summary>
    /// Concrete implementation of a <see cref="GTAbstractSolidWorksStrategy"/> which can be used
    /// to load a SolidWorks version.
    /// </summary>
    public class GTSolidWorksStrategy : GTAbstractSolidWorksStrategy
    {
        /// <summary>
        /// The common location in which SolidWorks places it's registry information.
        /// 
        /// SOFTWARE\SolidWorks\SOLIDWORKS 2020\Setup
        /// </summary>
        private readonly string _loc = "SOFTWARE\\SolidWorks\\SOLIDWORKS";

        public GTSolidWorksStrategy(string regVersion) : base(regVersion)
        {
        }

        protected override void CreateDefinition(List<IGTAppDefinition> list)
        {
            try
            {
                // The key path is _loc, a space, the year and \Setup, for example
                // SOFTWARE\SolidWorks\SOLIDWORKS 2020\Setup, passed to ReadLocalMachine.
                RegistryKey setUpKey = GTRegistryReaderUtil.ReadLocalMachine(_loc + " " + RegVersion + "\\Setup");

                // A missing Setup key means this release is not installed, and the list is left
                // unchanged.
                if (setUpKey == null)
                    return;

                // A missing "SolidWorks Folder" value makes ToString throw; the catch swallows the
                // exception, so nothing is added.
                string path = setUpKey.GetValue("SolidWorks Folder").ToString();

                // A new object of the Definition's concrete type is created through its
                // parameterless constructor, so the Definition set through SetDefinition is not
                // modified.
                var definiton = (IGTSolidWorksDefinition)Activator.CreateInstance(Definition.GetType());
                definiton.SolidWorksFolder = path;

                // The new definition is kept only when the file its GetExecFile reports exists, so
                // a registry entry whose folder holds no executable yields nothing.
                if (System.IO.File.Exists( definiton.GetExecFile() ))
                    list.Add(definiton);
            }
            catch
            {
            }
        }

        public override long ConvertToComparableVersion(string version)
        {
            // int.Parse accepts only whole numbers, so a year such as "2024" works while "32.0"
            // would throw FormatException; the int result is widened to long.
            return int.Parse(version);
        }

        
        public override long GetComparableVersion()
        {
            return ConvertToComparableVersion(Definition.Release);
        }

        public override string GetExecFile()
        {
            return GTFileUtil.PathCombine(GetExecutionDir(), Definition.Exe);
        }

        public override string GetExecutionDir()
        {
            return Definition.SolidWorksFolder;
        }

        public override string GetInstallDir()
        {
            return Definition.SolidWorksFolder;
        }

        public override string GetRelease()
        {
            return Definition.Release;
        }

        public override string GetVersion()
        {
            return Definition.Release;
        }

        /// <summary>
        /// Writes the path onto Definition through reflection, using the name "SolidWorksFolder",
        /// so GetExecFile and the directory getters then use the new folder.
        /// </summary>
        public override void SetByPath(string path)
        {
            SetProperty(Definition, nameof(Definition.SolidWorksFolder), path);
        }
    }
}
