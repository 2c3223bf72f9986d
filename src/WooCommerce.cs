/*
 * Typed calls for the Storms plugin routes. WCStorms builds one wrapper per route group over the
 * same RestAPI, and each method is a single SendRequest whose relative path is appended to that
 * RestAPI's base URL and whose result is deserialized into the Storms types.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using WooCommerceNET;
using WoocommerceSharpClient.Storms;

namespace WoocommerceSharpClient.WooCommerce
{
    // Endpoints do plugin Storms (wp-json/storms/v1)
    public class WCStorms
    {
        /// <summary>
        /// This Product goes to the Storms product routes, not to the standard products endpoint
        /// that WCObject wraps.
        /// </summary>
        public WCStormsProduct Product { get; }
        public WCStormsPing Ping { get; }
        public WCStormsLoja Loja { get; }
        public WCStormsCalculoST CalculoST { get; }

        public WCStorms(RestAPI api)
        {
            Product = new WCStormsProduct(api);
            Ping = new WCStormsPing(api);
            Loja = new WCStormsLoja(api);
            CalculoST = new WCStormsCalculoST(api);
        }
    }

    public class WCStormsProduct
    {
        private readonly RestAPI api;

        public WCStormsProduct(RestAPI api)
        {
            this.api = api;
        }

        /// <summary>
        /// The id is put into the path as given, with no escaping.
        /// </summary>
        public Task<StormsProduct> Get(string id) => api.SendRequest<StormsProduct>(HttpMethod.Get, "products/" + id);

        /// <summary>
        /// PUT sends the whole product object as the JSON body, unlike Get, which takes the id as a
        /// string.
        /// </summary>
        public Task<StormsProduct> Update(int id, StormsProduct product) => api.SendRequest<StormsProduct>(HttpMethod.Put, "products/" + id, product);

        /// <summary>
        /// The SKU is escaped so that it stays one path segment. For example, "A/B" becomes
        /// "products/A%2FB/block".
        /// </summary>
        public Task<StormsProduct> ProductBlock(string sku) => api.SendRequest<StormsProduct>(HttpMethod.Post, "products/" + Uri.EscapeDataString(sku) + "/block");

        public Task<StormsProduct> ProductUnblock(string sku) => api.SendRequest<StormsProduct>(HttpMethod.Post, "products/" + Uri.EscapeDataString(sku) + "/unblock");
    }

    public class WCStormsPing
    {
        private readonly RestAPI api;

        public WCStormsPing(RestAPI api)
        {
            this.api = api;
        }

        public Task<Ping> Get() => api.SendRequest<Ping>(HttpMethod.Get, "ping");
    }

    public class WCStormsLoja
    {
        private readonly RestAPI api;

        public WCStormsLoja(RestAPI api)
        {
            this.api = api;
        }

        /// <summary>
        /// A status read uses GET, while enable and disable use POST; all three answer with the
        /// resulting status.
        /// </summary>
        public Task<Loja> ShopStatus() => api.SendRequest<Loja>(HttpMethod.Get, "shop/status");

        public Task<Loja> ShopEnable() => api.SendRequest<Loja>(HttpMethod.Post, "shop/enable");

        public Task<Loja> ShopDisable() => api.SendRequest<Loja>(HttpMethod.Post, "shop/disable");
    }

    public class WCStormsCalculoST
    {
        private readonly RestAPI api;

        public WCStormsCalculoST(RestAPI api)
        {
            this.api = api;
        }

        // Substitui a tabela ST da loja
        public Task<CalculoSTResponse> AdicionaTabelaST(List<CalculoST> tabela) => api.SendRequest<CalculoSTResponse>(HttpMethod.Post, "calculo-st", tabela);
    }
}
