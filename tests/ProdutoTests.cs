using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using GestorEcomm;
using WooCommerceNET.WooCommerce.v3;
using WoocommerceSharpClient;
using WoocommerceSharpClient.Storms;
using Xunit;

// Chama ConnectEcomm como o ERP, contra os substitutos da loja e do S3 (stubs/start.sh).
public class ProdutoTests
{
    private readonly ConnectEcomm conexao = (ConnectEcomm)Activator.CreateInstance(Type.GetType("GestorEcomm.ConnectEcomm, GestorEcomm"));
    private static readonly WooCommerceAPIClient api = new WooCommerceAPIClient();

    /// <summary>
    /// Runs once before the first ProdutoTests instance; Except skips attributes already in the
    /// store, so repeated runs add none twice.
    /// </summary>
    static ProdutoTests()
    {
        List<string> existentes = api.wc.Attribute.GetAll().Result.Select(x => x.name).ToList();
        foreach (string nome in new[] { "Segmento", "Linha", "Aplicação", "Grupo de Função" }.Except(existentes))
        {
            api.wc.Attribute.Add(new ProductAttribute { name = nome }).Wait();
        }
    }

    /// <summary>
    /// The prefix, a dash and the first 8 hex digits of a new GUID, so Novo("SKU") gives something
    /// like "SKU-3f2a9c1b".
    /// </summary>
    public static string Novo(string prefixo) => prefixo + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);

    private static StormsProduct NovoProduto(string sku) => api.wc.Product.Add(new StormsProduct { sku = sku, name = "Filtro", regular_price = 10m, sale_price = 9m, stock_quantity = 7 }).Result;

    [Fact]
    public void CriarProduto_GravaCategoriasImagensAtributosETags()
    {
        int? cat1 = api.wc.Category.Add(new ProductCategory { name = Novo("Motor") }).Result.id;
        int? cat2 = api.wc.Category.Add(new ProductCategory { name = Novo("Filtros") }).Result.id;
        string tag1 = Novo("Novo"), tag2 = Novo("Oferta"), tag3 = Novo("Promo");
        // The tags are created before CriarProduto, which receives them by name joined with ';'.
        Assert.Equal("TRUE", conexao.CriarTags(tag1 + ";" + tag2 + ";" + tag3));

        // Arguments are positional strings: categories go as ids joined by ';' and images as URLs
        // joined by ';', and the last four carry the Aplicação, Linha, Segmento and Grupo de
        // Função values, with "Auto, Moto" split into two options.
        string id = conexao.CriarProduto(Novo("SKU"), "Filtro de óleo", "1", "1", "desc", "curta", "10.50", "9.90", "", "", "", "", "7", "0.5",
            "10", "5", "4", "", "", "", cat1 + ";" + cat2, "", "http://img/a.png;http://img/b.png", "", "", "0", "5", "1", "0",
            tag1 + ";" + tag2 + ";" + tag3, "1", "Motor", "Leve", "Auto, Moto", "Filtros");

        StormsProduct p = api.wc.Product.Get(int.Parse(id)).Result;
        Assert.Equal(new[] { cat1, cat2 }, p.categories.Select(x => x.id));
        Assert.Equal(new[] { "http://img/a.png", "http://img/b.png" }, p.images.Select(x => x.src));
        Assert.Equal(new[] { tag1, tag2, tag3 }, p.tags.Select(x => x.name));
        List<ProductAttribute> atributos = api.wc.Attribute.GetAll().Result;
        // Attributes on the product are matched to names by id through the store's attribute list,
        // and the expected order puts Segmento first, unlike the argument order.
        Assert.Equal(new[] { "Segmento:Auto|Moto", "Linha:Leve", "Aplicação:Motor", "Grupo de Função:Filtros" },
            p.attributes.Select(a => atributos.First(x => x.id == a.id).name + ":" + string.Join("|", a.options)));
        // Status and visibility come from the "1", "1" pair after the name; the price, stock, IPI
        // and imported flag are also checked.
        Assert.Equal(new object[] { "publish", "visible", 10.50m, 7, 5f, true }, new object[] { p.status, p.catalog_visibility, p.regular_price, p.stock_quantity, p.valor_ipi, p.eh_importado });
    }

    [Fact]
    public void AlterarProduto_E_AlterarProduto2_GravamOsNovosValores()
    {
        string sku = Novo("SKU");
        int id = NovoProduto(sku).id.Value;

        // The same pair, now "0", "0", gives draft and hidden; AlterarProduto answers with the
        // product id.
        Assert.Equal(id.ToString(), conexao.AlterarProduto(id, sku, "Filtro novo", "0", "0", "d2", "c2", "11", "10", "", "", "", "", "4", "0.6",
            "10", "5", "4", "", "", "", "", "", "", "", "", "0", "5", "0", "1", "", "0", "Motor", "Pesada", "Agro", "Filtros"));
        StormsProduct p = api.wc.Product.Get(id).Result;
        Assert.Equal(new object[] { "Filtro novo", "draft", "hidden", 11m, 4, true }, new object[] { p.name, p.status, p.catalog_visibility, p.regular_price, p.stock_quantity, p.nao_cobrar_st });
        Assert.Equal("Agro", p.attributes[0].options.Single());

        // AlterarProduto2 takes no attribute arguments and answers with the product name.
        Assert.Equal("Filtro 2", conexao.AlterarProduto2(id, sku, "Filtro 2", "1", "1", "d3", "c3", "12", "11", "", "", "", "", "3", "0.6",
            "10", "5", "4", "", "", "", "", "", "http://img/z.png", "", "", "0", "5", "0", "0", "", "0"));
        p = api.wc.Product.Get(id).Result;
        Assert.Equal(new object[] { "publish", 12m, 3, "http://img/z.png" }, new object[] { p.status, p.regular_price, p.stock_quantity, p.images.Single().src });
        // A second call with an empty image argument keeps the image set earlier instead of
        // clearing it.
        Assert.Equal("Filtro 2", conexao.AlterarProduto2(id, sku, "Filtro 2", "1", "1", "d3", "c3", "12", "11", "", "", "", "", "3", "0.6",
            "10", "5", "4", "", "", "", "", "", "", "", "", "0", "5", "0", "0", "", "0"));
        Assert.Equal("http://img/z.png", api.wc.Product.Get(id).Result.images.Single().src);

        // Loja sem o atributo Segmento, e mais de duas tags.
        string tags = Novo("T") + ";" + Novo("T") + ";" + Novo("T");
        conexao.CriarTags(tags);
        // With Segmento deleted, AlterarProduto is expected to succeed anyway, and the three tags
        // must all be stored in the given order.
        api.wc.Attribute.Delete(api.wc.Attribute.GetAll().Result.First(x => x.name == "Segmento").id.Value).Wait();
        string r = conexao.AlterarProduto(id, sku, "Filtro novo", "0", "0", "d2", "c2", "11", "10", "", "", "", "", "4", "0.6",
            "10", "5", "4", "", "", "", "", "", "", "", "", "0", "5", "0", "1", tags, "0", "Motor", "Pesada", "Agro", "Filtros");
        // Segmento is added back before the asserts so that a failing assert doesn't leave the
        // shared store without it.
        api.wc.Attribute.Add(new ProductAttribute { name = "Segmento" }).Wait();
        Assert.Equal(id.ToString(), r);
        Assert.Equal(tags, string.Join(";", api.wc.Product.Get(id).Result.tags.Select(x => x.name)));
    }

    [Fact]
    public void GetProduct_E_GetProductId_AchamOProduto()
    {
        string sku = Novo("SKU");
        int? id = NovoProduto(sku).id;

        // GetProduct looks up by SKU and answers "True:Id=" plus the id; GetProductId takes the id
        // and answers with it.
        Assert.Equal("True:Id=" + id, conexao.GetProduct(sku));
        Assert.Equal(id.ToString(), conexao.GetProductId(id.ToString()));
    }

    [Fact]
    public void DeletarProduto_RemoveOProduto()
    {
        string sku = Novo("SKU");
        int? id = NovoProduto(sku).id;

        // A non-numeric id gives an error text rather than an exception; after a real delete,
        // GetProduct answers "False".
        Assert.StartsWith("Erro: ", conexao.DeletarProduto("abc"));
        Assert.Equal(id.ToString(), conexao.DeletarProduto(id.ToString()));
        Assert.Equal("False", conexao.GetProduct(sku));
    }

    [Fact]
    public void BloquearEDesbloquearProduto()
    {
        string sku = Novo("SKU");
        NovoProduto(sku);

        Assert.Equal("0", conexao.IsProdutoBloqueado(sku));
        // Blocking and unblocking answer with the SKU and the new flag, which IsProdutoBloqueado
        // reads back as "1" or "0".
        Assert.Equal(sku + ": 1", conexao.BloquearProduto(sku));
        Assert.Equal("1", conexao.IsProdutoBloqueado(sku));
        Assert.Equal(sku + ": 0", conexao.DesbloquearProduto(sku));
        Assert.Equal("0", conexao.IsProdutoBloqueado(sku));
    }

    [Fact]
    public void AtualizarEstoque_GravaAQuantidade()
    {
        string sku = Novo("SKU");
        NovoProduto(sku);

        Assert.Equal("7", conexao.GetQuantidadeEstoque(sku));
        Assert.Equal("3", conexao.AtualizarEstoque(sku, "3"));
        // An empty quantity is refused and leaves the stock at 3.
        Assert.StartsWith("Erro: ", conexao.AtualizarEstoque(sku, ""));
        Assert.Equal("3", conexao.GetQuantidadeEstoque(sku));
    }

    [Fact]
    public void AtualizarPreco_E_AtualizarFeatured()
    {
        string sku = Novo("SKU");
        int id = NovoProduto(sku).id.Value;

        // The answer echoes the given prices, while GetPreco formats them as decimals,
        // "20.0;18.0"; "yes" is expected to put the product on sale.
        Assert.Equal("20;18", conexao.AtualizarPreco(sku, "20", "18", "yes", "", ""));
        Assert.Equal("20.0;18.0", conexao.GetPreco(sku));
        Assert.True(api.wc.Product.Get(id).Result.on_sale);
        // An empty sale price comes back equal to the regular price, 15;15, and "no" ends the
        // sale; an empty regular price is an error.
        Assert.Equal("15;15", conexao.AtualizarPreco(sku, "15", "", "no", "", ""));
        Assert.StartsWith("Erro: ", conexao.AtualizarPreco(sku, "", "", "no", "", ""));
        Assert.Equal("15.0;15.0", conexao.AtualizarFeatured(sku, "1"));
        StormsProduct p = api.wc.Product.Get(id).Result;
        Assert.Equal(new bool?[] { true, false }, new[] { p.featured, p.on_sale });
    }

    [Fact]
    public void UploadImagemUrl_SubstituiELimpaAsImagens()
    {
        string sku = Novo("SKU");
        int id = NovoProduto(sku).id.Value;

        Assert.Equal(sku, conexao.UploadImagemUrl(sku, "http://img/1.png;http://img/2.png"));
        Assert.Equal(new[] { "http://img/1.png", "http://img/2.png" }, api.wc.Product.Get(id).Result.images.Select(x => x.src));
        // An empty list removes every image rather than leaving them as they are.
        Assert.Equal(sku, conexao.UploadImagemUrl(sku, ""));
        Assert.Empty(api.wc.Product.Get(id).Result.images);
    }

    [Fact]
    public void LoadImagemUrl_EnviaOArquivoAoS3()
    {
        string arquivo = Path.Combine(Path.GetTempPath(), Novo("foto") + ".png");
        File.WriteAllText(arquivo, "conteúdo da imagem");

        // The answer is the file name and the URL it was stored under, separated by '|'; reading
        // that URL must give back the written content.
        string[] r = conexao.loadImagemUrl(arquivo).Split('|');
        Assert.Equal(Path.GetFileName(arquivo), r[0]);
        Assert.Equal("conteúdo da imagem", new HttpClient().GetStringAsync(r[1]).Result);
    }

    [Fact]
    public void CriarCategoria_E_CriarTags()
    {
        // An empty parent id leaves the category at the top, so the store reports a null parent;
        // the answer is the new category's id.
        string pai = conexao.CriarCategoria(Novo("Motor"), "", "peças");
        string filha = conexao.CriarCategoria(Novo("Pistões"), pai, "");
        Assert.Null(api.wc.Category.Get(int.Parse(pai)).Result.parent);
        Assert.Equal(int.Parse(pai), api.wc.Category.Get(int.Parse(filha)).Result.parent);

        string existente = Novo("Tag"), nova = Novo("Tag");
        api.wc.Tag.Add(new ProductTag { name = existente }).Wait();
        Assert.Equal("TRUE", conexao.CriarTags(existente + ";" + nova));
        List<ProductTag> tags = api.wc.Tag.GetAll().Result;
        Assert.Single(tags, x => x.name == existente);
        Assert.Single(tags, x => x.name == nova);
    }

    [Fact]
    public void ServidorEPanicoDaLoja()
    {
        // Order matters: the store is disabled, checked, then enabled again, so later tests find
        // it enabled.
        Assert.Equal("online", conexao.IsServerAtivo());
        Assert.Equal("homologacao:v3", conexao.getApiAmbiente());
        Assert.Equal("disabled", conexao.DesabilitarEComm());
        Assert.Equal("disabled", conexao.isPanico());
        Assert.Equal("enabled", conexao.HabilitarEComm());
        Assert.Equal("enabled", conexao.isPanico());
    }

    [Fact]
    public void CarregarTabelaST_SubstituiATabela()
    {
        // Rows are separated by '|' and hold nine ';'-separated fields; a row with only three
        // fields gives an error.
        string[] primeira = conexao.carregarTabelaST("SP;RJ;18;12;40;4;50;2;A|SP;MG;18;12;40;4;50;2;A").Split(';');
        string[] segunda = conexao.carregarTabelaST("SP;PR;18;12;40;4;50;2;A|").Split(';');
        Assert.StartsWith("Erro: ", conexao.carregarTabelaST("SP;RJ;18"));

        // Field 3 counts the rows loaded, 2 then 1, since the empty piece after the trailing '|'
        // adds none; field 2 of the second answer is 2, the size of the first load. Field 2 of the
        // first answer is left unchecked because it depends on what the store held before.
        Assert.Equal(new[] { "true", "2" }, new[] { primeira[0], primeira[3] });
        Assert.Equal(new[] { "true", "2", "1" }, new[] { segunda[0], segunda[2], segunda[3] });
    }

    [Fact]
    public void Versoes()
    {
        Assert.Equal("21.01.28a.#1", conexao.getApiVersion());
        Assert.Equal("1.0.0", conexao.getApiVersionS3());
    }

    [Fact]
    public void ProdutoOuArquivoInexistente_Respondem()
    {
        string sku = Novo("NAO");

        // Each method has its own answer for an unknown SKU or file, down to letter case and the
        // double space after "Erro:", so the texts are compared exactly.
        Assert.Equal("False", conexao.GetProduct(sku));
        Assert.Equal("?", conexao.IsProdutoBloqueado(sku));
        Assert.Equal("Erro: Item não encontrado", conexao.GetQuantidadeEstoque(sku));
        Assert.Equal("Erro: Produto não encontrado", conexao.AtualizarEstoque(sku, "1"));
        Assert.Equal("Erro: Produto não Encontrado", conexao.AtualizarPreco(sku, "1", "", "no", "", ""));
        Assert.Equal("Erro: Produto não encontrado", conexao.AtualizarFeatured(sku, "1"));
        Assert.Equal("Erro: Item não encontrado", conexao.GetPreco(sku));
        Assert.StartsWith("Erro:  Upload images - ", conexao.UploadImagemUrl(sku, "http://img/x.png"));
        Assert.StartsWith("Erro: Envio Arquivo FTP:S3 - ", conexao.loadImagemUrl("/nao/existe/" + sku + ".png"));
    }
}
