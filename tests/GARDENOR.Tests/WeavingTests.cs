/*
 * Checks the behaviour woven into the built GARDENOR assembly. Property notification is exercised
 * at run time on objects created with GetUninitializedObject, because their constructors need WPF
 * windows. A handler records the names raised by one setter call. The threading attributes are
 * checked by reading the IL through Mono.Cecil. Marked finds every method carrying a given
 * attribute, and Calls lists in order the methods its body refers to, so the start of the woven
 * body can be matched.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GARDENOR.DApp.SolidWorks.License.Data;
using GARDENOR.Shared.DApp.Inventor.UI;
using GARDENOR.Shared.DApp.Schematics.UI;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Xunit;

namespace GARDENOR.Tests;

/// <summary>
/// The aspects of the stand-in PostSharp are woven into GARDENOR.dll at build time: [NotifyPropertyChanged] by
/// PropertyChanged.Fody, [Dispatched]/[Background] by the weaver in stubs/PostSharp/Weaver. The threading ones name
/// WPF's dispatcher, so they are read from the built assembly's IL.
/// </summary>
public class WeavingTests
{
    /// <summary>
    /// The module is read once from the assembly file on disk, found through the location of a type
    /// it contains.
    /// </summary>
    private static readonly ModuleDefinition Module = ModuleDefinition.ReadModule(typeof(GTUnitDto).Assembly.Location);

    /// <summary>
    /// The attribute is matched by its full name within PostSharp.Patterns.Threading, across every
    /// type including nested ones.
    /// </summary>
    private static List<MethodDefinition> Marked(string attribute) =>
        Module.GetTypes().SelectMany(t => t.Methods)
            .Where(m => m.CustomAttributes.Any(a => a.AttributeType.FullName == $"PostSharp.Patterns.Threading.{attribute}"))
            .ToList();

    /// <summary>
    /// Ldftn is counted alongside call and callvirt, so a method passed as a delegate shows up by
    /// name. Property reads appear as "get_" names.
    /// </summary>
    private static List<string> Calls(MethodDefinition method) =>
        method.Body.Instructions.Where(i => i.OpCode == OpCodes.Call || i.OpCode == OpCodes.Callvirt || i.OpCode == OpCodes.Ldftn)
            .Select(i => ((MethodReference)i.Operand).DeclaringType.Name + "." + ((MethodReference)i.Operand).Name).ToList();

    [Fact]
    public void AutoPropertyOfANotifyingDtoRaisesPropertyChangedForItselfAndWhatDependsOnIt()
    {
        // The unit tree's DTO, without its constructor (the base's context lookup builds WPF windows).
        var unit = (GTUnitDto)RuntimeHelpers.GetUninitializedObject(typeof(GTUnitDto));
        var raised = new List<string>();
        ((INotifyPropertyChanged)unit).PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        unit.UnitImage = "unit.png";

        // The names are sorted before comparing, so only the set is fixed and not the order: the
        // property itself plus the two that depend on it.
        Assert.Equal(new[] { "UnitImage", "VisibilityBackupIcon", "VisibilityImage" }, raised.Order());
    }

    [Fact]
    public void PropertyWithAWrittenOutSetterStaysUnwovenWhereTheAspectExcludesExplicitProperties()
    {
        var response = (GTSwLicServerResponse)RuntimeHelpers.GetUninitializedObject(typeof(GTSwLicServerResponse));
        var raised = new List<string>();
        response.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        // This type leaves explicit setters unwoven, so setting the value raises no event at all.
        response.BorrowedTimeLeft = 5;

        Assert.Empty(raised);
    }

    [Fact]
    public void PropertyWithAWrittenOutSetterRaisesPropertyChangedWhereTheAspectWeavesExplicitProperties()
    {
        // The Schematics info view model's properties all have written-out setters; its screen binds to them.
        var model = (GTSchematicsModel)RuntimeHelpers.GetUninitializedObject(typeof(GTSchematicsModel));
        var raised = new List<string>();
        model.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        model.Lang = "de";

        // Exactly one name is raised, because no other property of this model depends on Lang.
        Assert.Equal(new[] { "Lang" }, raised);
    }

    [Fact]
    public void PropertyMarkedIgnoreAutoChangeNotificationRaisesNothingAndStoresNothing()
    {
        // The Inventor info view model's ChangeSetting stores a notified UseReadOnlyMode into the project.
        var info = (GTInventorInfoViewModel)RuntimeHelpers.GetUninitializedObject(typeof(GTInventorInfoViewModel));
        var raised = new List<string>();
        info.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        // The ignore marker removes the weaving from this property, so the handler sees nothing.
        info.UseReadOnlyMode = GTYesNo.Yes;

        Assert.Empty(raised);
    }

    [Fact]
    public void DispatchedMethodsHandTheirCallToTheUiDispatcherWhenOffItsThread()
    {
        var methods = Marked("DispatchedAttribute");
        Assert.NotEmpty(methods);
        foreach (var method in methods)
        {
            var calls = Calls(method);
            // The first six references must be Application.Current read twice, its Dispatcher,
            // CheckAccess, the method itself and then Dispatcher.Invoke.
            Assert.Equal(
                new[] { "Application.get_Current", "Application.get_Current", "DispatcherObject.get_Dispatcher", "Dispatcher.CheckAccess",
                    $"{method.DeclaringType.Name}.{method.Name}", "Dispatcher.Invoke" },
                calls.Take(6));
        }
    }

    [Fact]
    public void BackgroundMethodsHandTheirCallToAPoolThread()
    {
        var methods = Marked("BackgroundAttribute");
        Assert.NotEmpty(methods);
        foreach (var method in methods)
        {
            // A method returning Task is expected to go through RunAsync, and any other return
            // type through Run.
            var run = method.ReturnType.FullName == "System.Threading.Tasks.Task" ? "RunAsync" : "Run";
            // Resume comes first, then the reference to the method itself, then the hand-off to
            // the pool.
            Assert.Equal(
                new[] { "BackgroundMethods.Resume", $"{method.DeclaringType.Name}.{method.Name}", $"BackgroundMethods.{run}" },
                Calls(method).Take(3));
        }
    }
}
