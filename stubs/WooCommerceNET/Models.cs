// Stands in for WooCommerceNET's v3 model classes: the members that GestorEcomm reads and writes.
using System;
using System.Collections.Generic;

namespace WooCommerceNET.WooCommerce.v3
{
    /// <summary>
    /// Product carries only the properties GestorEcomm uses. WooCommerceNET's Product has many
    /// more, such as price, date_created and meta_data.
    /// </summary>
    public class Product
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string status { get; set; }
        public bool? featured { get; set; }
        public string catalog_visibility { get; set; }
        public string description { get; set; }
        public string short_description { get; set; }
        public string sku { get; set; }
        public decimal? regular_price { get; set; }
        public decimal? sale_price { get; set; }
        public bool? on_sale { get; set; }
        public bool? manage_stock { get; set; }
        public int? stock_quantity { get; set; }
        public decimal? weight { get; set; }
        public ProductDimension dimensions { get; set; }
        public string shipping_class { get; set; }
        public bool? reviews_allowed { get; set; }
        public List<int> upsell_ids { get; set; }
        public List<int> cross_sell_ids { get; set; }
        public List<ProductCategoryLine> categories { get; set; }
        public List<ProductTagLine> tags { get; set; }
        public List<ProductImage> images { get; set; }
        public List<ProductAttributeLine> attributes { get; set; }
        public int? menu_order { get; set; }
    }

    public class ProductDimension
    {
        public string length { get; set; }
        public string width { get; set; }
        public string height { get; set; }
    }

    public class ProductCategoryLine
    {
        public int? id { get; set; }
    }

    public class ProductTagLine
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
    }

    public class ProductImage
    {
        public string src { get; set; }
        public int? position { get; set; }
    }

    public class ProductAttributeLine
    {
        public int? id { get; set; }
        public int? position { get; set; }
        public bool? visible { get; set; }
        public List<string> options { get; set; }
    }

    public class ProductCategory
    {
        public int? id { get; set; }
        public string name { get; set; }
        public int? parent { get; set; }
        public string description { get; set; }
    }

    public class ProductTag
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
    }

    public class ProductAttribute
    {
        public int? id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Order has no billing here, while WooCommerceNET's Order has one. As a result,
    /// StormsOrder.billing adds a property here instead of hiding the base one.
    /// </summary>
    public class Order
    {
        public int? id { get; set; }
        public string status { get; set; }
        public DateTime? date_created { get; set; }
        public int? customer_id { get; set; }
        public decimal? total { get; set; }
        public string payment_method_title { get; set; }
        public string customer_note { get; set; }
        public OrderShipping shipping { get; set; }
        public List<OrderLineItem> line_items { get; set; }
        public List<OrderShippingLine> shipping_lines { get; set; }
        public List<OrderFeeLine> fee_lines { get; set; }
    }

    public class OrderShipping
    {
        public string company { get; set; }
    }

    public class OrderLineItem
    {
        public string name { get; set; }
        public string sku { get; set; }
        public decimal? price { get; set; }
        public int? quantity { get; set; }
        public decimal? total { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    public class OrderMeta
    {
        public string key { get; set; }
        public object value { get; set; }
    }

    public class OrderShippingLine
    {
        public string method_title { get; set; }
        public decimal? total { get; set; }
    }

    public class OrderFeeLine
    {
        public string name { get; set; }
        public decimal? total { get; set; }
    }

    /// <summary>
    /// Customer has only id and email here, unlike WooCommerceNET's Customer, which also carries
    /// billing, shipping and names.
    /// </summary>
    public class Customer
    {
        public int? id { get; set; }
        public string email { get; set; }
    }
}
