// Stand-in for NVelocity: merges a template with a context. Handles $name, ${name}, $!name, dotted paths
// ($a.b reads a dictionary key or property), #foreach($x in $list) and #if/#elseif/#else with #end. A reference
// that resolves to nothing stays as written, as in Velocity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using NVelocity.Context;

namespace NVelocity.App
{
    public class VelocityEngine
    {
        /// <summary>
        /// Only #foreach, #if, #elseif, #else and #end are directives here, so #set, #macro,
        /// #parse, #include and ## or #* *# comments stay as text, where NVelocity would run or
        /// drop them.
        /// </summary>
        private static readonly Regex Directive = new(@"#(?:\{(?<d>end|else)\}|(?<d>foreach|elseif|if)\s*\((?<a>[^)]*)\)|(?<d>end|else)\b)(?:[ \t]*\r?\n)?");
        /// <summary>
        /// Method calls and indexing are not matched, so in $a.b() only $a.b is replaced and the
        /// parentheses stay as text.
        /// </summary>
        private static readonly Regex Reference = new(@"\$(?<q>!)?(?:\{(?<p>[A-Za-z]\w*(?:\.\w+)*)\}|(?<p>[A-Za-z]\w*(?:\.[A-Za-z_]\w*)*))");
        private static readonly Regex Foreach = new(@"^\s*\$\{?(\w+)\}?\s+in\s+(.+?)\s*$");
        private static readonly Regex Term = new(@"^\s*(!)?\s*(.+?)\s*(?:(==|!=|>=|<=|>|<)\s*(.+?))?\s*$");

        public void Init()
        {
        }

        /// <summary>
        /// Always returns true and ignores logTag; badly nested directives give no error, where
        /// NVelocity throws a ParseErrorException.
        /// </summary>
        public bool Evaluate(IContext context, TextWriter writer, string logTag, TextReader reader)
        {
            var text = reader.ReadToEnd();
            var pos = 0;
            writer.Write(Block(text, ref pos, new Dictionary<string, object>(), context, true, out _));
            return true;
        }

        private static string Block(string text, ref int pos, Dictionary<string, object> vars, IContext ctx, bool emit, out Match end)
        {
            var sb = new StringBuilder();
            while (true)
            {
                var m = Directive.Match(text, pos);
                var stop = m.Success ? m.Index : text.Length;
                if (emit)
                    sb.Append(Reference.Replace(text[pos..stop], r => Str(Resolve(r.Groups["p"].Value, vars, ctx)) ?? (r.Groups["q"].Success ? "" : r.Value)));
                end = m.Success ? m : null;
                if (!m.Success)
                {
                    pos = text.Length;
                    return sb.ToString();
                }
                pos = m.Index + m.Length;
                switch (m.Groups["d"].Value)
                {
                    case "foreach":
                        var f = Foreach.Match(m.Groups["a"].Value);
                        var items = emit && f.Success ? Operand(f.Groups[2].Value, vars, ctx) as IEnumerable : null;
                        int body = pos, count = 0;
                        foreach (var item in items is string or null ? Array.Empty<object>() : items)
                        {
                            pos = body;
                            sb.Append(Block(text, ref pos, new Dictionary<string, object>(vars) { [f.Groups[1].Value] = item, ["velocityCount"] = ++count }, ctx, true, out _));
                        }
                        if (count == 0)
                            Block(text, ref pos, vars, ctx, false, out _);
                        break;
                    case "if":
                        var taken = false;
                        var cond = m.Groups["a"].Value;
                        while (true)
                        {
                            var take = emit && !taken && (cond == null || Test(cond, vars, ctx));
                            sb.Append(Block(text, ref pos, vars, ctx, take, out var e));
                            taken |= take;
                            if (e == null || e.Groups["d"].Value == "end")
                                break;
                            cond = e.Groups["d"].Value == "elseif" ? e.Groups["a"].Value : null;
                        }
                        break;
                    default:
                        return sb.ToString();
                }
            }
        }

        /// <summary>
        /// Conditions are split on || and then on &amp;&amp;, with no parentheses and none of
        /// Velocity's word operators such as and, or, not, eq or gt.
        /// </summary>
        private static bool Test(string cond, Dictionary<string, object> vars, IContext ctx)
        {
            foreach (var any in cond.Split("||"))
            {
                var all = true;
                foreach (var part in any.Split("&&"))
                {
                    var t = Term.Match(part);
                    var a = Operand(t.Groups[2].Value, vars, ctx);
                    var b = t.Groups[3].Success ? Operand(t.Groups[4].Value, vars, ctx) : null;
                    var ok = t.Groups[3].Value switch
                    {
                        "" => a is bool x ? x : a != null,
                        "==" => Str(a) == Str(b),
                        "!=" => Str(a) != Str(b),
                        var op => double.TryParse(Str(a), NumberStyles.Float, CultureInfo.InvariantCulture, out var l) &&
                                  double.TryParse(Str(b), NumberStyles.Float, CultureInfo.InvariantCulture, out var r) &&
                                  (op == ">" ? l > r : op == "<" ? l < r : op == ">=" ? l >= r : l <= r)
                    };
                    all &= ok != t.Groups[1].Success;
                }
                if (all)
                    return true;
            }
            return false;
        }

        private static object Operand(string s, Dictionary<string, object> vars, IContext ctx)
        {
            s = s.Trim();
            if (s.StartsWith('$'))
                return Resolve(s.TrimStart('$', '!', '{').TrimEnd('}'), vars, ctx);
            if (s.Length > 1 && (s[0] == '"' || s[0] == '\'') && s[^1] == s[0])
                return s[1..^1];
            return bool.TryParse(s, out var b) ? b : s;
        }

        private static object Resolve(string path, Dictionary<string, object> vars, IContext ctx)
        {
            var parts = path.Split('.');
            var value = vars.TryGetValue(parts[0], out var v) ? v : ctx.Get(parts[0]);
            for (var i = 1; i < parts.Length && value != null; i++)
                value = value is IDictionary d
                    ? d.Contains(parts[i]) ? d[parts[i]] : null
                    : value.GetType().GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(value);
            return value;
        }

        private static string Str(object value) => value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value?.ToString();
    }
}
