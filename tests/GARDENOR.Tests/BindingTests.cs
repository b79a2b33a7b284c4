using System.Xml.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;
using Xunit;

namespace GARDENOR.Tests;

/// <summary>
/// The views join their inputs to the view models by binding paths and their tooltips by Tags; WPF does not run here,
/// so each binding path of the XAML files in the build is read against the compiled GARDENOR types (metadata only, no
/// WPF type is loaded) wherever the DataContext's type is known: a Locator binding, d:DataContext, a DataType, a
/// DataContext property element, or what the view's code assigns to DataContext or to a named control's ItemsSource.
/// </summary>
public class BindingTests
{
    private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
    private static readonly XNamespace D = "http://schemas.microsoft.com/expression/blend/2008";
    /// <summary>
    /// Compared by reference. Resolve gives null for it, and reaching it stops a check without a
    /// failure.
    /// </summary>
    private static readonly TypeReference Unknown = new("", "?", null, null);
    private static readonly ModuleDefinition Module = Load();
    /// <summary>
    /// Lazy, so both facts share one walk of the XAML files.
    /// </summary>
    private static readonly Lazy<(List<string> Bindings, List<string> ToolTips, int Checked)> Found = new(Walk);

    [Fact]
    public void EveryBindingPathNamesAMemberOfItsDataContextsType()
    {
        // Guards against a walk that finds no known context and so reports nothing: more than 100
        // path segments must have been checked against a known type.
        Assert.True(Found.Value.Checked > 100, $"only {Found.Value.Checked} paths were checked against a known type");
        var failed = Found.Value.Bindings;
        Assert.True(failed.Count == 0, string.Join("\n", failed));
    }

    [Fact]
    public void EveryToolTipElementCarriesATagThatItsViewModelAnswers()
    {
        var failed = Found.Value.ToolTips;
        Assert.True(failed.Count == 0, string.Join("\n", failed));
    }

    private static ModuleDefinition Load()
    {
        var resolver = new DefaultAssemblyResolver();
        resolver.AddSearchDirectory(AppContext.BaseDirectory);
        resolver.AddSearchDirectory(Path.GetDirectoryName(typeof(object).Assembly.Location));
        // The WPF reference assemblies the program builds against, for members of the WPF base types.
        var packs = Environment.GetEnvironmentVariable("NUGET_PACKAGES") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");
        // Without the package folder none is added. Members of WPF base types then come out as
        // Unknown instead of failing.
        foreach (var dir in Directory.Exists(Path.Combine(packs, "microsoft.windowsdesktop.app.ref")) ? Directory.GetDirectories(Path.Combine(packs, "microsoft.windowsdesktop.app.ref"), "net*", SearchOption.AllDirectories) : [])
            resolver.AddSearchDirectory(dir);
        return AssemblyDefinition.ReadAssembly(Path.Combine(AppContext.BaseDirectory, "GARDENOR.dll"), new ReaderParameters { AssemblyResolver = resolver }).MainModule;
    }

