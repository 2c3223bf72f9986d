// Stands in for WooCommerceNET's WCObject: the REST API v3 endpoints that GestorEcomm calls, over its own product, order and customer types.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace WooCommerceNET.WooCommerce.v3
{
    /// <summary>
    /// Only six endpoints exist here. WooCommerceNET's WCObject also exposes coupons, reports, tax
    /// rates and others.
    /// </summary>
    public class WCObject<TProduct, TOrder, TCustomer>
    {
        public WCItem<TProduct> Product { get; }
        public WCItem<TOrder> Order { get; }
        public WCItem<TCustomer> Customer { get; }
        public WCItem<ProductCategory> Category { get; }
        public WCItem<ProductTag> Tag { get; }
        public WCItem<ProductAttribute> Attribute { get; }

        public WCObject(RestAPI api)
        {
            Product = new WCItem<TProduct>(api, "products");
            Order = new WCItem<TOrder>(api, "orders");
            Customer = new WCItem<TCustomer>(api, "customers");
            Category = new WCItem<ProductCategory>(api, "products/categories");
            Tag = new WCItem<ProductTag>(api, "products/tags");
            Attribute = new WCItem<ProductAttribute>(api, "products/attributes");
        }
    }

    public class WCItem<T>
    {
        private readonly RestAPI api;
        private readonly string endpoint;

        public WCItem(RestAPI api, string endpoint)
        {
            this.api = api;
            this.endpoint = endpoint;
        }

        public Task<T> Get(int id) => api.SendRequest<T>(HttpMethod.Get, endpoint + "/" + id);

        public Task<List<T>> GetAll(Dictionary<string, string> parms = null) => api.SendRequest<List<T>>(HttpMethod.Get, endpoint, null, parms);

        public Task<T> Add(T item) => api.SendRequest<T>(HttpMethod.Post, endpoint, item);

        public Task<T> Update(int id, T item) => api.SendRequest<T>(HttpMethod.Put, endpoint + "/" + id, item);

        /// <summary>
        /// There is no force argument here, unlike WooCommerceNET's Delete.
        /// </summary>
        public Task<T> Delete(int id) => api.SendRequest<T>(HttpMethod.Delete, endpoint + "/" + id);
    }
}
