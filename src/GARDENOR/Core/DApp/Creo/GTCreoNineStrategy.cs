/*
 * Creo 9 strategy that selects its own template resource and writes the PSF launch file directly
 * instead of going through the older PSF writer.
 */
namespace GARDENOR.Core.DApp.Creo;

using System.IO;
using System.Text;
using Api.Enums.SUT;

internal class GTCreoNineStrategy : GTCreoNewStrategy
{
    public override string GetWtTemplate()
    {
        return "GARDENOR.Resources.db3_creo9.vm";
    }
    
    public override void WritePsfKey(GTCreoApp app, string gardenorPsf)
    {
        // The file is overwritten rather than appended to, and written as ASCII with a 64 KB
        // buffer; disposing the writer flushes it.
        using (TextWriter textWriter = new StreamWriter(gardenorPsf, append: false, Encoding.ASCII, 1024*64))
        {
            textWriter.WriteLine("// PTC - PSF file: gardenor");
            textWriter.WriteLine("//");
            textWriter.WriteLine("PRODUCT=" + app.AppDefinition.GetName());
            textWriter.WriteLine($"DESC=Creo - GENIUS TOOLS Starter {typeof(App).Assembly.GetName().Version}");
            // The SHIPCODE line is only written when the definition has a ship code.
            if (app.AppDefinition.Shipcode != null)
            {
                textWriter.WriteLine("SHIPCODE=" + app.AppDefinition.Shipcode);
            }
            textWriter.WriteLine("CREO_COMMON_FILES=" + app.AppDefinition.GetCommonsDirRelative());
            textWriter.WriteLine("//");
            // The remaining lines are a fixed tail: environment settings for the simulate
            // application, then the nmsd and xtop runs, then a marker after which user entries can
            // follow.
            textWriter.WriteLine("ENV=MECH_LP=%PRO_DIRECTORY%\\applications\\simulate");
            textWriter.WriteLine("ENV=MECH_HOME=%MECH_LP%\\%PRO_MACHINE_TYPE%");
            textWriter.WriteLine("RUN=\"%MECH_LP%\\install\\nt\\pro_mech_env.bat\"");
            textWriter.WriteLine("RUN=\"%PRO_DIRECTORY%\\%PRO_MACHINE_TYPE%\\nms\\nmsd.exe\" -noservice -timeout %NMSD_TIMEOUT% &");
            textWriter.WriteLine("RUN=\"%PRO_DIRECTORY%\\%PRO_MACHINE_TYPE%\\obj\\xtop.exe\"");
            textWriter.WriteLine("// USER - PSF");
            textWriter.WriteLine("// Add User specific environment or run applications below here");
        }
    }
}
