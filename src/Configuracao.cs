using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace GestorEcomm
{
    // Lê GestorEcomm.json da pasta da própria DLL: a pasta de trabalho de um host COM é a do ERP.
    internal static class Configuracao
    {
        public static Dictionary<string, string> Ler()
        {
            string pasta = Path.GetDirectoryName(typeof(Configuracao).Assembly.Location);
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(pasta, "GestorEcomm.json")));
        }
    }
}
