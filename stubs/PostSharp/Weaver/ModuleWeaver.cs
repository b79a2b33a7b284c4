// Stand-in for PostSharp's threading aspects at build time (an in-solution Fody weaver): a method marked
// [Dispatched] gets a prologue that, off the UI thread, hands the call to Application.Current.Dispatcher
// (Invoke, so the caller waits for the result); a method marked [Background] gets one that hands the call to a
// thread-pool thread through PostSharp.Patterns.Threading.BackgroundMethods. The hand-over calls the method
// itself again, where the prologue lets the body run.
// [NotifyPropertyChanged] is woven by PropertyChanged.Fody, which runs next and weaves every INotifyPropertyChanged
// class: here the properties of classes without the aspect (on them or a base class), and with
// ExcludeExplicitProperties those whose setter is written out, and those marked [IgnoreAutoChangeNotification] get its
// [DoNotNotify], so it weaves what the aspect did.
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

public class ModuleWeaver : BaseModuleWeaver
{
    const string DispatchedName = "PostSharp.Patterns.Threading.DispatchedAttribute";
    const string BackgroundName = "PostSharp.Patterns.Threading.BackgroundAttribute";
    const string NotifyName = "PostSharp.Patterns.Model.NotifyPropertyChangedAttribute";
    const string IgnoreName = "PostSharp.Patterns.Model.IgnoreAutoChangeNotificationAttribute";

    public override IEnumerable<string> GetAssembliesForScanning() =>
        new[] { "netstandard", "mscorlib", "System.Runtime", "WindowsBase", "PresentationFramework", "PostSharp", "PropertyChanged" };

    public override void Execute()
    {
        foreach (var method in ModuleDefinition.GetTypes().SelectMany(t => t.Methods).ToList())
        {
            var names = method.CustomAttributes.Select(a => a.AttributeType.FullName).ToList();
            if (names.Contains(DispatchedName))
                WeaveDispatched(method);
            else if (names.Contains(BackgroundName))
                WeaveBackground(method);
        }

        var doNotNotify = ModuleDefinition.ImportReference(FindTypeDefinition("PropertyChanged.DoNotNotifyAttribute").Methods.First(m => m.IsConstructor));
        foreach (var type in ModuleDefinition.GetTypes().Where(t => t.IsClass))
        {
            var aspect = NotifyAspect(type);
            var excludeExplicit = aspect?.Properties.Any(p => p.Name == "ExcludeExplicitProperties" && (bool)p.Argument.Value) == true;
            foreach (var property in type.Properties.Where(p => p.SetMethod is { IsAbstract: false }))
                if (aspect == null || excludeExplicit && !property.SetMethod.CustomAttributes.Any(a => a.AttributeType.Name == "CompilerGeneratedAttribute")
                    || property.CustomAttributes.Any(a => a.AttributeType.FullName == IgnoreName))
                    property.CustomAttributes.Add(new CustomAttribute(doNotNotify));
        }
    }

    static CustomAttribute NotifyAspect(TypeDefinition type)
    {
        for (; type != null; type = type.BaseType?.Resolve())
        {
            var aspect = type.CustomAttributes.FirstOrDefault(a => a.AttributeType.FullName == NotifyName);
            if (aspect != null)
                return aspect;
        }
        return null;
    }

    void WeaveDispatched(MethodDefinition method)
    {
        var application = FindTypeDefinition("System.Windows.Application");
        var getDispatcher = application.BaseType.Resolve().Methods.First(m => m.Name == "get_Dispatcher");
        var dispatcher = getDispatcher.ReturnType.Resolve();
        var invoke = dispatcher.Methods.First(m => m.Name == "Invoke" && m.Parameters.Count == 2 &&
            m.Parameters[0].ParameterType.FullName == "System.Delegate" && m.Parameters[1].ParameterType.IsArray);
        var dispatcherLocal = new VariableDefinition(ModuleDefinition.ImportReference(dispatcher));
        method.Body.Variables.Add(dispatcherLocal);

        var body = method.Body.Instructions[0];
        var code = new List<Instruction>
        {
            // var dispatcher = Application.Current?.Dispatcher; if none or on its thread, run the body
            Instruction.Create(OpCodes.Call, ModuleDefinition.ImportReference(application.Methods.First(m => m.Name == "get_Current"))),
            Instruction.Create(OpCodes.Brfalse, body),
            Instruction.Create(OpCodes.Call, ModuleDefinition.ImportReference(application.Methods.First(m => m.Name == "get_Current"))),
            Instruction.Create(OpCodes.Callvirt, ModuleDefinition.ImportReference(getDispatcher)),
            Instruction.Create(OpCodes.Stloc, dispatcherLocal),
            Instruction.Create(OpCodes.Ldloc, dispatcherLocal),
            Instruction.Create(OpCodes.Callvirt, ModuleDefinition.ImportReference(dispatcher.Methods.First(m => m.Name == "CheckAccess"))),
            Instruction.Create(OpCodes.Brtrue, body),
            // else return (R)dispatcher.Invoke(new Func<..>(this.Method), new object[] { args })
            Instruction.Create(OpCodes.Ldloc, dispatcherLocal),
        };
        code.AddRange(DelegateAndArguments(method));
        code.Add(Instruction.Create(OpCodes.Callvirt, ModuleDefinition.ImportReference(invoke)));
        code.Add(method.ReturnType.MetadataType == MetadataType.Void
            ? Instruction.Create(OpCodes.Pop)
            : Instruction.Create(OpCodes.Unbox_Any, method.ReturnType));
        code.Add(Instruction.Create(OpCodes.Ret));
        Prepend(method, code);
    }

