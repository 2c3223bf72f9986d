/*
 * Exposes a COM-registered set of string-in, string-out operations that sync products, prices,
 * stock, tags, categories, orders and shop status between a COM caller and a WooCommerce-style
 * REST API, plus a file upload and a tax table load. Most methods share the single `api` client,
 * while some build a fresh `WooCommerceAPIClient` per call. Every network call blocks on
 * `.Result`, so each method is synchronous from the caller's side. Failures inside the `try`
 * blocks come back as strings starting with "Erro" instead of exceptions. Order data leaves as
 * positional '|'-separated fields wrapped in '#' markers, so field order is part of the contract
 * with the caller.
 */
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;
using System.Text.RegularExpressions;
using System.Linq;
using WoocommerceSharpClient;
using WoocommerceSharpClient.Storms;
using IntegracaoAmazon;
using WoocommerceSharpClient.WooCommerce;

namespace GestorEcomm
{
    /// <summary>
    /// These attributes register the class with COM under the ProgId "GestorEcomm.ConnectEcomm" and
    /// a fixed GUID. `ClassInterfaceType.None` stops the runtime from generating a class interface.
    /// Changing the GUID or ProgId breaks callers that already create the object by those
    /// identifiers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("GestorEcomm.ConnectEcomm")]
    [ComVisible(true)]
    [Guid("937BB391-A194-4395-86F5-FC3FF6146C2F")]
    public class ConnectEcomm:System.Object
    {
        /// <summary>
        /// Client shared by most methods for the life of this object. `GetPedidosProcessing` also
        /// reads its `pagecount` after each page request. Methods that build their own
        /// `WooCommerceAPIClient` neither read nor change this instance.
        /// </summary>
        private WooCommerceAPIClient api = new WooCommerceAPIClient();

