// Stand-in for PostSharp's build-time introductions: for each class carrying an InstanceLevelAspect with
// [IntroduceInterface]/[IntroduceMember], emits a partial declaration of the class that implements the
// introduced interfaces with the aspect's instance members (types fully qualified), except members the
// class declares itself. Members without [IntroduceMember] are copied as private; those implementing an
// interface member get an explicit forwarder, as PostSharp kept them off the class's public surface.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace PostSharp.Generator
{
    [Generator]
    public sealed class IntroductionGenerator : IIncrementalGenerator
    {
        private static readonly SymbolDisplayFormat Fq = SymbolDisplayFormat.FullyQualifiedFormat;

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var sources = context.SyntaxProvider.CreateSyntaxProvider(
                    (node, _) => node is ClassDeclarationSyntax c && c.AttributeLists.Count > 0,
                    (ctx, _) => Generate((ClassDeclarationSyntax)ctx.Node, ctx.SemanticModel))
                .SelectMany((list, _) => list);
            context.RegisterSourceOutput(sources, (spc, s) => spc.AddSource(s.Key, s.Value));
        }

        private static IEnumerable<KeyValuePair<string, string>> Generate(ClassDeclarationSyntax node, SemanticModel model)
        {
            if (!(model.GetDeclaredSymbol(node) is INamedTypeSymbol target) || target.ContainingType != null)
                yield break;
            foreach (var attr in node.AttributeLists.SelectMany(l => l.Attributes))
            {
                var aspect = model.GetTypeInfo(attr).Type as INamedTypeSymbol;
                if (aspect == null || !IsInstanceLevelAspect(aspect))
                    continue;
                var text = Emit(target, aspect, model.Compilation);
                if (text != null)
                    yield return new KeyValuePair<string, string>(target.ToDisplayString() + "." + aspect.Name + ".g.cs", text);
            }
        }

        private static bool IsInstanceLevelAspect(INamedTypeSymbol type)
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
                if (t.ToDisplayString() == "PostSharp.Aspects.InstanceLevelAspect")
                    return true;
            return false;
        }

        private static bool HasAttribute(ISymbol symbol, string name) =>
            symbol.GetAttributes().Any(a => a.AttributeClass?.Name == name);

        private static string Emit(INamedTypeSymbol target, INamedTypeSymbol aspect, Compilation compilation)
        {
            var interfaces = aspect.GetAttributes().Where(a => a.AttributeClass?.Name == "IntroduceInterfaceAttribute")
                .Select(a => a.ConstructorArguments.FirstOrDefault().Value).OfType<INamedTypeSymbol>().ToList();
            var interfaceMembers = interfaces.SelectMany(i => i.AllInterfaces.Add(i)).Distinct<INamedTypeSymbol>(SymbolEqualityComparer.Default)
                .SelectMany(i => i.GetMembers()).ToList();
            var usings = new SortedSet<string>();
            var members = new StringBuilder();
            var introduces = false;
            foreach (var decl in aspect.DeclaringSyntaxReferences.Select(r => r.GetSyntax()).OfType<ClassDeclarationSyntax>())
            {
                var model = compilation.GetSemanticModel(decl.SyntaxTree);
                foreach (var u in decl.SyntaxTree.GetCompilationUnitRoot().DescendantNodes().OfType<UsingDirectiveSyntax>())
                    if (u.Alias == null && u.StaticKeyword.IsKind(SyntaxKind.None) && model.GetSymbolInfo(u.Name).Symbol is INamespaceSymbol ns)
                        usings.Add("using " + ns.ToDisplayString(Fq) + ";");
                foreach (var member in decl.Members)
                {
                    if (member is BaseTypeDeclarationSyntax || member is DelegateDeclarationSyntax || member is ConstructorDeclarationSyntax
                        || member is DestructorDeclarationSyntax || member is OperatorDeclarationSyntax || member is ConversionOperatorDeclarationSyntax
                        || member.Modifiers.Any(SyntaxKind.OverrideKeyword))
                        continue;
                    var symbol = member is BaseFieldDeclarationSyntax f
                        ? model.GetDeclaredSymbol(f.Declaration.Variables[0])
                        : model.GetDeclaredSymbol(member);
                    if (symbol == null || target.GetMembers(symbol.Name).Any())
                        continue;
                    var introduced = HasAttribute(symbol, "IntroduceMemberAttribute");
                    introduces |= introduced;
                    var copy = (MemberDeclarationSyntax)new Qualifier(model, aspect).Visit(member);
                    copy = copy.WithAttributeLists(SyntaxFactory.List(copy.AttributeLists
                            .Select(l => l.WithAttributes(SyntaxFactory.SeparatedList(l.Attributes.Where(a =>
                                !a.Name.ToString().Contains("IntroduceMember") && !a.Name.ToString().Contains("CopyCustomAttributes")))))
                            .Where(l => l.Attributes.Count > 0)))
                        .WithoutLeadingTrivia();
                    var explicitImpl = (member as BasePropertyDeclarationSyntax)?.ExplicitInterfaceSpecifier ?? (member as MethodDeclarationSyntax)?.ExplicitInterfaceSpecifier;
                    if (explicitImpl == null)
                    {
                        var modifiers = copy.Modifiers.Where(m => !m.IsKind(SyntaxKind.PublicKeyword) && !m.IsKind(SyntaxKind.ProtectedKeyword)
                            && !m.IsKind(SyntaxKind.InternalKeyword) && !m.IsKind(SyntaxKind.PrivateKeyword) && !m.IsKind(SyntaxKind.VirtualKeyword)
                            && !m.IsKind(SyntaxKind.NewKeyword) && !m.IsKind(SyntaxKind.AbstractKeyword) && !m.IsKind(SyntaxKind.SealedKeyword));
                        var access = introduced ? copy.Modifiers.Where(m => m.IsKind(SyntaxKind.PublicKeyword) || m.IsKind(SyntaxKind.ProtectedKeyword) || m.IsKind(SyntaxKind.InternalKeyword))
                            : new[] { SyntaxFactory.Token(SyntaxKind.PrivateKeyword) };
                        copy = copy.WithModifiers(SyntaxFactory.TokenList(access.Concat(modifiers)));
                    }
                    members.AppendLine(copy.NormalizeWhitespace().ToFullString());
                    if (introduced || explicitImpl != null)
                        continue;
                    foreach (var im in interfaceMembers.Where(im => SymbolEqualityComparer.Default.Equals(aspect.FindImplementationForInterfaceMember(im), symbol)))
                        members.AppendLine(Forwarder(im));
                }
            }
            if (interfaces.Count == 0 && !introduces)
                return null;
            var sb = new StringBuilder("// <auto-generated/> Introductions of " + aspect.ToDisplayString() + " (stand-in for PostSharp weaving).\n#nullable enable annotations\n#pragma warning disable\n");
            foreach (var u in usings)
                sb.AppendLine(u);
            if (!target.ContainingNamespace.IsGlobalNamespace)
                sb.Append("namespace ").AppendLine(target.ContainingNamespace.ToDisplayString()).AppendLine("{");
            sb.Append("partial class ").Append(target.Name);
            if (interfaces.Count > 0)
                sb.Append(" : ").Append(string.Join(", ", interfaces.Select(i => i.ToDisplayString(Fq))));
            sb.AppendLine().AppendLine("{").Append(members).AppendLine("}");
            if (!target.ContainingNamespace.IsGlobalNamespace)
                sb.AppendLine("}");
            return sb.ToString();
        }

        private static string Forwarder(ISymbol im)
        {
            var owner = im.ContainingType.ToDisplayString(Fq) + ".";
            if (im is IPropertySymbol p)
                return p.Type.ToDisplayString(Fq) + " " + owner + p.Name + " {" + (p.GetMethod != null ? " get => " + p.Name + ";" : "")
                    + (p.SetMethod != null ? " set => " + p.Name + " = value;" : "") + " }";
            if (im is IMethodSymbol m && !m.IsGenericMethod)
                return (m.ReturnsVoid ? "void" : m.ReturnType.ToDisplayString(Fq)) + " " + owner + m.Name + "("
                    + string.Join(", ", m.Parameters.Select(x => x.Type.ToDisplayString(Fq) + " " + x.Name)) + ") => "
                    + m.Name + "(" + string.Join(", ", m.Parameters.Select(x => x.Name)) + ");";
            return "";
        }

        /// <summary>Replaces type, namespace and static member names written without qualifier by their fully qualified names.</summary>
        private sealed class Qualifier : CSharpSyntaxRewriter
        {
            private readonly SemanticModel _model;
            private readonly INamedTypeSymbol _aspect;

            public Qualifier(SemanticModel model, INamedTypeSymbol aspect)
            {
                _model = model;
                _aspect = aspect;
            }

            public override SyntaxNode VisitIdentifierName(IdentifierNameSyntax node) =>
                node.IsVar ? node : Qualify(node) ?? base.VisitIdentifierName(node);

            public override SyntaxNode VisitGenericName(GenericNameSyntax node) => Qualify(node) ?? base.VisitGenericName(node);

            private SyntaxNode Qualify(SimpleNameSyntax node)
            {
                var parent = node.Parent;
                if (parent is QualifiedNameSyntax q && q.Right == node || parent is MemberAccessExpressionSyntax ma && ma.Name == node
                    || parent is AliasQualifiedNameSyntax || parent is NameEqualsSyntax || parent is NameColonSyntax)
                    return null;
                var symbol = _model.GetSymbolInfo(node).Symbol;
                if (symbol is IMethodSymbol ctor && ctor.MethodKind == MethodKind.Constructor)
                    symbol = ctor.ContainingType;
                string name = null;
                if (symbol is ITypeSymbol || symbol is INamespaceSymbol)
                    name = symbol.ToDisplayString(Fq);
                else if (symbol != null && symbol.IsStatic && symbol.ContainingType != null && !SymbolEqualityComparer.Default.Equals(symbol.ContainingType, _aspect)
                         && (symbol.Kind == SymbolKind.Field || symbol.Kind == SymbolKind.Property || symbol.Kind == SymbolKind.Method && ((IMethodSymbol)symbol).MethodKind == MethodKind.Ordinary))
                    name = symbol.ContainingType.ToDisplayString(Fq) + "." + node.ToString();
                return name == null ? null : SyntaxFactory.ParseName(name).WithTriviaFrom(node);
            }
        }
    }
}