    private static (List<string>, List<string>, int) Walk()
    {
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root!.FullName, "GARDENOR.sln"))) root = root.Parent;
        var project = Path.Combine(root.FullName, "src", "GARDENOR");
        var walker = new Walker();
        // Only the XAML files listed as Page items in the project file are read.
        foreach (var page in XDocument.Load(Path.Combine(project, "GARDENOR.csproj")).Descendants().Where(e => e.Name.LocalName == "Page"))
        {
            // Project paths use backslashes; they are turned into slashes so that Path.Combine
            // also works on Unix.
            var file = page.Attribute("Include")!.Value.Replace('\\', '/');
            // Line info is kept for the file:line of each failure.
            var doc = XDocument.Load(Path.Combine(project, file), LoadOptions.SetLineInfo);
            var view = doc.Root!.Attribute(X + "Class")?.Value is { } cls ? Module.GetType(cls) : null;
            walker.File = file;
            walker.Assigned = view == null ? [] : Assigned(view);
            // The root starts with no known context. isRoot gives it the key "" that Assigned uses
            // for the view itself.
            walker.Visit(doc.Root, Unknown, true);
        }
        return (walker.Bindings, walker.ToolTips, walker.Checked);
    }

    private sealed class Walker
    {
        public readonly List<string> Bindings = [], ToolTips = [];
        public int Checked;
        public string File;
        public Dictionary<(string Element, string Property), TypeReference> Assigned;

        /// <param name="isItem">a template of the items or cells of a list: it keeps the items' context</param>
        public void Visit(XElement e, TypeReference ctx, bool isRoot = false, bool isItem = false)
        {
            // The key joins an element to the assignments in code: "" for the root, otherwise its
            // x:Name or Name.
            var key = isRoot ? "" : e.Attribute(X + "Name")?.Value ?? e.Attribute("Name")?.Value;
            // A template resets the context to its DataType, or to Unknown without one. An item
            // template without a DataType keeps the items' context passed in.
            if (e.Name.LocalName is "ControlTemplate" or "DataTemplate" or "HierarchicalDataTemplate" && (!isItem || e.Attribute("DataType") != null))
                ctx = e.Attribute("DataType")?.Value is { } dataType ? TypeOf(dataType, e) : Unknown;
            // A bound DataContext is checked against the outer context, and the type it ends on
            // becomes the new context. The later sources below override it, with assignments in
            // code last.
            if (e.Attribute("DataContext")?.Value is { } dc && dc.StartsWith("{Binding"))
                ctx = Check(dc, ctx, e);
            // For example, "{d:DesignInstance Type=vm:GTFoo, IsDesignTimeCreatable=True}" splits
            // into tokens, of which "vm:GTFoo" is the last one with a colon.
            if (e.Attribute(D + "DataContext")?.Value is { } design && design.Contains("DesignInstance"))
                ctx = TypeOf(design.Split(' ', '=', '}', ',').Last(s => s.Contains(':')), e);
            // For a DataContext property element, the context is the type of its first child,
            // taken as prefix:name.
            if (e.Elements().FirstOrDefault(c => c.Name.LocalName.EndsWith(".DataContext"))?.Elements().FirstOrDefault() is { } instance)
                ctx = TypeOf($"{instance.GetPrefixOfNamespace(instance.Name.Namespace)}:{instance.Name.LocalName}", instance);
            if (key != null && Assigned.TryGetValue((key, "DataContext"), out var assigned))
                ctx = assigned;

            TypeReference items = null;
            var bound = new Dictionary<string, TypeReference>();
            // DataContext was checked above. It is left out here so it is not checked again
            // against the context it set.
            foreach (var a in e.Attributes().Where(a => a.Name.LocalName != "DataContext" && a.Value.StartsWith("{Binding")))
                bound[a.Name.LocalName] = Check(a.Value, ctx, e);
            if (bound.TryGetValue("ItemsSource", out var itemsSource))
                items = ItemOf(itemsSource);
            if (e.Name.LocalName == "Binding" && e.Attribute("Path")?.Value is { } bindingPath)
                Check($"{{Binding {bindingPath}}}", ctx, e);
            // An ItemsSource set in code overrides the bound one.
            if (key != null && Assigned.TryGetValue((key, "ItemsSource"), out var source))
                items = ItemOf(source);
            // Item paths are read against the item type, so they go unchecked when it is unknown.
            foreach (var a in e.Attributes().Where(a => a.Name.LocalName is "DisplayMemberPath" or "SelectedValuePath"))
                CheckPath(a.Value, items ?? Unknown, e);

            var toolTip = e.Attribute("ToolTipOpening")?.Value == "RefreshToolTipValues";
            if (toolTip)
                CheckToolTip(e, ctx);

            foreach (var c in e.Elements())
            {
                // "DataGrid.Columns" gives "Columns"; a plain child gives null and keeps the
                // context.
                var property = c.Name.LocalName.Contains('.') ? c.Name.LocalName[(c.Name.LocalName.IndexOf('.') + 1)..] : null;
                var childCtx = property switch
                {
                    null => ctx,
                    "Columns" => e.Name.LocalName == "GridView" ? ctx : items ?? Unknown,
                    "ItemTemplate" or "ItemContainerStyle" or "View" or "CellStyle" or "RowStyle" => items ?? Unknown,
                    "CellTemplate" or "CellEditingTemplate" => ctx,
                    "HeaderTemplate" or "ContentTemplate" => bound.GetValueOrDefault(property[..^8], Unknown),
                    "ToolTip" when toolTip => Module.GetType("GARDENOR.ViewModel.GTAdminParameterToolTip"),
                    "Resources" => Unknown,
                    _ when property.EndsWith("Template") || property.EndsWith("TemplateSelector") => Unknown,
                    _ => ctx
                };
                // The elements inside these templates are visited as items, so a template without
                // a DataType keeps childCtx.
                if (property is "ItemTemplate" or "CellTemplate" or "CellEditingTemplate" or "HeaderTemplate" or "ContentTemplate")
                    foreach (var t in c.Elements()) Visit(t, childCtx, isItem: true);
                else
                    Visit(c, childCtx);
            }
        }

        private void CheckToolTip(XElement e, TypeReference ctx)
        {
            var tag = e.Attribute("Tag")?.Value;
            // The handler reads the Tag only where the view model has tooltips; elsewhere the element keeps its own ToolTip.
            if (string.IsNullOrEmpty(tag))
            {
                // A known type without IGTHasToolTip is skipped; a null or Unknown context is
                // reported.
                if (ctx != Unknown && ctx != null && !Implements(ctx, "GARDENOR.Shared.ViewModel.IGTHasToolTip"))
                    return;
                ToolTips.Add($"{File}:{Line(e)}: <{e.Name.LocalName}> has no Tag for RefreshToolTipValues");
                return;
            }
            // A bound Tag, or a Tag under an unknown context, cannot be checked.
            if (tag.StartsWith('{') || ctx == Unknown || ctx == null)
                return;
            if (!Implements(ctx, "GARDENOR.Shared.ViewModel.IGTHasToolTip"))
                ToolTips.Add($"{File}:{Line(e)}: Tag {tag}: {ctx.FullName} is no IGTHasToolTip");
            // GTAbstractHasToolTipViewModel.GetToolTip answers with its ToolTips' property of the Tag's name.
            else if (Member(ctx, "ToolTips") is { } tips && tips != Unknown && Member(tips, tag)?.FullName != "GARDENOR.ViewModel.GTAdminParameterToolTip")
                ToolTips.Add($"{File}:{Line(e)}: Tag {tag}: {tips.FullName} has no tooltip {tag}");
        }

        /// <summary>Checks a {Binding} against the context; gives the type the path ends on (Unknown where not known).</summary>
        private TypeReference Check(string markup, TypeReference ctx, XElement e)
        {
            string path = null, source = null;
            // Strips "{Binding" and "}". "{Binding Path=A.B, Mode=TwoWay}" gives the parts
            // "Path=A.B" and "Mode=TwoWay"; "{Binding}" gives no parts and so the context itself.
            foreach (var part in Split(markup.Trim()[8..^1]))
            {
                var eq = Depth(part);
                // A part without a name is the path.
                if (eq < 0) path = part;
                else if (part[..eq].Trim() == "Path") path = part[(eq + 1)..].Trim();
                else if (part[..eq].Trim() is "Source" or "RelativeSource" or "ElementName") source = part[(eq + 1)..].Trim();
            }
            // Any other source is not followed; only the Locator resource has a known type.
            if (source != null)
                ctx = source == "{StaticResource Locator}" ? Module.GetType("GARDENOR.ViewModel.GTViewModelLocator") : Unknown;
            return CheckPath(path ?? "", ctx, e);
        }

        private TypeReference CheckPath(string path, TypeReference ctx, XElement e)
        {
            foreach (var segment in path.Split('.', StringSplitOptions.TrimEntries))
            {
                // Indexers and attached properties such as (Grid.Row) end the check with Unknown.
                // An empty segment or an unknown context returns the context as it is.
                if (ctx == Unknown || segment is "" || segment.Contains('[') || segment.Contains('('))
                    return ctx == Unknown || segment is "" ? ctx : Unknown;
                // Counts the segments checked against a known type, for the guard in the first
                // fact.
                Checked++;
                var next = Member(ctx, segment);
                if (next == null)
                {
                    Bindings.Add($"{File}:{Line(e)}: '{path}': {ctx.FullName} has no public property {segment}");
                    // Returns Unknown after a miss, so the rest of the path is not reported again.
                    return Unknown;
                }
                ctx = next;
            }
            return ctx;
        }

        private static TypeReference TypeOf(string name, XElement e)
        {
            // "{x:Type vm:GTFoo}" gives "vm:GTFoo". With a vm prefix of
            // "clr-namespace:GARDENOR.ViewModel;assembly=...", ns[14..] drops "clr-namespace:" and
            // the Split drops the assembly, so GARDENOR.ViewModel.GTFoo is looked up. Other
            // namespaces, such as WPF's, give Unknown.
            name = name.Trim('{', '}').Replace("x:Type ", "").Replace("Type ", "").Trim();
            var prefix = name.Contains(':') ? name[..name.IndexOf(':')] : "";
            var ns = e.GetNamespaceOfPrefix(prefix)?.NamespaceName ?? "";
            return ns.StartsWith("clr-namespace:") && Module.GetType($"{ns[14..].Split(';')[0]}.{name[(name.IndexOf(':') + 1)..]}") is { } t ? t : Unknown;
        }

        /// <summary>
        /// Needs the line info loaded with LoadOptions.SetLineInfo.
        /// </summary>
        private static int Line(XElement e) => ((System.Xml.IXmlLineInfo)e).LineNumber;
    }

    private static IEnumerable<string> Split(string body)
    {
        var depth = 0;
        var start = 0;
        // Splits on commas outside braces. "Path=A, RelativeSource={RelativeSource
        // Mode=FindAncestor, AncestorType=X}" gives two parts, and an empty last part is dropped.
        for (var i = 0; i < body.Length; i++)
        {
            depth += body[i] == '{' ? 1 : body[i] == '}' ? -1 : 0;
            if (depth != 0 || body[i] != ',') continue;
            yield return body[start..i].Trim();
            start = i + 1;
        }
        if (body[start..].Trim() is { Length: > 0 } last) yield return last;
    }

    // The '=' of a Name=Value part (outside braces), or -1 for a positional part.
    private static int Depth(string part)
    {
        var i = part.IndexOf('=');
        // "Path=A" gives 4. An '=' at position 0, or one after a '{', counts as positional.
        return i > 0 && !part[..i].Contains('{') ? i : -1;
    }

    /// <summary>The type of the public property <paramref name="name"/> of <paramref name="t"/> (or of a type derived from an
    /// abstract <paramref name="t"/>); null when none has it; Unknown where the type cannot be told (object, a WPF type not read).</summary>
    private static TypeReference Member(TypeReference t, string name)
    {
        var def = Resolve(t);
        // object and ICustomTypeDescriptor types can answer any name at run time, so nothing can
        // be told about them.
        if (def == null || def.FullName == "System.Object" || Implements(t, "System.ComponentModel.ICustomTypeDescriptor")) return Unknown;
        foreach (var (type, owner) in Chain(t))
            if (owner.Properties.FirstOrDefault(p => p.Name == name && (p.GetMethod?.IsPublic ?? p.SetMethod?.IsPublic ?? false)) is { } p)
                return Substitute(p.PropertyType, type);
        // Where a base type was not read, a missing name cannot be told apart from an inherited
        // one.
        if (Chain(t).Any(c => c.Definition == null)) return Unknown;
        // For an abstract type or an interface, this gives the first property of that name on a
        // derived or implementing type, or null if there is none.
        if (def.IsAbstract || def.IsInterface)
            return Module.GetTypes().Where(d => d != def && Chain(d).Any(c => c.Definition == def) || d.Interfaces.Any(i => Resolve(i.InterfaceType) == def))
                .SelectMany(d => d.Properties).FirstOrDefault(p => p.Name == name)?.PropertyType;
        return null;
    }

    // The type with its base types and (for interfaces) the interfaces it extends; a Definition of null marks a type not read.
    private static IEnumerable<(TypeReference Type, TypeDefinition Definition)> Chain(TypeReference t)
    {
        // Interfaces are followed into the interfaces they extend; the interfaces of a class are
        // not walked.
        for (var cur = t; cur != null;)
        {
            var def = Resolve(cur);
            yield return (cur, def);
            if (def == null) yield break;
            if (def.IsInterface)
                foreach (var i in def.Interfaces)
                    foreach (var c in Chain(Substitute(i.InterfaceType, cur)))
                        yield return c;
            cur = def.BaseType == null ? null : Substitute(def.BaseType, cur);
        }
    }

    private static bool Implements(TypeReference t, string name) =>
        Chain(t).Any(c => c.Type.FullName == name || c.Definition != null && c.Definition.Interfaces.Any(i => i.InterfaceType.FullName == name));

    private static TypeDefinition Resolve(TypeReference t)
    {
        // Generic parameters and Unknown give null, as does a type whose assembly is not found.
        try { return t == Unknown || t is GenericParameter ? null : t.Resolve(); }
        catch (AssemblyResolutionException) { return null; }
    }

    /// <summary>The item type of a collection type (IEnumerable&lt;T&gt; or an array), Unknown where not told.</summary>
    private static TypeReference ItemOf(TypeReference t)
    {
        if (t == null || t == Unknown) return Unknown;
        if (t is ArrayType array) return array.ElementType;
        if (t is GenericInstanceType g && g.ElementType.FullName == "System.Collections.Generic.IEnumerable`1") return g.GenericArguments[0];
        var def = Resolve(t);
        if (def == null) return Unknown;
        // The interfaces are tried first, taking the first one that gives a known item type.
        // List<GTFoo> reaches IEnumerable<GTFoo> through them and gives GTFoo; a non-generic
        // IEnumerable alone gives Unknown.
        foreach (var i in def.Interfaces)
            if (ItemOf(Substitute(i.InterfaceType, t)) is var item && item != Unknown)
                return item;
        return def.BaseType == null ? Unknown : ItemOf(Substitute(def.BaseType, t));
    }

    private static TypeReference Substitute(TypeReference t, TypeReference ctx, IGenericInstance method = null)
    {
        switch (t)
        {
            case GenericParameter p when p.Type == GenericParameterType.Method:
                // A method's type parameter is taken by position from the method's arguments, or
                // Unknown without them.
                return method != null && p.Position < method.GenericArguments.Count ? method.GenericArguments[p.Position] : Unknown;
            case GenericParameter p:
                return ctx is GenericInstanceType gi && p.Position < gi.GenericArguments.Count ? gi.GenericArguments[p.Position] : Unknown;
            case GenericInstanceType g:
                // A new instance is built, so the GenericInstanceType in the module's metadata
                // stays as read.
                var copy = new GenericInstanceType(g.ElementType);
                foreach (var a in g.GenericArguments) copy.GenericArguments.Add(Substitute(a, ctx, method));
                return copy;
            case ArrayType a:
                return new ArrayType(Substitute(a.ElementType, ctx, method), a.Rank);
            default:
                return t;
        }
    }

    /// <summary>
    /// The types the view's code assigns to DataContext or ItemsSource, by the x:Name of the control ("" for the view
    /// itself): the static type of the value stored by each call of set_DataContext / set_ItemsSource.
    /// </summary>
    private static Dictionary<(string, string), TypeReference> Assigned(TypeDefinition view)
    {
        var found = new Dictionary<(string, string), TypeReference>();
        // Nested types count too, so assignments made in code compiled into them are found.
        foreach (var m in view.NestedTypes.Prepend(view).SelectMany(t => t.Methods).Where(m => m.HasBody))
        {
            // Short forms such as ldarg.0 or ldloc.1 become Ldarg and Ldloc with operands, so the
            // checks below see one code each.
            m.Body.SimplifyMacros();
            var code = m.Body.Instructions;
            // Starts at 1 because the value's instruction comes before the setter call.
            for (var i = 1; i < code.Count; i++)
            {
                if (code[i].OpCode.FlowControl != FlowControl.Call || code[i].Operand is not MethodReference { Name: "set_DataContext" or "set_ItemsSource" } setter)
                    continue;
                var value = ValueType(code[i - 1], m);
                // For example, with ldarg this; ldfld grid; ldloc list; callvirt set_ItemsSource,
                // the value starts at ldloc. The instruction before it, ldfld grid, names the
                // control "grid".
                var start = Start(code, i - 1);
                if (value == null || start < 1) continue;
                var target = code[start - 1];
                // this counts only in the view's own methods. In a nested type the view is reached
                // through a field of the view's type, which also gives "".
                var name = target.OpCode.Code == Code.Ldarg && target.Operand == m.Body.ThisParameter && m.DeclaringType == view ? ""
                    : target.Operand is FieldReference f ? f.FieldType.FullName == view.FullName ? "" : f.Name : null;
                // "set_DataContext" gives "DataContext"; a later assignment overrides an earlier
                // one.
                if (name != null) found[(name, setter.Name[4..])] = value;
            }
        }
        return found;
    }

    // The first instruction of the expression that leaves one value, ending at code[end]; -1 where it cannot be told.
    private static int Start(IList<Instruction> code, int end)
    {
        // need counts the values still to be found. For ldloc a; ldloc b; call R F(a, b), ending
        // at the call, need is 1+2-1 = 2, then 1, then 0 at ldloc a, which is the start.
        for (int j = end, need = 1; j >= 0; j--)
        {
            var i = code[j];
            // Branches, returns and dup break the straight count of the stack.
            if (i.OpCode.FlowControl is not (FlowControl.Next or FlowControl.Call) || i.OpCode.Code == Code.Dup) return -1;
            var method = i.Operand as MethodReference;
            var pops = i.OpCode.Code == Code.Newobj ? method!.Parameters.Count
                : i.OpCode.FlowControl == FlowControl.Call ? method!.Parameters.Count + (method.HasThis ? 1 : 0)
                : i.OpCode.StackBehaviourPop switch { StackBehaviour.Pop0 => 0, StackBehaviour.Varpop or StackBehaviour.PopAll => -1, var s => s.ToString().Split('_').Length };
            var pushes = i.OpCode.FlowControl == FlowControl.Call ? (i.OpCode.Code == Code.Newobj || method!.ReturnType.FullName != "System.Void" ? 1 : 0)
                : i.OpCode.StackBehaviourPush switch { StackBehaviour.Push0 => 0, StackBehaviour.Push1_push1 => 2, _ => 1 };
            if (pops < 0) return -1;
            need += pops - pushes;
            if (need == 0) return j;
        }
        return -1;
    }

    /// <summary>
    /// Gives the static type of the value an instruction leaves. A cast gives its target type, and
    /// a call gives its return type with the generic arguments of the declaring type and method put
    /// in. Other instructions give null and are skipped.
    /// </summary>
    private static TypeReference ValueType(Instruction i, MethodDefinition m) => i.OpCode.Code switch
    {
        Code.Newobj => ((MethodReference)i.Operand).DeclaringType,
        Code.Call or Code.Callvirt when i.Operand is MethodReference r => Substitute(r.ReturnType, r.DeclaringType, r as GenericInstanceMethod),
        Code.Ldarg when i.Operand is ParameterDefinition p => p == m.Body.ThisParameter ? m.DeclaringType : p.ParameterType,
        Code.Ldloc when i.Operand is VariableDefinition v => v.VariableType,
        Code.Ldfld or Code.Ldsfld when i.Operand is FieldReference f => Substitute(f.FieldType, f.DeclaringType),
        Code.Castclass or Code.Isinst => (TypeReference)i.Operand,
        _ => null
    };
}
