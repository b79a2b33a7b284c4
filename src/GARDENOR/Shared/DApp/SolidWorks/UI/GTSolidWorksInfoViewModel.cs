/*
 * Holds the state behind a SolidWorks project's info panel: reference config file details, error
 * and warning state, the chosen language, and the license and sldreg config view models. Setting
 * DefaultConfig derives its folder, size and change time from the file on disk. Setting HasErrors
 * or HasWarnings sends telemetry and recomputes the error-mask flag. Setting Lang saves a
 * per-project customization unless it matches the original language. The project is held through a
 * weak reference, so this view model does not keep it alive.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using App_SolidWorks.DApp.SolidWorks.Enums;
using AutoMapper;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.DApp.SolidWorks.UI.ViewModel;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Sync;
using GARDENOR.ViewModel;
using HtmlAgilityPack;
using PostSharp.Patterns.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Shared.DApp.SolidWorks.UI;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public partial class GTSolidWorksInfoViewModel : GTGenericInfoViewModel, IDisposable
{
    public GTSolidWorksInfoViewModel(GTSolidWorksProject prj, string origLang, ObservableCollection<GTAddOnViewModel> addInNames)
    {
        // Only a weak reference is kept; once the project is collected, the Lang setter stops
        // saving customizations.
        Prj = new WeakReference<GTSolidWorksProject>(prj);
        OrigLang = origLang;
        // The caller's collection instance is stored as is, so later changes the caller makes to
        // it show up here.
        AddInNames = addInNames;
    }

    public GTProjectOptionsInfo AddInInfoModel { get; set; }

    public string DataDir { get; set; }

    private string _defaultConfig;

    /// <summary>
    ///     solidworks 参考配置文件路径
    /// </summary>
    public string DefaultConfig
    {
        get { return _defaultConfig; }
        set
        {
            // The new value is stored first, so the derived fields below read the updated path.
            SetProperty(ref _defaultConfig, value, nameof(DefaultConfig));
            // Any exception while taking the parent directory, such as a null or malformed path,
            // leaves the destination empty.
            try
            {
                // 将跟此配置相关的附加信息进行更新。
                DefaultConfigDestination = GTPathUtil.GetParentDirectory(_defaultConfig) ?? string.Empty;
            }
            catch
            {
                DefaultConfigDestination = string.Empty;
            }

            // FileInfo throws on a null or invalid path, and Length throws when the file does not
            // exist; either case clears both size and change date.
            try
            {
                // 更新文件大小
                var fileInfo = new FileInfo(_defaultConfig);
                DefaultConfigLength = GTSyncFileUtil.GetSizeWithUnit(fileInfo.Length);
                // The timestamp is formatted with the current culture's default date format.
                DefaultConfigChangeDate = fileInfo.LastWriteTime.ToString();
            }
            catch
            {
                DefaultConfigLength = string.Empty;
                DefaultConfigChangeDate = string.Empty;
            }
        }
    }

    /// <summary>
    ///     参考配置文件修改时间
    /// </summary>
    public string DefaultConfigChangeDate { get; set; }

    /// <summary>
    ///     参考配置对应的路径
    /// </summary>
    public string DefaultConfigDestination { get; set; }

    /// <summary>
    ///     参考配置文件的Length
    /// </summary>
    public string DefaultConfigLength { get; set; }

    private string _errorMsg;

    /// <summary>
    ///     项目错误消息
    /// </summary>
    public string ErrorMsg
    {
        get
        {
            // When no error text is set, the getter returns the warning text instead, so one bound
            // message covers both states.
            if (!_errorMsg.IsEmpty())
            {
                return _errorMsg;
            }

            return _warningMsg;
        }
        set { SetProperty(ref _errorMsg, value, nameof(ErrorMsg)); }
    }

    /// <summary>
    ///     全局sldreg配置
    /// </summary>
    public GTGenericConfigViewModel GlobalSldregViewModel { get; private set; }

    private bool _hasErrors;

    /// <summary>
    ///     是否发生错误
    /// </summary>
    public bool HasErrors
    {
        get { return _hasErrors; }
        set
        {
            SetProperty(ref _hasErrors, value, nameof(HasErrors));
            OnPropertyChanged(nameof(HasErrors));
            // 埋点，主要用来分析错误主要出现的地方
            if (value)
            {
                // An event is sent on every assignment of true, including repeated ones; the
                // message reads ErrorMsg at that moment, so the message should be set before the
                // flag.
                Globals.TelemetryProxy.SendStoryLine("Swx_Project_Error", $"error: {ErrorMsg}");
            }

            // The mask flag is recomputed on every assignment, whether the value is true or false.
            CalcShowErrorFlag();
        }
    }

    /// <summary>
    ///     决定是否显示错误遮罩
    /// </summary>
    public bool HasShowErrorFlag { get; set; }

    private bool _hasWarnings;

    /// <summary>
    ///     是否存在警告
    /// </summary>
    public bool HasWarnings
    {
        get { return _hasWarnings; }
        set
        {
            SetProperty(ref _hasWarnings, value, nameof(HasWarnings));
            OnPropertyChanged(nameof(HasWarnings));
            // 埋点，主要用来分析错误主要出现的地方
            if (value)
            {
                // As with errors, an event is sent on every assignment of true, using whatever
                // warning text is current.
                Globals.TelemetryProxy.SendStoryLine("Swx_Project_Warning", $"warning: {WarningMsg}");
            }

            CalcShowErrorFlag();
        }
    }

    /// <summary>
    ///     插件安装目录
    /// </summary>
    public string InstallDir { get; set; }

    private GTSolidWorksLang _lang;

    /// <summary>
    ///     是否已经签出
    /// </summary>
    public bool IsBorrowed { get; set; }

    /// <summary>
    ///     本地安装的插件支持的语言
    /// </summary>
    public ObservableCollection<GTSolidWorksLang> InstalledLang { get; set; }

    /// <summary>
    ///     当前选中的语言
    /// </summary>
    public GTSolidWorksLang Lang
    {
        get { return _lang; }
        set
        {
            // The bound value updates before the project check, so the UI changes even when
            // nothing is saved.
            SetProperty(ref _lang, value, nameof(Lang));
            GTSolidWorksProject prj;
            // TryGetTarget leaves prj null once the project has been collected.
            Prj.TryGetTarget(out prj);
            if (prj == null)
            {
                return;
            }

            // The comparison is ordinal on the language's string attribute. Choosing the original
            // language saves nothing new and does not remove an earlier saved choice.
            if (string.Equals(value.GetStringAttribute(), OrigLang))
            {
                return;
            }

            // The choice is saved under the "swLang" key for this project's Id and the SolidWorks
            // project type.
            UserContext.UserCustomization.AddUserCustomization(prj.Id, GTProjectType.SolidWorks, "swLang",
                (value.GetStringAttribute()));
        }
    }

    /// <summary>
    ///     语言是否可选择
    /// </summary>
    public GTYesNo LangIsSelectable { get; private set; }

    /// <summary>
    ///     是否参与配置计算
    /// </summary>
    public bool LicCalc { get; set; }

    /// <summary>
    ///     是否使用Installed feature
    /// </summary>
    public bool GetUsedBy { get; set; }

    /// <summary>
    ///     配置相关的view model
    /// </summary>
    public GTSolidWorksLicViewModel LicenseViewModel { get; set; }

    /// <summary>
    ///     license 服务器
    /// </summary>
    public string LicServers { get; private set; }

    /// <summary>
    ///     Lic相关的名字，用来匹配
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    ///     原始语言
    /// </summary>
    public string OrigLang { get; }

    /// <summary>
    ///     pdm的sldreg配置
    /// </summary>
    public GTGenericConfigViewModel PdmSldregViewModel { get; private set; }

    /// <summary>
    ///     private sldreg配置
    /// </summary>
    public GTGenericConfigViewModel PrivateSldregViewModel { get; private set; }
    /// <summary>
    /// 项目信息 
    /// </summary>
    public WeakReference<GTSolidWorksProject> Prj { get; }
    /// <summary>
    ///     pdm 中对应的 sldreg
    /// </summary>
    public GTGenericConfigViewModel PrjPdmSldregViewModel { get; private set; }

    //在项目中的sldregViewModel
    public GTGenericConfigViewModel ProjectSldregViewModel { get; private set; }

    private int _selectedIndex;

    /// <summary>
    /// Backs the fallback text returned by ErrorMsg when no error message is set.
    /// </summary>
    private string _warningMsg;
}