    void WeaveBackground(MethodDefinition method)
    {
        var runner = FindTypeDefinition("PostSharp.Patterns.Threading.BackgroundMethods");
        var isTask = method.ReturnType.FullName == "System.Threading.Tasks.Task";
        if (!isTask && method.ReturnType.MetadataType != MetadataType.Void)
        {
            WriteError($"[Background] needs a void or Task method: {method.FullName}", method);
            return;
        }

        var body = method.Body.Instructions[0];
        var code = new List<Instruction>
        {
            // if this is the call on the pool thread, run the body
            Instruction.Create(OpCodes.Call, ModuleDefinition.ImportReference(runner.Methods.First(m => m.Name == "Resume"))),
            Instruction.Create(OpCodes.Brtrue, body),
        };
        // else [return] BackgroundMethods.Run[Async](new Action<..>(this.Method), new object[] { args })
        code.AddRange(DelegateAndArguments(method));
        code.Add(Instruction.Create(OpCodes.Call, ModuleDefinition.ImportReference(
            runner.Methods.First(m => m.Name == (isTask ? "RunAsync" : "Run")))));
        code.Add(Instruction.Create(OpCodes.Ret));
        Prepend(method, code);
    }

    /// <summary>Pushes a delegate of the method itself on this instance and an object[] of its arguments.</summary>
    IEnumerable<Instruction> DelegateAndArguments(MethodDefinition method)
    {
        if (method.Parameters.Any(p => p.ParameterType.IsByReference) || method.DeclaringType.HasGenericParameters)
            WriteError($"[Dispatched]/[Background] on a method with ref/out parameters or in a generic type: {method.FullName}", method);

        var types = method.Parameters.Select(p => p.ParameterType).ToList();
        var isVoid = method.ReturnType.MetadataType == MetadataType.Void;
        if (!isVoid)
            types.Add(method.ReturnType);
        var delegateName = isVoid ? (types.Count == 0 ? "System.Action" : $"System.Action`{types.Count}") : $"System.Func`{types.Count}";
        TypeReference delegateType = ModuleDefinition.ImportReference(FindTypeDefinition(delegateName));
        if (types.Count > 0)
            delegateType = delegateType.MakeGenericInstanceType(types.ToArray());
        var ctor = new MethodReference(".ctor", TypeSystem.VoidReference, delegateType) { HasThis = true };
        ctor.Parameters.Add(new ParameterDefinition(TypeSystem.ObjectReference));
        ctor.Parameters.Add(new ParameterDefinition(TypeSystem.IntPtrReference));

        MethodReference target = method;
        if (method.HasGenericParameters)
        {
            var instance = new GenericInstanceMethod(target);
            foreach (var g in method.GenericParameters)
                instance.GenericArguments.Add(g);
            target = instance;
        }

        yield return method.IsStatic ? Instruction.Create(OpCodes.Ldnull) : Instruction.Create(OpCodes.Ldarg_0);
        yield return Instruction.Create(OpCodes.Ldftn, target);
        yield return Instruction.Create(OpCodes.Newobj, ctor);
        yield return Instruction.Create(OpCodes.Ldc_I4, method.Parameters.Count);
        yield return Instruction.Create(OpCodes.Newarr, TypeSystem.ObjectReference);
        foreach (var p in method.Parameters)
        {
            yield return Instruction.Create(OpCodes.Dup);
            yield return Instruction.Create(OpCodes.Ldc_I4, p.Index);
            yield return Instruction.Create(OpCodes.Ldarg, p);
            if (p.ParameterType.IsValueType || p.ParameterType.IsGenericParameter)
                yield return Instruction.Create(OpCodes.Box, p.ParameterType);
            yield return Instruction.Create(OpCodes.Stelem_Ref);
        }
    }

    static void Prepend(MethodDefinition method, List<Instruction> code)
    {
        var il = method.Body.GetILProcessor();
        var body = method.Body.Instructions[0];
        foreach (var instruction in code)
            il.InsertBefore(body, instruction);
    }
}
