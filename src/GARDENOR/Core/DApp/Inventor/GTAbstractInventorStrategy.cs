/*
 * Supplies the shared behaviour for strategies that describe one Inventor installation through a
 * definition object. A subclass finds installations in CreateDefinition, which ReadRegistry calls
 * with a new empty list and then returns. The path and release getters all read the Definition
 * that SetDefinition stores, so SetDefinition has to run before any of them, before
 * ApplyLangValues and before SetByPath. ApplyLangValues fills AllLang from the language enum and
 * InstalledLang from the subfolder names of the install folder. Both lists stay null until it has
 * run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.Inventor
{
    public abstract class GTAbstractInventorStrategy : IGTInventorStrategy
    {
        /// <summary>
        /// The registry version is fixed at construction. It is returned unchanged by both
        /// RegVersion and GetRegistryVersion.
        /// </summary>
        protected GTAbstractInventorStrategy(string regVersion)
        {
            RegVersion = regVersion;
        }


        /// <summary>
        /// Holds every GTInventorLang value once ApplyLangValues has run, and is null before that.
        /// </summary>
        public List<App_Inventor.DApp.Inventor.Enums.GTInventorLang> AllLang { get; protected set; }
        /// <summary>
        /// Every path and release getter reads this object, so it must be set through SetDefinition
        /// before they are called.
        /// </summary>
        protected GTGenericInventorAppDefinition Definition { get; set; }
        /// <summary>
        /// After ApplyLangValues this always holds None and System, plus one entry for each
        /// recognised language folder, sorted by enum value.
        /// </summary>
        public List<App_Inventor.DApp.Inventor.Enums.GTInventorLang> InstalledLang { get; protected set; }

        public string RegVersion { get; }

        public abstract void SetByPath(string path);

        public abstract long ConvertToComparableVersion(string version);

        /// <summary>
        /// The result follows any override of GetExecutionDir, because the directory is fetched
        /// through the virtual call.
        /// </summary>
        public virtual string GetExecFile()
        {
            return GTFileUtil.PathCombine(GetExecutionDir(), Definition.Exe);
        }

        /// <summary>
        /// The file name here is fixed and does not come from the definition. Only the directory
        /// follows GetExecutionDir.
        /// </summary>
        public string GetReadOnlyExecFile()
        {
            return GTFileUtil.PathCombine(GetExecutionDir(), "InvRO.exe");
        }
        /// <summary>
        /// This and GetInstallDir both return InventorFolder by default, but overriding one does
        /// not change the other.
        /// </summary>
        public virtual string GetExecutionDir()
        {
            return Definition.InventorFolder;
        }

        public virtual string GetInstallDir()
        {
            return Definition.InventorFolder;
        }

        public virtual string GetRelease()
        {
            return Definition.Release;
        }

        public string GetRegistryVersion()
        {
            return RegVersion;
        }

        /// <summary>
        /// Because this defers to GetRelease, an override of GetRelease also changes the version
        /// unless GetVersion is overridden too.
        /// </summary>
        public virtual string GetVersion()
        {
            return GetRelease();
        }

        public abstract long GetComparableVersion();
        public List<App_Inventor.DApp.Inventor.Enums.GTInventorLang> GetInstalledLangs()
        {
            return InstalledLang;
        }

        public List<App_Inventor.DApp.Inventor.Enums.GTInventorLang> GetAllLangs()
        {
            return AllLang;
        }


        /// <summary>
        /// Each call builds a fresh list, and the list is empty when the subclass finds nothing.
        /// </summary>
        public IEnumerable<IGTAppDefinition> ReadRegistry()
        {
            List<IGTAppDefinition> list = new List<IGTAppDefinition>();
            CreateDefinition(list);
            return list;
        }
        public void SetDefinition(GTGenericInventorAppDefinition d)
        {
            Definition = d;
        }

        /// <summary>
        /// The enum values are collected first, then the immediate subfolders of InventorFolder are
        /// mapped to languages by their three-letter names.
        /// </summary>
        public void ApplyLangValues()
        {
            // Any failure is swallowed, such as a missing folder or a null Definition. If
            // GetDirectories throws, AllLang is already set but InstalledLang keeps its earlier
            // value, which is null on a first call.
            try
            {
                IEnumerable<App_Inventor.DApp.Inventor.Enums.GTInventorLang> values = Enum.GetValues(typeof(App_Inventor.DApp.Inventor.Enums.GTInventorLang)).Cast<App_Inventor.DApp.Inventor.Enums.GTInventorLang>();
                AllLang = values.ToList();
                string[] dirs = Directory.GetDirectories(Definition.InventorFolder);
                // None and System are added before the scan, so they are present even when no
                // language folder exists.
                InstalledLang = new List<App_Inventor.DApp.Inventor.Enums.GTInventorLang>(15) { App_Inventor.DApp.Inventor.Enums.GTInventorLang.None, App_Inventor.DApp.Inventor.Enums.GTInventorLang.System };
                // GetFileName yields the last path segment, so a folder path ending in "\ENU"
                // becomes "ENU".
                var allDirs = dirs.Select(Path.GetFileName);
                foreach (var accDir in allDirs)
                {
                    // Lower-casing makes the match case-insensitive, so "ENU" and "enu" both map
                    // to English. Folder names that are not listed are skipped, and the Contains
                    // checks keep each language in the list at most once.
                    switch (accDir.ToLower())
                    {
                        case "enu":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.English))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.English);
                            }

                            break;

                        case "deu":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.German))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.German);
                            }

                            break;

                        case "ita":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Italian))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Italian);
                            }
                            break;

                        case "fra":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.French))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.French);
                            }

                            break;

                        case "esp":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Spanish))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Spanish);
                            }

                            break;

                        case "ptb":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Portuguese))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Portuguese);
                            }
                            break;

                        case "csy":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Czech))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Czech);
                            }
                            break;

                        case "plk":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Polish))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Polish);
                            }
                            break;

                        case "rus":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Russian))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Russian);
                            }
                            break;

                        case "jpn":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Japanese))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Japanese);
                            }
                            break;

                        case "kor":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Korean))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.Korean);
                            }
                            break;

                        case "chs":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.ChineseSimple))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.ChineseSimple);
                            }
                            break;

                        case "cht":
                            if (!InstalledLang.Contains(App_Inventor.DApp.Inventor.Enums.GTInventorLang.ChineseTraditional))
                            {
                                InstalledLang.Add(App_Inventor.DApp.Inventor.Enums.GTInventorLang.ChineseTraditional);
                            }
                            break;
                    }
                }
                // Sorting by the underlying integer makes the order follow the enum values rather
                // than the order in which the folders were enumerated.
                InstalledLang = InstalledLang.OrderBy(x => (int)x).ToList();
            }
            catch { }
        }

        /// <summary>
        /// The property is looked up by name on the runtime type, public or non-public. If no such
        /// property exists, nothing happens. The value is a string, so the target property must
        /// accept a string.
        /// </summary>
        protected static void SetProperty(IGTInventorDefinition obj, string propName, string value)
        {
            var prop = obj.GetType().GetProperty(propName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (prop != null)
            {
                prop.SetValue(obj, value);
            }
        }

        /// <summary>
        /// Implementations add each installation they confirm to the list. Adding nothing means
        /// none was found.
        /// </summary>
        protected abstract void CreateDefinition(List<IGTAppDefinition> list);
    }
}
