/*
 * Builds two REST clients from GestorEcomm.json with the same key and secret. One targets the
 * standard WooCommerce API under wp-json/wc/<Version>/ and the other the Storms plugin under
 * wp-json/storms/v1/. Only the first records the page count of listings.
 */
using System.Collections.Generic;
using System.Linq;
using GestorEcomm;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;
using WoocommerceSharpClient.Storms;
using WoocommerceSharpClient.WooCommerce;

namespace WoocommerceSharpClient
{
    public class WooCommerceAPIClient
    {
        public WCObject<StormsProduct, StormsOrder, StormsCustomer> wc;
        public WCStorms wcStorms;
        public string Env;
        public string Version;
        // Total de páginas (X-WP-TotalPages) da última listagem
        public int pagecount;

        public WooCommerceAPIClient()
        {
            Dictionary<string, string> config = Configuracao.Ler();
            Env = config["Env"];
            Version = config["Version"];
            // WooUrl is concatenated directly, so it must end with "/". With WooUrl "L/" and
            // Version "v3", the base URL is "L/wp-json/wc/v3/".
            RestAPI rest = new RestAPI(config["WooUrl"] + "wp-json/wc/" + Version + "/", config["WooKey"], config["WooSecret"]);
            rest.ResponseFilter = response =>
            {
                // If a response has no such header, pagecount keeps the value from an earlier
                // listing. A non-numeric header makes int.Parse throw.
                if (response.Headers.TryGetValues("X-WP-TotalPages", out IEnumerable<string> paginas))
                {
                    pagecount = int.Parse(paginas.First());
                }
            };
            wc = new WCObject<StormsProduct, StormsOrder, StormsCustomer>(rest);
            // The Storms client gets no response filter, so its calls never change pagecount.
            wcStorms = new WCStorms(new RestAPI(config["WooUrl"] + "wp-json/storms/v1/", config["WooKey"], config["WooSecret"]));
        }
    }
}
