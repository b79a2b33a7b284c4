/*
 * Adds toolkit generation to the info view model: typed views over the generic base's models and
 * workspaces, key lookups from GTContext.Runner, and three commands that write prodev, protk and
 * creotk output. Each generation stores a (model, key) token before its work starts and clears it
 * in a finally block. The IsGenerating flags and PressedUpdateButton are computed from those
 * tokens and the current selection, and they feed the IsReadyFor checks that enable the commands.
 * A PropertyChanged handler re-raises the derived properties after any other change so bindings
 * refresh.
 */
using CreoApp.DApp.Creo;
using GTPostSharp.Extern;
using GARDENOR.Shared.DApp.Creo.Connection;
using GARDENOR.Shared.DApp.Creo.Domain;
using GARDENOR.Shared.DApp.Creo.Util;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Util;
using GARDENOR.Shared.DService.Task;
using Microsoft.Extensions.DependencyInjection;
using PostSharp.Patterns.Model;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace GARDENOR.Shared.DApp.Creo.UI;

public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable {

    /// <summary>
    /// Builds a new collection on every read, keeping only GTCreoModel entries; a null base list
    /// gives an empty collection rather than null.
    /// </summary>
    public new ObservableCollection<GTCreoModel> InputModel => [.. 
        (base.InputModel ?? []).OfType<GTCreoModel>()
    ];
    public new IEnumerable<GTCreoWorkspaceInfo> InputWorkspace => base.InputWorkspace.OfType<GTCreoWorkspaceInfo>();
    public new GTCreoWorkspaceInfo SelectedWorkspace => base.SelectedWorkspace as GTCreoWorkspaceInfo;

    public new ObservableCollection<GTCreoModel> MachineModelSelection => [.. 
        base
        .MachineModelSelection
        .OfType<GTCreoModel>()
    ];

    /// <summary>
    /// Queried from the runner on each read: active keys only, ordered by SortPos and then by
    /// DisplayName.
    /// </summary>
    public IEnumerable<GTPsfKeyUsageDto> InputPsfKey => GTContext
         .Runner
         .Get<GTPsfKeyUsageDto>()
         .Where(o => o.Active)
         .OrderBy(o => o.SortPos)
         .ThenBy(o => o.DisplayName);

    /// <summary>
    /// Any of the three entries is null when no key has the matching display name, because each
    /// lookup uses FirstOrDefault.
    /// </summary>
    public IEnumerable<GTPsfKeyUsageDto> InputSolidModellerPsfKey => [Psfk_Pro, Psfk_Wildfire, Psfk_C5];


    /// <summary>
    /// True while any of the three generations holds a token that matches the current model and key
    /// selection.
    /// </summary>
    public override bool PressedUpdateButton => IsGeneratingProdev ||
        IsGeneratingProtk ||
        IsGeneratingCreotk;
    /// <summary>
    /// Unlike the other two checks, creotk needs no workspace, only a key and a model.
    /// </summary>
    public bool IsReadyForGenerateCreotk => SelectedPsfKey != null && SelectedCreoModel != null;
    /// <summary>
    /// Prodev waits for every generation to finish. Protk only needs a workspace, a model and a key.
    /// </summary>
    public bool IsReadyForGenerateProdev => !PressedUpdateButton && SelectedWorkspace != null && SelectedModel != null;
    public bool IsReadyForGenerateProtk => SelectedWorkspace != null && SelectedModel != null && SelectedPsfKey != null;

    public GTCreoInfoViewModel() {
        
        // Any property change can alter the derived readiness and busy flags, so they are
        // re-raised together.
        PropertyChanged += (_, e) => {
            // Returning on the re-raised names stops the handler from re-entering itself endlessly
            // when it raises them.
            if (e.PropertyName is nameof(InputModel) or nameof(IsReadyForGenerateCreotk) or nameof(IsReadyForGenerateProdev) or nameof(IsReadyForGenerateProtk) or nameof(PressedUpdateButton)) return;
            RaisePropertyChanged(nameof(InputModel));
            RaisePropertyChanged(nameof(IsReadyForGenerateCreotk));
            RaisePropertyChanged(nameof(IsReadyForGenerateProdev));
            RaisePropertyChanged(nameof(IsReadyForGenerateProtk));
            RaisePropertyChanged(nameof(PressedUpdateButton));
        };
    }

    /// <summary>
    /// Output file names are fixed, so one file of each kind exists per target directory.
    /// </summary>
    static string prodevFromDir(string dir) => 
        GTFileUtil.PathCombine(dir, "prodev.dat");
    static string protkFromDir(string dir) => 
        GTFileUtil.PathCombine(dir, "protk.dat");
    static string creotkFromDir(string dir) => 
        GTFileUtil.PathCombine(dir, "creotk.dat");

    /// <summary>
    /// The workspace comes from the app when it has one, else from its first model; with no models
    /// the workspace is set to null.
    /// </summary>
    public void LoadFromCreo(GTApp app) {
        
        if (app.Workspace != null) SetWorkspace(app.Workspace.Workspace);
        else SetWorkspace(app.Models.OfType<GTCreoModel>().FirstOrDefault()?.Workspace);
        
        var models = app.Models.OfType<GTCreoModel>().ToArray();

        SetModel(models);

        // A null key keeps the current key selection.
        if (app.PsfKey != null) SetSelectedPsfKey(app.PsfKey);
    }
    public GTCreoModel[] InputCreoModel => InputModel.OfType<GTCreoModel>().ToArray();
    public GTCreoModel SelectedCreoModel => SelectedModel as GTCreoModel;
   
    /// <summary>
    /// Found by exact display name, so a renamed key makes this null.
    /// </summary>
    public GTPsfKeyUsageDto Psfk_Pro => GTContext
        .Runner
        .Where<GTPsfKeyUsageDto>(o => o.DisplayName == "Pro/ENGINEER")
        .FirstOrDefault();
    public GTPsfKeyUsageDto Psfk_C5 => GTContext
        .Runner
        .Where<GTPsfKeyUsageDto>(o => o.DisplayName == "Creo Parametric 5")
        .FirstOrDefault();

    public GTPsfKeyUsageDto Psfk_Wildfire => GTContext
        .Runner
        .Where<GTPsfKeyUsageDto>(o => o.DisplayName == "Wildfire")
        .FirstOrDefault();

    public GTPsfKeyUsageDto SelectedPsfKey { get; set; }

    /// <summary>
    /// Keys match on SolidModeler, BuildNumber and ReleaseCandidate, not by reference; a null asked
    /// key never matches.
    /// </summary>
    static bool isPsk((GTCreoModel creoModel, GTPsfKeyUsageDto psfk) tokenToCompare, GTPsfKeyUsageDto askedToken) =>
        askedToken != null &&
        tokenToCompare.psfk?.SolidModeler == askedToken.SolidModeler &&
        tokenToCompare.psfk?.BuildNumber == askedToken.BuildNumber &&
        tokenToCompare.psfk?.ReleaseCandidate == askedToken.ReleaseCandidate;

    /// <summary>
    /// Prodev is always tracked against the key found by the Wildfire display name, whatever key is
    /// selected.
    /// </summary>
    public bool IsGeneratingProdev {
        get => generateEventHasToken(ProdevGeneratedToken, Psfk_Wildfire);
        set => setGeneratedEvent(ref ProdevGeneratedToken, Psfk_Wildfire, value);
    }
    public bool IsGeneratingProtk
    {
        get => generateEventHasToken(ProtkGeneratedToken, SelectedPsfKey);
        set => setGeneratedEvent(ref ProtkGeneratedToken, SelectedPsfKey, value);
    }
    public bool IsGeneratingCreotk
    {
        get => generateEventHasToken(CreotkGeneratedToken, SelectedPsfKey);
        set => setGeneratedEvent(ref CreotkGeneratedToken, SelectedPsfKey, value);
    }

    /// <summary>
    /// The flag is tied to the selection: selecting another model while a job runs makes the getter
    /// return false, though the token stays stored.
    /// </summary>
    bool generateEventHasToken((GTCreoModel creoModel, GTPsfKeyUsageDto psfk) askingToken, GTPsfKeyUsageDto psfk) =>
        SelectedCreoModel == askingToken.creoModel &&
        isPsk(askingToken, psfk);


    /// <summary>
    /// Sets or clears a token and raises all busy flags, since each one also feeds
    /// PressedUpdateButton.
    /// </summary>
    void setGeneratedEvent(
        ref (GTCreoModel creoModel, GTPsfKeyUsageDto psfk) eventToken, 
        GTPsfKeyUsageDto psfk, 
        bool value
    ) {
        var isToken = generateEventHasToken(eventToken, psfk);
        // Setting true again for the same model and key changes nothing and raises no events.
        if (value && !isToken) {
            eventToken = (SelectedCreoModel, psfk);
            RaisePropertyChanged(nameof(IsGeneratingCreotk));
            RaisePropertyChanged(nameof(IsGeneratingProdev));
            RaisePropertyChanged(nameof(IsGeneratingProtk));
            RaisePropertyChanged(nameof(PressedUpdateButton));
        }

        // Clearing also works after the selection has changed, because a stored model alone is
        // enough to reset the token.
        if (!value && (isToken || eventToken.creoModel != null)) {
            eventToken = default;
            RaisePropertyChanged(nameof(IsGeneratingCreotk));
            RaisePropertyChanged(nameof(IsGeneratingProdev));
            RaisePropertyChanged(nameof(IsGeneratingProtk));
            RaisePropertyChanged(nameof(PressedUpdateButton));
        }
    }

    (GTCreoModel creoModel, GTPsfKeyUsageDto psfk) ProdevGeneratedToken;

    
    (GTCreoModel creoModel, GTPsfKeyUsageDto psfk) ProtkGeneratedToken;
    (GTCreoModel creoModel, GTPsfKeyUsageDto psfk) CreotkGeneratedToken;
    

    /// <summary>
    /// Maps the three exclusive flags to 0, 1 or 2, which callers cast to PropertySource.
    /// </summary>
    public int SelectedModelMetaSrc
    {
        get
        {
            // When several flags are set, the first in this order wins; with none set the result
            // is 0.
            if (IsLocalMetaSrc) return 0;
            if (IsPropMetaSrc) return 1;
            if (IsOnlyExtrMetaSrc) return 2;
            return 0;
        }
        set
        {
            // A value outside 0 to 2 clears all three flags, and the getter then reports 0.
            IsLocalMetaSrc = value == 0;
            IsPropMetaSrc = value == 1;
            IsOnlyExtrMetaSrc = value == 2;
            RaisePropertyChanged(nameof(IsLocalMetaSrc));
            RaisePropertyChanged(nameof(IsPropMetaSrc));
            RaisePropertyChanged(nameof(IsOnlyExtrMetaSrc));
            RaisePropertyChanged(nameof(SelectedModelMetaSrc));
        }
    }

    public bool IsLocalMetaSrc { get; set; }
    public bool IsPropMetaSrc { get; set; }
    public bool IsOnlyExtrMetaSrc { get; set; }

    /// <summary>
    /// Loads only when exactly one app is found; zero or several show an error and change nothing.
    /// </summary>
    public override ICommand LoadFromAppCommand => CreateCommand(() => {
        var apps = GTCreoAppHandler.GetCreoAppList();
        // A null list and an empty list give the same error.
        if (apps == null || apps.Length == 0) {
            GTMessageBoxHandler.ShowError("Found no Creo Apps in current process");
        }
        else if (apps.Length != 1) {
            GTMessageBoxHandler.ShowError("Found more than one Creo Apps in current process");
        }
        else {
            LoadFromCreo(apps[0]);
        }
    });

    public ICommand GenerateProtkCommand => CreateCommand(() => GenerateProtk(SelectedPsfKey), () => IsReadyForGenerateProtk);
    public ICommand GenerateProdevCommand => CreateCommand(() => GenerateProdev(), () => IsReadyForGenerateProdev);
    public ICommand GenerateCreotkCommand => CreateCommand(() => GenerateCreotk(SelectedPsfKey), () => IsReadyForGenerateCreotk);

    /// <summary>
    /// The model is read once, so the export targets the model selected when the command ran even
    /// if the selection changes during the await.
    /// </summary>
    async void GenerateProtk(GTPsfKeyUsageDto psfKey) {
        var model = SelectedCreoModel;

        IsGeneratingProtk = true;

        try {
            var info = await GTContext.Runner.Require<GTCreoFacade>().LoadTmgTkInfoFromPsfKey(
                model,
                psfKey,
                this
                );

            // For example, a ConfigurationDataFileBaseName of ".dat" gives the name "Protk.dat",
            // written under the workspace's StudioMacroPath.
            var fileName = $"Protk{psfKey.ConfigurationDataFileBaseName}";

            GTCreoUtil.ExportAsTmgTk(
                model,
                info,
                GTFileUtil.PathCombine(false, SelectedWorkspace.StudioMacroPath, fileName)
                );
        }
        finally {
            // Runs on success and on failure, so the busy flag cannot stay set and keep the button
            // pressed.
            IsGeneratingProtk = false;
        }
    }

    /// <summary>
    /// Unlike the other generators, this one exports every input model, not only the selected one.
    /// </summary>
    async void GenerateProdev() {
        // Thrown before the busy flag is set, so nothing needs clearing.
        if (InputModel.Count == 0) {
            throw new GTException("Input creo model is empty");
        }

        IsGeneratingProdev = true; 
        try {

            // The builder reads the selected model's settings on the calling thread, before the
            // background work starts.
            var outFile = prodevFromDir(SelectedWorkspace.ProdevPath);

            var sourceInfo = new GTProdevBuilder() {
                GeneratedExe = SelectedCreoModel.ExportedExeDir,
                ModelPath = SelectedCreoModel.Path,
                IsPreloadModel = SelectedCreoModel.IsPreloadExe,
                MaxStackSize = SelectedCreoModel.MaxStackSize
            }.CreateInstance();


            // SelectedWorkspace is read inside the task when it runs, not captured before it
            // starts.
            await Factory.StartNew(() => {
                
                // Prototype apps are exported first, then protk info, then the build, then the
                // copy to the macro path, each step using files the earlier steps wrote.
                foreach (var localModel in InputModel) {
                    GTCreoUtil.ExportCreoPrototypeApp(localModel, SelectedWorkspace);
                }

                GTCreoUtil.ExportProtkInfoWithProdev(sourceInfo.Source);
                GTCreoUtil.BuildProdev(sourceInfo, SelectedWorkspace.ProdevPath, outFile);
                GTCreoUtil.ProdevToCreo(outFile, SelectedWorkspace.StudioMacroPath);
            });
        }
        finally {
            IsGeneratingProdev = false;
        }
    }

    /// <summary>
    /// Context and model are captured so the background task does not read view model state that
    /// may change while it runs.
    /// </summary>
    async void GenerateCreotk(GTPsfKeyUsageDto psfKey) {
        var context = Context;
        var model = SelectedCreoModel;

        try {
            IsGeneratingCreotk = true;

            // The facade call is awaited through Result on the worker thread, so only that thread
            // blocks.
            await Factory.StartNew(() => {
                var assemblyLocation = model.ExportedExeDir;

                // The last segment of ExportedExeDir; for "C:\out\tk" it is "tk". The data file
                // goes into that same directory.
                var fileName = Path.GetFileName(assemblyLocation);


                var info = context.Runner
                     .Get<GTCreoFacade>()
                     .LoadTmgTkInfoFromPsfKey(model, psfKey).Result;

                GTCreoUtil.ExportAsTmgTk(
                    info,
                    creotkFromDir(assemblyLocation),
                    fileName
                    );
            });
        }
        finally {
            IsGeneratingCreotk = false;
        }
    }

    /// <summary>
    /// The predicate accepts every model, so all input models are offered for selection.
    /// </summary>
    public ICommand SetPrototypeAppMetaSrc => CreateCommand(() => {
        var option = CreateSelectOptionsInfo(
            InputModel.ToArray(), 
            m => true
            );

        // With no choice made, the view's current meta-source setting is applied to every input
        // model.
        if (option == null || !option.Any()) {
            var ps = (PropertySource)SelectedModelMetaSrc;

            foreach (var model in InputModel) {
                model.IsExportPropertyTk = true;
                model.PropertySource = ps;
            }
        }
        else {
            // Each option group applies its own TableSetting, cast to PropertySource, to the
            // models in that group.
            foreach (var oitem in option) {
                var ps = (PropertySource)oitem.TableSetting;
                
                foreach (var local in oitem.ModelOptions) {
                    local.IsExportPropertyTk = true;
                    local.PropertySource = ps;
                }
            }
        }

        // Refreshes the selected model after its export settings have changed.
        UpdateSelectedModel();
    });

    protected override void Dispose(bool disposing) {
        // Every input model is disposed before the base disposal.
        foreach (var item in InputModel) item.Dispose();

        base.Dispose(disposing);
    }
}
