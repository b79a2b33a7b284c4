/*
 * Renders each embedded Velocity template with one server entry, parses the output as XML and
 * checks that the nodes the Windchill task reads back hold the values that were put in.
 */
using System.Xml;
using GARDENOR.Core.DApp;
using NVelocity;
using NVelocity.App;
using Xunit;

namespace GARDENOR.Tests;

public class WindchillTemplateTests
{
    // The server-registry templates GTWindchillTask merges are embedded and write back what it reads (//active_server, //item).
    [Theory]
    [InlineData("GARDENOR.Resources.db3.vm")]
    [InlineData("GARDENOR.Resources.db3_creo9.vm")]
    public void TemplateWritesTheServersTheTaskReadsBack(string name)
    {
        // A resource name that does not match gives a null stream, which the assert catches before
        // rendering.
        using var stream = typeof(GTAppDefinitionBuilder).Assembly.GetManifestResourceStream(name);
        Assert.NotNull(stream);
        var servers = new Queue<Dictionary<string, string>>();
        // The context value is already escaped, so parsing gives "ctx & x" only if the template
        // inserts it unchanged; escaping it a second time would give "&amp;amp;", which parses as
        // "&amp;".
        servers.Enqueue(new() { ["name"] = "wc1", ["is_online"] = "1", ["context"] = "ctx &amp; x", ["location"] = "http://localhost/Windchill", ["workspace"] = "ws", ["context_type"] = "0", ["is_available"] = "1" });
        var context = new VelocityContext();
        context.Put("servers", servers);
        context.Put("serverActiveName", "wc1");
        context.Put("serverCount", servers.Count);
        var writer = new StringWriter();
        // The template is read straight from the resource stream; no log tag is given.
        new VelocityEngine().Evaluate(context, writer, null, new StreamReader(stream));

        var doc = new XmlDocument();
        doc.LoadXml(writer.ToString());
        Assert.Equal("wc1", doc.SelectSingleNode("//active_server")!.InnerText);
        var item = Assert.Single(doc.SelectNodes("//item")!.Cast<XmlNode>());
        Assert.Equal("http://localhost/Windchill", item.SelectSingleNode("location")!.InnerText);
        Assert.Equal("ctx & x", item.SelectSingleNode("context")!.InnerText);
        // No "pro_type" key is supplied, yet the element is expected to exist and be empty.
        Assert.Equal("", item.SelectSingleNode("pro_type")!.InnerText);
    }
}