        /// <summary>
        /// Builds a simple product from flat string arguments and creates it remotely, returning
        /// the new id as a string. `concessionaria_*`, `date_on_sale_*`, `tags`, `attributes` and
        /// `default_attributes` do not reach the product sent. `AlterarProduto` repeats the same
        /// building steps, so a change to one should usually be mirrored in the other.
        /// </summary>
        public string CriarProduto(
            string sku, 
            string nome, 
            string featured,
            string produtoVisivel,
            string description,
            string short_description,
            string regular_price,
            string sale_price,
            string concessionaria_regular_price,
            string concessionaria_sale_price,
            string date_on_sale_from,
            string date_on_sale_to,
            string stock_quantity,
            string weight,
            string height,
            string length,
            string width,
            string shipping_class,
            string upsell_ids,
            string cross_sell_ids,
            string categories,
            string tags, string images,
            string attributes,
            string default_attributes,
            string menu_order,
            string ipi,
            string importado,
            string NCobrarSt,
            string tagsProduto,
            string onSale,
            string aplicacao,
            string linha,
            string segmento,
            string grupofuncao
            )
        {
            // Starts with two null slots and is grown only when `tagsProduto` has more than two
            // entries. Any unused slots stay null.
            string[] tagsLista = new string[2];
            List<ProductCategoryLine> l_Category = new List<ProductCategoryLine>();
            // Category ids arrive ';'-separated. A piece that is not an integer becomes id 0
            // instead of failing. For example, "15;x" gives ids 15 and 0.
            if (!String.IsNullOrEmpty(categories))
            {
                foreach (string cat in Regex.Split(categories, ";"))
                {
                    l_Category.Add(new ProductCategoryLine() { id = (int.TryParse(cat, out int categoria) ? categoria : 0 )});
                }
            }
            List<ProductAttributeLine> l_Attribute = new List<ProductAttributeLine>();
            if (!String.IsNullOrEmpty(attributes))
            {
                foreach (string attribut in Regex.Split(attributes, ";"))
                {
                    l_Attribute.Add(new ProductAttributeLine() { id = (int.TryParse(attribut, out int atributo) ? atributo : 0 ) });
                }
            }
            // Runs with no empty check, so `Regex.Split` throws on a null `cross_sell_ids` before
            // any `try`. An empty string splits to one empty piece, which becomes a single id 0.
            // For example, "12;abc;" gives [12, 0, 0].
            string[] SplitString_cross = Regex.Split(cross_sell_ids, ";");
            int[] int_cross = new int[SplitString_cross.Length];
            for (int i = 0; i < SplitString_cross.Length;i++)
            {
                int_cross[i] = int.TryParse(SplitString_cross[i], out int item) ? item : 0;
            }
            // Same parsing as the cross-sell ids, with the same null and empty behaviour.
            string[] SplitString_Up = Regex.Split(upsell_ids, ";");
            int[] int_Up = new int[SplitString_Up.Length];
            for (int i = 0; i < SplitString_Up.Length; i++)
            {
                int_Up[i] = int.TryParse(SplitString_Up[i], out int item) ? item : 0;
            }
            // Only the exact value "0" makes the product a hidden draft. Anything else, including
            // null or "false", publishes it as visible.
            string status = "publish";
            string catalog_visibility = "visible";
            if (produtoVisivel=="0")
            {
                status = "draft";
                catalog_visibility = "hidden";
            }
            // The flags treat only "1" as true. `decimal.Parse` and `float.Parse` use the current
            // culture and run outside the `try`, so a blank or wrongly formatted price, weight or
            // ipi throws to the COM caller rather than returning an "Erro" string. Integer fields
            // fall back to 0 instead. Stock is always managed and reviews are always off.
            StormsProduct p = new StormsProduct()
            {
                sku = sku,
                name = nome,
                type = "simple",
                featured = (featured == "1" ? true : false),
                status= status,
                catalog_visibility=catalog_visibility,
                description = description,
                short_description = short_description,
                regular_price = decimal.Parse(regular_price),
                sale_price = decimal.Parse(sale_price),
                manage_stock = true,
                stock_quantity = int.TryParse(stock_quantity, out int estoque) ? estoque :0 ,
                weight = decimal.Parse(weight),
                dimensions = new ProductDimension { height= height,width=width,length=length},
                shipping_class=shipping_class,
                reviews_allowed =false,
                upsell_ids= new List<int>(int_Up),
                cross_sell_ids = new List<int>(int_cross),
                categories = l_Category,
                menu_order = int.TryParse(menu_order, out int ordemMenu) ? ordemMenu:0 ,
                valor_ipi = float.Parse(ipi),
                eh_importado = (importado == "1" ? true : false),
                nao_cobrar_st = (NCobrarSt == "1" ? true:false),
                on_sale = (onSale == "1" ? true : false)
            };

            // An empty string leaves `images` unset, but null passes this check and makes
            // `Regex.Split` throw. Each ';' piece becomes one image, with its position taken from
            // its index. "a.jpg;b.jpg" gives a.jpg at 0 and b.jpg at 1, and a trailing ';' adds an
            // entry with an empty src.
            if (images != "")
            {
                string[] spImages = Regex.Split(images, ";");
                p.images = new List<ProductImage>();
                for (int i = 0; i < spImages.Length; i++)
                {
                    p.images.Add(new ProductImage() { src = spImages[i], position = i });
                }
            }

            // Fetches every attribute definition so the four named attributes below can be matched
            // by exact, case-sensitive name. If a name is not found, that attribute is simply left
            // off the product.
            var l_attributes = api.wc.Attribute.GetAll().Result;
            var l_attribute_lines = new List<ProductAttributeLine>();

            // Add custom attribute
            ProductAttribute segmento_attribute = l_attributes.Where(x => x.name.Equals("Segmento")).FirstOrDefault();
            // Options are split only on comma followed by a space: "Leve, Pesado" gives two
            // options, but "Leve,Pesado" stays one. When the attribute exists, `segmento` must not
            // be null, or `Split` throws outside the `try`.
            if (segmento_attribute != null)
            {
                l_attribute_lines.Add(new ProductAttributeLine()
                {
                    id = segmento_attribute.id,
                    visible = true,
                    position = 0,
                    options = segmento.Split(new string[] { ", " }, StringSplitOptions.None).ToList()
                });
            }

            // Same rule for `linha`, which is placed at position 1 after Segmento.
            ProductAttribute linha_attribute = l_attributes.Where(x => x.name.Equals("Linha")).FirstOrDefault();
            if (linha_attribute != null)
            {
                l_attribute_lines.Add(new ProductAttributeLine()
                {
                    id = linha_attribute.id,
                    visible = true,
                    position = 1,
                    options = linha.Split(new string[] { ", " }, StringSplitOptions.None).ToList()
                });
            }

            // Same rule for `aplicacao`, which is placed at position 2. The match needs the
            // accented name exactly as written.
            ProductAttribute aplicacao_attribute = l_attributes.Where(x => x.name.Equals("Aplicação")).FirstOrDefault();
            if (aplicacao_attribute != null)
            {
                l_attribute_lines.Add(new ProductAttributeLine()
                {
                    id = aplicacao_attribute.id,
                    visible = true,
                    position = 2,
                    options = aplicacao.Split(new string[] { ", " }, StringSplitOptions.None).ToList()
                });
            }

            // Same rule for `grupofuncao`, which is placed at position 3.
            ProductAttribute function_group_attribute = l_attributes.Where(x => x.name.Equals("Grupo de Função")).FirstOrDefault();
            if (function_group_attribute != null)
            {
                l_attribute_lines.Add(new ProductAttributeLine()
                {
                    id = function_group_attribute.id,
                    visible = true,
                    position = 3,
                    options = grupofuncao.Split(new string[] { ", " }, StringSplitOptions.None).ToList()
                });
            }

            // The product's attributes become exactly the matched lines. If none of the four names
            // exist remotely, this is an empty list.
            if (l_attribute_lines != null)
            {
                p.attributes = l_attribute_lines;
            }

            // Product tags arrive as ';'-separated names and are attached only when a tag with
            // that exact name already exists. `CriarTags` has to run first for new names to appear
            // on the product.
            if (!String.IsNullOrEmpty(tagsProduto))
            {
                int iTag = 0;
                foreach (string tag in Regex.Split(tagsProduto, ";"))
                {
                    // Grows the array only when the index passes its length. With "A;B;C", the
                    // array stays at 2 for A and B, then becomes length 3 for C.
                    Array.Resize(ref tagsLista, Math.Max(tagsLista.Length, iTag + 1));
                    tagsLista[iTag] = tag;
                    iTag += 1;
                }

                // Fetches all tags with a single `GetAll` call. Names in `tagsLista` that match no
                // tag are dropped silently, and the null padding slots match nothing.
                var l_Tags = api.wc.Tag.GetAll().Result;
                var tags_linhas = l_Tags.Where(x => tagsLista.Contains(x.name));
                var new_tags = new List<ProductTagLine>();
                foreach (var tag in tags_linhas)
                {
                    new_tags.Add(new ProductTagLine() { id = tag.id, name = tag.name, slug = tag.slug });
                }
                p.tags = new_tags;
            }

            try
            {
                // Creates the product and returns the id from the response. A null id becomes an
                // empty string through `ToString` on the nullable.
                int? result = api.wc.Product.Add(p).Result.id;
                
                return result.ToString();
            }
            catch (Exception ex)
            {
                // `.Result` wraps task failures in an `AggregateException`, whose own message is
                // generic. That is why the inner exception's message is appended to show the real
                // error.
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Looks a product up by SKU. It returns "False" when nothing matches, or
        /// "True:Id=&lt;id&gt;" built from the first match.
        /// </summary>
        public string GetProduct(string stItem)
        {
            try
            {
                var filter = new Dictionary<string, string>
                {
                    { "sku", stItem }
                };
                // The SKU filter is sent as a query parameter, and only the first returned product
                // is used if several match.
                StormsProduct products = api.wc.Product.GetAll(filter).Result.FirstOrDefault();
                if (products == null)
                {
                    return "False";
                }
                else
                {
                    return "True:Id=" + products.id.ToString();
                }
                
            }
            catch (Exception ex)
            {
                return "Erro: "+ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Fetches a product by its remote id through a new client rather than `api`. It returns
        /// the id echoed back by the server, so success returns the same number that was passed in.
        /// </summary>
        public string GetProductId(string id)
        {
            WooCommerceAPIClient client = new WooCommerceAPIClient();
            try
            {
                var product = client.wcStorms.Product.Get(id).Result;
                int? r = product.id;
                return r.ToString();
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }


        /// <summary>
        /// Older update path: it builds the same product as `AlterarProduto`, but without the four
        /// named attributes or tags, and sends it through `wcStorms`. On success it returns the
        /// product name from the response, not its id.
        /// </summary>
        public string AlterarProduto2(
            int id,
            string sku,
            string nome,
            string featured,
            string produtoVisivel,
            string description,
            string short_description,
            string regular_price,
            string sale_price,
            string concessionaria_regular_price,
            string concessionaria_sale_price,
            string date_on_sale_from,
            string date_on_sale_to,
            string stock_quantity,
            string weight,
            string height,
            string length,
            string width,
            string shipping_class,
            string upsell_ids,
            string cross_sell_ids,
            string categories,
            string tags, string images,
            string attributes,
            string default_attributes,
            string menu_order,
            string ipi,
            string importado,
            string NCobrarSt,
            string tagsProduto,
            string onSale)
        {
            int i;
            List <ProductCategoryLine> l_Category = new List<ProductCategoryLine>();
            if (!String.IsNullOrEmpty(categories))
            {
                foreach (string cat in Regex.Split(categories, ";"))
                {
                    l_Category.Add(new ProductCategoryLine() { id = (int.TryParse(cat, out int categoria) ? categoria : 0) });
                }
            }
            List<ProductAttribute> l_Attribute = new List<ProductAttribute>();
            if (!String.IsNullOrEmpty(attributes))
            {
                foreach (string attribut in Regex.Split(attributes, ";"))
                {
                    l_Attribute.Add(new ProductAttribute() { id = (int.TryParse(attribut, out int atributo) ? atributo : 0) });
                }
            }
            string[] SplitString_cross = Regex.Split(cross_sell_ids, ";");
            int[] int_cross = new int[SplitString_cross.Length];
            for (i = 0; i < SplitString_cross.Length; i++)
            {
                int_cross[i] = int.TryParse(SplitString_cross[i], out int item) ? item : 0;
            }
            string[] SplitString_Up = Regex.Split(upsell_ids, ";");
            int[] int_Up = new int[SplitString_Up.Length];
            for (i = 0; i < SplitString_Up.Length; i++)
            {
                int_Up[i] = int.TryParse(SplitString_Up[i], out int item) ? item : 0;
            }
            string status = "publish";
            string catalog_visibility = "visible";
            if (produtoVisivel == "0")
            {
                status = "draft";
                catalog_visibility = "hidden";
            }
            // Unlike the other builders, this one also puts `id` in the body, alongside the id
            // passed to `Update`.
            StormsProduct p = new StormsProduct()
            {
                id = id,
                sku = sku,
                name = nome,
                type = "simple",
                featured = (featured == "1" ? true : false),
                status = status,
                catalog_visibility = catalog_visibility,
                description = description,
                short_description = short_description,
                regular_price = decimal.Parse(regular_price),
                sale_price = decimal.Parse(sale_price),
                manage_stock = true,
                stock_quantity = int.TryParse(stock_quantity, out int estoque) ? estoque : 0,
                weight = decimal.Parse(weight),
                dimensions = new ProductDimension { height = height, width = width, length = length },
                shipping_class = shipping_class,
                reviews_allowed = false,
                upsell_ids = new List<int>(int_Up),
                cross_sell_ids = new List<int>(int_cross),
                categories = l_Category,
                menu_order = int.TryParse(menu_order, out int ordemMenu) ? ordemMenu : 0,
                valor_ipi = float.Parse(ipi),
                eh_importado = (importado == "1" ? true : false),
                nao_cobrar_st = (NCobrarSt == "1" ? true : false),
                on_sale = (onSale == "1" ? true : false)
            };

            if (images != "")
            {
                string[] spImages  = Regex.Split(images, ";");
                p.images = new List<ProductImage>();
                for (i = 0; i < spImages.Length;i++)
                {
                    p.images.Add(new ProductImage(){ src = spImages[i], position = i});
                }
            }
            try
            {
                // Any exception from the update, including the `AggregateException` from
                // `.Result`, ends up in the catch below as an "Erro" string.
                string r = api.wcStorms.Product.Update(id, p).Result.name;
                return r;
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Creates a category and returns its new id. An empty or null `parent` leaves the parent
        /// unset, so the category is created at top level.
        /// </summary>
        public string CriarCategoria(
            string name,
            string parent,
            string description
            )
        {
            int newParent = 0;
            ProductCategory category = new ProductCategory()
            {
                name= name,
                description= description
            };
            if (!String.IsNullOrEmpty(parent))
            {
                // A non-numeric parent becomes -1 instead of aborting. "7" sets parent 7, while
                // "abc" sets parent -1.
                category.parent = int.TryParse(parent, out newParent) ? newParent : -1;
            }
            try
            {
                string result = api.wc.Category.Add(category).Result.id.ToString();
                return result;
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }
        /// <summary>
        /// Blocks the product with the given SKU and reports its state as "&lt;sku&gt;: 1" when
        /// `product_blocked` is "yes", or "&lt;sku&gt;: 0" otherwise. For example: "ABC123: 1".
        /// </summary>
        public string BloquearProduto(string stItem)
        {  
            try
            {
                StormsProduct r = api.wcStorms.Product.ProductBlock(stItem).Result;
                return r.sku + ": " + (r.product_blocked == "yes" ? "1" : "0");
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }
        /// <summary>
        /// Opposite of `BloquearProduto`, with the same "&lt;sku&gt;: 0|1" reply. After a
        /// successful unblock the reply is expected to end in ": 0".
        /// </summary>
        public string DesbloquearProduto(string stItem)
        {
            try
            {
                StormsProduct r = api.wcStorms.Product.ProductUnblock(stItem).Result;
                return r.sku + ": " + (r.product_blocked == "yes" ? "1" : "0");
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Returns the `server_status` string from a ping.
        /// </summary>
        public string IsServerAtivo()
        {
            
            try
            {
                Ping r = api.wcStorms.Ping.Get().Result;
                return r.server_status; 
            }
            catch (Exception ex)
            {
                // Adds the inner exception's source and its own inner exception, giving more
                // detail about connection failures than the other methods report.
                return "Erro:" + ex.Message + "/" + ex.InnerException.Message 
                    + "/" + ex.InnerException.Source
                    + "/" + ex.InnerException.InnerException;
            }
        }

        /// <summary>
        /// Reports the client's environment and version as "Env:Version". The ping beforehand is
        /// used only as a reachability check: if it fails, an "Erro" string comes back instead.
        /// </summary>
        public string getApiAmbiente()
        {
            try
            {            
                WooCommerceAPIClient client = new WooCommerceAPIClient();
                Ping r = client.wcStorms.Ping.Get().Result;
                var result = client.Env + ":" + client.Version;
                return result;
            } catch (Exception ex) 
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Deletes a product by numeric id and returns the id from the response. A non-numeric `id`
        /// makes `int.Parse` throw inside the `try`, which yields an "Erro" string. The `?.` keeps
        /// the message build working when there is no inner exception.
        /// </summary>
        public string DeletarProduto(string id)
        {
            try
            {
                int? r = api.wc.Product.Delete(int.Parse(id)).Result.id;
                return r.ToString();
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException?.Message;
            }
        }

        /// <summary>
        /// Reports block state by SKU: "?" when no product matches, "1" when `product_blocked` is
        /// "yes", otherwise "0". It queries through a new client rather than `api`.
        /// </summary>
        public string IsProdutoBloqueado(string stItem)
        {
            try
            {
                WooCommerceAPIClient client = new WooCommerceAPIClient();
                var filter = new Dictionary<string, string>
                {
                    { "sku", stItem }
                };
                StormsProduct r = client.wc.Product.GetAll(filter).Result.FirstOrDefault(); 
                if (r == null)
                {
                    return "?";
                }
                else if (r.product_blocked == "yes")
                {
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Returns the shop status as text. This is the read-only counterpart of `HabilitarEComm`
        /// and `DesabilitarEComm`.
        /// </summary>
        public string isPanico()
        {
            try
            {
                var result = api.wcStorms.Loja.ShopStatus().Result.shop_status.ToString();
                return result;

            } catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Returns the stock quantity of the first product matching the SKU. A null quantity
        /// becomes an empty string, and a missing SKU gives a fixed "Erro" message.
        /// </summary>
        public string GetQuantidadeEstoque(string sku)
        {
            try
            {
                var filter = new Dictionary<string, string>
                 {
                    { "sku", sku }
                 };
                StormsProduct p = api.wc.Product.GetAll(filter).Result.FirstOrDefault();
                if (p != null)
                {
                    int? r = p.stock_quantity;
                    return r.ToString();
                }
                else
                {
                    return "Erro: Item não encontrado";
                }

            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Read-modify-write: it fetches the full product by SKU, changes only the stock, and sends
        /// the whole object back.
        /// </summary>
        public string AtualizarEstoque(string sku, string quantidadeEstoque)
        {
            try
            {
                var filter = new Dictionary<string, string>
                 {
                    { "sku", sku }
                 };
                StormsProduct p = api.wc.Product.GetAll(filter).Result.FirstOrDefault();
                if (p != null)
                {
                    // `int.Parse` throws on a non-integer quantity, and the catch turns that into
                    // an "Erro" string before any update is sent.
                    p.stock_quantity = int.Parse(quantidadeEstoque);
                    // A product without an id is updated under id 0 via `GetValueOrDefault`. The
                    // response is not inspected.
                    var r = api.wc.Product.Update(p.id.GetValueOrDefault(), p).Result;
                    // Returns the quantity that was sent, not one read back from the server.
                    return p.stock_quantity.ToString();
                }
                else
                {
                    return "Erro: Produto não encontrado";
                }

            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException?.Message;
            }
        }

        /// <summary>
        /// Sets prices on the first product matching the SKU and returns "regular;sale" as held
        /// locally. The `date_on_sale_*` arguments are not applied.
        /// </summary>
        public string AtualizarPreco(string sku, string Preco1, string Preco2, string onSale, string date_on_sale_from, string date_on_sale_to)
        {
            try
            {
                var filter = new Dictionary<string, string>
                 {
                    { "sku", sku }
                 };
                StormsProduct p = api.wc.Product.GetAll(filter).Result.FirstOrDefault();
                if (p != null)
                {
                    p.regular_price = decimal.Parse(Preco1);
                    // The sale price defaults to the regular price and is replaced only when
                    // `Preco2` is non-empty. ("100", "") gives "100;100", while ("100", "89")
                    // gives "100;89".
                    p.sale_price = decimal.Parse(Preco1);
                    if (Preco2 != "") 
                    {
                        p.sale_price = decimal.Parse(Preco2);
                    }                    
                    // Unlike the product builders, which test for "1", this flag is true only for
                    // the exact string "yes".
                    p.on_sale = (onSale == "yes" ? true : false);
                    var r = api.wc.Product.Update(p.id.GetValueOrDefault(), p).Result;
                    // Formatting uses the current culture, so the decimal separator in this reply
                    // follows that machine's settings.
                    return p.regular_price.ToString() + ";" + p.sale_price.ToString();
                }
                else
                {
                    return "Erro: Produto não Encontrado";
                }

            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException?.Message;
            }
        }

        // Atualizar destaque
        public string AtualizarFeatured(string sku, string featured)
        {
            // Changes only the featured flag ("1" means true) on the first product matching the
            // SKU, through the same fetch-then-update pattern.
            try
            {
                var filter = new Dictionary<string, string>
                 {
                    { "sku", sku }
                 };
                StormsProduct p = api.wc.Product.GetAll(filter).Result.FirstOrDefault();
                if (p != null)
                {
                    p.featured = (featured == "1" ? true : false);

                    var r = api.wc.Product.Update(p.id.GetValueOrDefault(), p).Result;
                    // Returns the product's prices as "regular;sale", the same format as
                    // `GetPreco`, rather than the new flag.
                    return p.regular_price.ToString() + ";" + p.sale_price.ToString();
                }
                else
                {
                    return "Erro: Produto não encontrado";
                }

            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Returns "regular;sale" for the first product matching the SKU. This is the format that
        /// `AtualizarPreco` also returns.
        /// </summary>
        public string GetPreco(string sku)
        {
            try
            {
                var filter = new Dictionary<string, string>
                 {
                    { "sku", sku }
                 };
                StormsProduct p = api.wc.Product.GetAll(filter).Result.FirstOrDefault();
                if (p != null)
                {
                    return p.regular_price.ToString() + ";" + p.sale_price.ToString();
                }
                else
                {
                    return "Erro: Item não encontrado";
                }

            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }


        /// <summary>
        /// Lists an order's line items as "sku|name|price|quantity|total|base_st|#" records joined
        /// end to end. This method has no catch, so a failed request or a missing order throws
        /// straight to the COM caller.
        /// </summary>
        public string GetItensPedido(string id) 
        {
            int idOrder;

            // A non-numeric `id` falls back to order 0 instead of stopping early.
            Order order = api.wc.Order.Get((int.TryParse(id, out idOrder) ? idOrder : 0)).Result;

            var lineitem = order.line_items.ToList();
            string v = string.Empty;
            foreach (var linhaItem in lineitem)
            {
                // Reads the "_base_st" meta entry, if there is one. When it is missing, that field
                // is left empty, so an item gives something like "P1|Nome|10|2|20||#".
                var valor = linhaItem.meta_data.FirstOrDefault(x => x.key == "_base_st")?.value;
                if (v == null)
                {
                    v = "";
                }
                v = v +"" + linhaItem.sku + "|";
                v = v + "" + linhaItem.name + "|";
                v = v + "" + linhaItem.price.ToString() + "|";
                v = v + "" + linhaItem.quantity.ToString() + "|";
                v = v + "" + linhaItem.total.ToString() + "|";
                v = v + "" + (valor != null ? valor.ToString():null) + "|";
                v = v + "#";
            }
            // An order with no line items returns an empty string.
            return v;
        }

        /// <summary>
        /// Sets an order's status and returns the status that was sent. The lookup falls back to
        /// order 0 on a bad id, but the update uses `int.Parse`, so a non-numeric id ends as an
        /// "Erro" string.
        /// </summary>
        public string ChangePedidoStatus(string id, string status) 
        {
            try
            {
                int idOrder;
                StormsOrder order = api.wc.Order.Get((int.TryParse(id, out idOrder) ? idOrder : 0)).Result;
                order.status = status;
                // The full fetched order is sent back with only `status` changed.
                var r = api.wc.Order.Update(int.Parse(id), order).Result;
                return order.status;
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Returns the status of the order, with a non-numeric id falling back to order 0.
        /// </summary>
        public string GetPedidoStatus(string id)
        {
            try
            {
                int idOrder;
                StormsOrder order = api.wc.Order.Get((int.TryParse(id, out idOrder) ? idOrder : 0)).Result;
                return order.status;
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Collects every order with status "processing", page by page, into a single string. Each
        /// order is written as '#', its fields in a fixed order each followed by '|', and a closing
        /// '#'. Two orders in a row therefore meet as "##". The layout matches `GetPedido` field
        /// for field.
        /// </summary>
        public string GetPedidosProcessing()
        {
            try
            {
                Dictionary<string, string> filters = new Dictionary<string, string>();
                int i = 0;
                string retorno = "";
                // Pages are numbered from 1. The loop continues while the page number is below
                // `api.pagecount`, read after each `GetAll` call. If that value is 1 or less, only
                // the first page is read.
                do
                {
                    i++;
                    filters.Clear();
                    // A new dictionary replaces the cleared one on each pass, so only page and
                    // status are sent.
                    filters = new Dictionary<string, string> { { "page", i.ToString() }, { "status", "processing" } };
                    List<StormsOrder> pedidos = api.wc.Order.GetAll(filters).Result;
                    foreach (StormsOrder p in pedidos)
                    {
                        retorno += "#";
                        retorno = retorno + p.id.ToString() + "|";
                        retorno = retorno + p.date_created.ToString() + "|";
                        retorno = retorno + p.customer_id.ToString() + "|";
                        // One customer request per order to fetch the e-mail. `customer_id.Value`
                        // throws when the id is null, and that exception, caught below, discards
                        // the whole result built so far.
                        var cliente = api.wc.Customer.Get(p.customer_id.Value).Result;
                        retorno = retorno + p.billing.first_name + " " + p.billing.last_name + "|";
                        retorno = retorno + p.billing.address_1 + "|";
                        retorno = retorno + p.billing.number + "|";
                        retorno = retorno + p.billing.city + "|";
                        retorno = retorno + p.billing.state + "|";
                        retorno = retorno + p.billing.postcode + "|";
                        retorno = retorno + p.billing.neighborhood + "|";
                        retorno = retorno + cliente.email + "|";
                        retorno = retorno + p.billing.cpf + "|";
                        retorno = retorno + p.billing.rg + "|";
                        retorno = retorno + p.billing.cnpj + "|";
                        retorno = retorno + p.billing.ie + "|";
                        retorno = retorno + p.total.ToString() + "|";
                        retorno = retorno + p.payment_method_title + "|";
                        retorno = retorno + p.customer_note + "|";

                        // Shipping total and method title come only from the first shipping line.
                        // With no shipping lines, each of those fields becomes a single space
                        // rather than being empty.
                        retorno = retorno + (p.shipping_lines.Count() > 0 ? p.shipping_lines.FirstOrDefault().total.ToString() + "|" : " |");
                        retorno = retorno + p.billing.phone + "|";
                        retorno = retorno + p.billing.cellphone + "|";
                        retorno = retorno + (p.shipping_lines.Count() > 0 ? p.shipping_lines.FirstOrDefault().method_title.ToString() + "|" : " |");
                        // An empty company also becomes a single space. Other missing fields are
                        // written as empty text.
                        retorno = retorno + (p.shipping.company != string.Empty ? p.shipping.company + "|" : " |");
                        retorno = retorno + p.billing.tipo_compra.ToString() + "|";
                        retorno = retorno + p.billing.persontype.ToString() + "|";
                        retorno = retorno + p.pagseguro_payment_type + "|";
                        retorno = retorno + p.pagseguro_payment_method + "|";
                        retorno = retorno + p.pagseguro_installments + "|";
                        retorno = retorno + p.pagseguro_transaction_id + "|";
                        // The four `calculo_st` values come out as empty fields when the order has
                        // no `calculo_st`, which keeps the field count fixed.
                        retorno = retorno + (p.calculo_st != null ? p.calculo_st.AliqInterna : "") + "|";
                        retorno = retorno + (p.calculo_st != null ? p.calculo_st.AliqImportado : "") + "|";
                        retorno = retorno + (p.calculo_st != null ? p.calculo_st.AliqInterestadual : "") + "|";
                        retorno = retorno + (p.calculo_st != null ? p.calculo_st.Mva : "") + "|";
                        retorno = retorno + (p.fee_lines.Count() > 0 ? p.fee_lines.First().name : "") + "|";
                        retorno = retorno + (p.fee_lines.Count() > 0 ? p.fee_lines.First().total.ToString() : "") + "|";
                        retorno = retorno + p.billing.is_contribuinte.ToString() + "|";
                        retorno = retorno + p.billing.address_2 + "|";
                        // The fields are positional: inserting one here shifts every later index
                        // for whatever parses this string, so new fields belong at the end, in
                        // both this method and `GetPedido`.
                        retorno = retorno + "#";
                    }
                } while (i < api.pagecount);

                return retorno;
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }


        /// <summary>
        /// Formats one order in the same positional layout as `GetPedidosProcessing`. Document
        /// numbers and phones here come from the customer record's billing data, whereas
        /// `GetPedidosProcessing` takes them from the order's billing.
        /// </summary>
        public string GetPedido(string id)
        {
            try
            {
                int idOrder;
                StormsOrder p = api.wc.Order.Get((int.TryParse(id, out idOrder) ? idOrder : 0)).Result;
                string retorno = string.Empty;

                retorno += "#";
                retorno = retorno + p.id.ToString() + "|";
                retorno = retorno + p.date_created.ToString() + "|";
                retorno = retorno + p.customer_id.ToString() + "|";
                // The customer is fetched for the e-mail and for the billing fields below. A null
                // `customer_id` throws here and ends in the catch.
                var cliente = api.wc.Customer.Get(p.customer_id.Value).Result;
                retorno = retorno + p.billing.first_name + " " + p.billing.last_name + "|";
                retorno = retorno + p.billing.address_1 + "|";
                retorno = retorno + p.billing.number + "|";
                retorno = retorno + p.billing.city + "|";
                retorno = retorno + p.billing.state + "|";
                retorno = retorno + p.billing.postcode + "|";
                retorno = retorno + p.billing.neighborhood + "|";
                retorno = retorno + cliente.email + "|";
                // cpf, rg, cnpj and ie are read from `cliente.billing`, so they show the
                // customer's current data rather than what was stored on the order.
                retorno = retorno + cliente.billing.cpf + "|";
                retorno = retorno + cliente.billing.rg + "|";
                retorno = retorno + cliente.billing.cnpj + "|";
                retorno = retorno + cliente.billing.ie + "|";
                retorno = retorno + p.total.ToString() + "|";
                retorno = retorno + p.payment_method_title + "|";
                retorno = retorno + p.customer_note + "|";
                retorno = retorno + (p.shipping_lines.Count() > 0 ? p.shipping_lines.FirstOrDefault().total.ToString() + "|" : " |");
                // The phones also come from the customer record, while the name and address above
                // come from the order.
                retorno = retorno + cliente.billing.phone + "|";
                retorno = retorno + cliente.billing.cellphone + "|";
                retorno = retorno + (p.shipping_lines.Count() > 0 ? p.shipping_lines.FirstOrDefault().method_title.ToString() + "|" : " |");
                retorno = retorno + (p.shipping.company != string.Empty ? p.shipping.company + "|" : " |");
                retorno = retorno + p.billing.tipo_compra.ToString() + "|";
                retorno = retorno + p.billing.persontype.ToString() + "|";
                retorno = retorno + p.pagseguro_payment_type + "|";
                retorno = retorno + p.pagseguro_payment_method + "|";
                retorno = retorno + p.pagseguro_installments + "|";
                retorno = retorno + p.pagseguro_transaction_id + "|";
                retorno = retorno + (p.calculo_st != null ? p.calculo_st.AliqInterna : "") + "|";
                retorno = retorno + (p.calculo_st != null ? p.calculo_st.AliqImportado : "") + "|";
                retorno = retorno + (p.calculo_st != null ? p.calculo_st.AliqInterestadual : "") + "|";
                retorno = retorno + (p.calculo_st != null ? p.calculo_st.Mva : "") + "|";
                retorno = retorno + (p.fee_lines.Count() > 0 ? p.fee_lines.First().name : "") + "|";
                retorno = retorno + (p.fee_lines.Count() > 0 ? p.fee_lines.First().total.ToString() : "") + "|";
                retorno = retorno + p.billing.is_contribuinte.ToString() + "|";
                retorno = retorno + p.billing.address_2 + "|";
                retorno = retorno + "#";
                return retorno;
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Enables the shop through a new client and returns the `shop_status` the server reports.
        /// </summary>
        public string HabilitarEComm()
        {
            try
            {
                WooCommerceAPIClient client = new WooCommerceAPIClient();
                Loja r = client.wcStorms.Loja.ShopEnable().Result;
                return r.shop_status;
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Disables the shop through a new client and returns the `shop_status` the server reports.
        /// </summary>
        public string DesabilitarEComm()
        {
            try
            {
                WooCommerceAPIClient client = new WooCommerceAPIClient();
                Loja r = client.wcStorms.Loja.ShopDisable().Result;
                return r.shop_status;
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Stores the receipt's number, series and key on the order by fetching it, setting the
        /// three `storms_wc_receipt_*` fields and sending it back.
        /// </summary>
        public string AtualizarRastreamento(string id, 
            string NF_Numero,
            string NF_Serie,
            string NF_Chave)
        {
            try
            {
                int idOrder;
                StormsOrder order = api.wc.Order.Get((int.TryParse(id, out idOrder) ? idOrder : 0)).Result;
                order.storms_wc_receipt_number = NF_Numero;
                order.storms_wc_receipt_serie = NF_Serie;
                order.storms_wc_receipt_key = NF_Chave;
                // The update uses `int.Parse(id)`, so a non-numeric id ends in the catch even
                // though the lookup above falls back to 0.
                StormsOrder r = api.wc.Order.Update(int.Parse(id), order).Result;
                // Success is reported as the literal "true" without checking the response.
                return "true";
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Sends a local file through `Integracao.enviarArquivo` and returns "Chave|URLPublica"
        /// from the result when it reports no error.
        /// </summary>
        public string loadImagemUrl(string filePath)
        {
            try
            {
                ObjetoCriado r = Integracao.enviarArquivo(filePath);

                // Success is decided only by `r.Erro` being null or empty. Otherwise the error
                // text is returned after a fixed prefix.
                if (String.IsNullOrEmpty(r.Erro))
                {
                     return r.Chave + "|" + r.URLPublica;
                }
                else
                {
                    return "Erro: Envio Arquivo FTP:S3 - " + r.Erro;
                }
            }
            catch (Exception ex)
            {
                return "Erro:  Envio Arquivo FTP:S3 - " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Replaces the full image list of the first product matching the SKU and returns the SKU
        /// from the update response.
        /// </summary>
        public string UploadImagemUrl(string sku, string images)
        {
            try
            {
                var filter = new Dictionary<string, string>
                 {
                    { "sku", sku }
                 };
                // When no product matches, `p` is null and the next use throws. The catch then
                // returns it as an "Upload images" error.
                StormsProduct p = api.wc.Product.GetAll(filter).Result.FirstOrDefault();

                if (images != "") 
                {
                    string[] spImages = Regex.Split(images, ";");
                    p.images = new List<ProductImage>();
                    for (int i = 0; i < spImages.Length; i++)
                    {
                        p.images.Add(new ProductImage() { src = spImages[i], position = i });
                    }
                }
                else
                {
                    // An empty `images` string clears every image, since an empty list is sent
                    // rather than leaving the images unset as the product builders do.
                    p.images = new List<ProductImage>();
                }
                

                // As in the other fetch-then-update methods, the whole product is sent back with
                // only its images changed.
                var r = api.wc.Product.Update(p.id.GetValueOrDefault(), p).Result;
                string ret = r.sku;
                return ret;
            }
            catch (Exception ex)
            {
                return "Erro:  Upload images - " + ex.Message + "/" + ex.InnerException?.Message;
            }
        }

        /// <summary>
        /// Parses a text table and uploads it through a new client. It returns
        /// "load_status;load_date;old_count;new_count", with the status written as "true" or
        /// "false".
        /// </summary>
        public string carregarTabelaST(string tabelaST)
        {
            try
            {
                WooCommerceAPIClient client = new WooCommerceAPIClient();
                List<CalculoST> l_calculost = new List<CalculoST>();
                // Rows are separated by '|', and empty rows are dropped, so "a|" and "|a|" both
                // give one row.
                string[] tabela = tabelaST.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < tabela.Count(); i++)
                {
                    // Each row needs at least nine ';' fields, in the order UfOrigem, UfDestino,
                    // AliqInterna, AliqInterestadual, Mva, AliqImportado, MvaImportado, Fcp,
                    // Formula. A shorter row throws `IndexOutOfRangeException`, which comes back
                    // as an "Erro" string, and nothing is uploaded.
                    string[] linhaTabela = tabela[i].Split(';');
                    CalculoST calculoST = new WoocommerceSharpClient.Storms.CalculoST()
                    {
                        UfOrigem = linhaTabela[0].ToString(),
                        UfDestino = linhaTabela[1].ToString(),
                        AliqInterna = linhaTabela[2].ToString(),
                        AliqInterestadual = linhaTabela[3].ToString(),
                        Mva = linhaTabela[4].ToString(),
                        AliqImportado = linhaTabela[5].ToString(),
                        MvaImportado = linhaTabela[6].ToString(),
                        Fcp = linhaTabela[7].ToString(),
                        Formula = linhaTabela[8].ToString()
                    };
                    l_calculost.Add(calculoST);
                }
                

                CalculoSTResponse r = client.wcStorms.CalculoST.AdicionaTabelaST(l_calculost).Result;
                
                // Example: a load of 27 rows over 25 old ones gives "true;<load_date>;25;27", with
                // the date formatted in the current culture.
                string retorno = (r.load_status == true ? "true" : "false") + ";" + r.load_date.ToString() + ";" + r.old_count.ToString() + ";" + r.new_count.ToString();
                return retorno;
            } catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException?.Message;
            }

        }

        /// <summary>
        /// Creates every tag named in the ';'-separated input that does not already exist by exact
        /// name, and returns "TRUE". An empty or null input also returns "TRUE" without any
        /// request. Errors use the prefix "ERRO".
        /// </summary>
        public string CriarTags(string tagsERP)
        {
            try
            {
                if (!String.IsNullOrEmpty(tagsERP))
                {

                    // The existing tags are fetched once and never refreshed, so each name is
                    // checked against that first snapshot. A tag created in this loop is not in
                    // it.
                    List<ProductTag> l_Tags = api.wc.Tag.GetAll().Result;

                    foreach (string tagNome in Regex.Split(tagsERP, ";"))
                    {
                        Console.WriteLine(tagNome);
                        // The comparison is exact and case-sensitive, so "Freio" and "freio" count
                        // as different names.
                        var tag = l_Tags.Where(x => x.name.Equals(tagNome));
                        if (tag.Count() == 0 )
                        {
                            Console.WriteLine("Não Existe" + tagNome);
                            Console.WriteLine(tag.Count());
                            ProductTag tg = new ProductTag()
                            {
                                name = tagNome                               
                            };
                            // The created tag is logged to the console with its id, name and slug.
                            // Nothing else uses it.
                            tg = api.wc.Tag.Add(tg).Result;
                            Console.WriteLine("Tag: {0} - {1} ({2})", tg.id, tg.name, tg.slug);
                        }
                    }
                }
                return "TRUE";
            }
            catch (Exception ex)
            {
                return "ERRO: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

 /// <summary>
 /// Updates a product by its remote id using the same building steps as `CriarProduto`, including
 /// the four named attributes and the tags, and returns the id from the response. The product body
 /// itself carries no id.
 /// </summary>
 public string AlterarProduto(
             int idecomm,
             string sku,
             string nome,
             string featured,
             string produtoVisivel,
             string description,
             string short_description,
             string regular_price,
             string sale_price,
             string concessionaria_regular_price,
             string concessionaria_sale_price,
             string date_on_sale_from,
             string date_on_sale_to,
             string stock_quantity,
             string weight,
             string height,
             string length,
             string width,
             string shipping_class,
             string upsell_ids,
             string cross_sell_ids,
             string categories,
             string tags,
             string images,
             string attributes,
             string default_attributes,
             string menu_order,
             string ipi,
             string importado,
             string NCobrarSt,
             string tagsProduto,
             string onSale,
             string aplicacao,
             string linha,
             string segmento,
             string grupofuncao)
        {
            string[] tagsLista = new string[2];

            List<ProductCategoryLine> l_Category = new List<ProductCategoryLine>();
            if (!String.IsNullOrEmpty(categories))
            {
                foreach (string cat in Regex.Split(categories, ";"))
                {
                    l_Category.Add(new ProductCategoryLine() { id = (int.TryParse(cat, out int categoria) ? categoria : 0) });
                }
            }
            List<ProductAttributeLine> l_Attribute = new List<ProductAttributeLine>();
            if (!String.IsNullOrEmpty(attributes))
            {
                foreach (string attribut in Regex.Split(attributes, ";"))
                {
                    l_Attribute.Add(new ProductAttributeLine() { id = (int.TryParse(attribut, out int atributo) ? atributo : 0) });
                }
            }
            string[] SplitString_cross = Regex.Split(cross_sell_ids, ";");
            int[] int_cross = new int[SplitString_cross.Length];
            for (int i = 0; i < SplitString_cross.Length; i++)
            {
                int_cross[i] = int.TryParse(SplitString_cross[i], out int item) ? item : 0;
            }
            string[] SplitString_Up = Regex.Split(upsell_ids, ";");
            int[] int_Up = new int[SplitString_Up.Length];
            for (int i = 0; i < SplitString_Up.Length; i++)
            {
                int_Up[i] = int.TryParse(SplitString_Up[i], out int item) ? item : 0;
            }
            string status = "publish";
            string catalog_visibility = "visible";
            if (produtoVisivel == "0")
            {
                status = "draft";
                catalog_visibility = "hidden";
            }
            // The same parsing rules apply as in `CriarProduto`: price, weight and ipi parsing can
            // throw before the `try`, flags accept only "1", and integer fields fall back to 0.
            StormsProduct p = new StormsProduct()
            {
                sku = sku,
                name = nome,
                type = "simple",
                featured = (featured == "1" ? true : false),
                status = status,
                catalog_visibility = catalog_visibility,
                description = description,
                short_description = short_description,
                regular_price = decimal.Parse(regular_price),
                sale_price = decimal.Parse(sale_price),
                manage_stock = true,
                stock_quantity = int.TryParse(stock_quantity, out int estoque) ? estoque : 0,
                weight = decimal.Parse(weight),
                dimensions = new ProductDimension { height = height, width = width, length = length },
                shipping_class = shipping_class,
                reviews_allowed = false,
                upsell_ids = new List<int>(int_Up),
                cross_sell_ids = new List<int>(int_cross),
                categories = l_Category,
                menu_order = int.TryParse(menu_order, out int ordemMenu) ? ordemMenu : 0,
                valor_ipi = float.Parse(ipi),
                eh_importado = (importado == "1" ? true : false),
                nao_cobrar_st = (NCobrarSt == "1" ? true : false),
                on_sale = (onSale == "1" ? true : false)
            };

            if (images != "")
            {
                string[] spImages = Regex.Split(images, ";");
                p.images = new List<ProductImage>();
                for (int i = 0; i < spImages.Length; i++)
                {
                    p.images.Add(new ProductImage() { src = spImages[i], position = i });
                }
            }

            var l_attributes = api.wc.Attribute.GetAll().Result;
            var l_attribute_lines = new List<ProductAttributeLine>();

            // Add custom attribute
            ProductAttribute segmento_attribute = l_attributes.Where(x => x.name.Equals("Segmento")).FirstOrDefault();
            if (segmento_attribute != null)
            {
                l_attribute_lines.Add(new ProductAttributeLine()
                {
                    id = segmento_attribute.id,
                    visible = true,
                    position = 0,
                    options = segmento.Split(new string[] { ", " }, StringSplitOptions.None).ToList()
                });
            }

            ProductAttribute linha_attribute = l_attributes.Where(x => x.name.Equals("Linha")).FirstOrDefault();
            if (linha_attribute != null)
            {
                l_attribute_lines.Add(new ProductAttributeLine()
                {
                    id = linha_attribute.id,
                    visible = true,
                    position = 1,
                    options = linha.Split(new string[] { ", " }, StringSplitOptions.None).ToList()
                });
            }

            ProductAttribute aplicacao_attribute = l_attributes.Where(x => x.name.Equals("Aplicação")).FirstOrDefault();
            if (aplicacao_attribute != null)
            {
                l_attribute_lines.Add(new ProductAttributeLine()
                {
                    id = aplicacao_attribute.id,
                    visible = true,
                    position = 2,
                    options = aplicacao.Split(new string[] { ", " }, StringSplitOptions.None).ToList()
                });
            }

            ProductAttribute function_group_attribute = l_attributes.Where(x => x.name.Equals("Grupo de Função")).FirstOrDefault();
            if (function_group_attribute != null)
            {
                l_attribute_lines.Add(new ProductAttributeLine()
                {
                    id = function_group_attribute.id,
                    visible = true,
                    position = 3,
                    options = grupofuncao.Split(new string[] { ", " }, StringSplitOptions.None).ToList()
                });
            }

            if (l_attribute_lines != null)
            {
                p.attributes = l_attribute_lines;
            }

            if (!String.IsNullOrEmpty(tagsProduto))
            {
                int iTag = 0;
                foreach (string tag in Regex.Split(tagsProduto, ";"))
                {
                    Array.Resize(ref tagsLista, Math.Max(tagsLista.Length, iTag + 1));
                    tagsLista[iTag] = tag;
                    iTag += 1;
                }
                
                var l_Tags = api.wc.Tag.GetAll().Result;
                var tags_linhas = l_Tags.Where(x => tagsLista.Contains(x.name));
                var new_tags = new List<ProductTagLine>();
                foreach (var tag in tags_linhas)
                {
                    new_tags.Add(new ProductTagLine() { id = tag.id, name = tag.name, slug = tag.slug });
                }
                p.tags = new_tags;
            }

            try
            {
                // Every field built above replaces the remote value, including attributes and
                // tags, which are set even when the lists are empty.
                int? r = api.wc.Product.Update(idecomm, p).Result.id;

                return r.ToString();
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }

        }
 
    /// <summary>
    /// Returns the order's `pagseguro_transaction_id`, which may be null or empty when the order
    /// has none.
    /// </summary>
    public string GetTransacao(string id)
        {
            try
            {
                int idOrder;
                StormsOrder order = api.wc.Order.Get((int.TryParse(id, out idOrder) ? idOrder : 0)).Result;
                string retorno = string.Empty;
                retorno = order.pagseguro_transaction_id;
                return retorno;
            }
            catch (Exception ex)
            {
                return "Erro: " + ex.Message + "/" + ex.InnerException.Message;
            }
        }

        /// <summary>
        /// Returns a fixed version string written into the code, with no remote call.
        /// </summary>
        public string getApiVersion()

        {
            return "21.01.28a.#1";

        }
        
        /// <summary>
        /// Returns the version reported by `Integracao`, the same helper that `loadImagemUrl` uses
        /// for uploads.
        /// </summary>
        public string getApiVersionS3()
        {
            var result = Integracao.Version;
            return result;
        }
    }
}
