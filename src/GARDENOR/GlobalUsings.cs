global using System.IO;
global using System.Net.Http;
