/*
 * Each test builds orders in the store through the shared WooCommerceAPIClient, then reads or
 * changes them through a ConnectEcomm made by reflection and compares its pipe-separated text
 * answers. CriarPedido first adds a customer and then an order tied to that customer, with billing
 * data different from the customer's, so each expected string shows which of the two a method
 * reports. Errors are not thrown but come back as text starting with "Erro: ".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GestorEcomm;
using WooCommerceNET.WooCommerce.v3;
using WoocommerceSharpClient;
using WoocommerceSharpClient.Storms;
using Xunit;

// Os pedidos chegam à loja pelo site: cada teste os põe no substituto da loja e os lê pelo ConnectEcomm.
public class PedidoTests
{
    /// <summary>
    /// xUnit makes a new PedidoTests for each test, so each test gets its own ConnectEcomm, while
    /// api is static and shared by all of them.
    /// </summary>
    private readonly ConnectEcomm conexao = (ConnectEcomm)Activator.CreateInstance(Type.GetType("GestorEcomm.ConnectEcomm, GestorEcomm"));
    private static readonly WooCommerceAPIClient api = new WooCommerceAPIClient();

    /// <summary>
    /// The documento prefix and telefone mark every document and phone field, so an answer shows
    /// whether it came from the customer or from the order billing; cellphone is the phone plus
    /// "9".
    /// </summary>
    private static StormsBilling Cobranca(string documento, string telefone) => new StormsBilling
    {
        first_name = "Ana", last_name = "Souza", address_1 = "Rua A", address_2 = "ap 2", number = "10", neighborhood = "Centro",
        city = "Campinas", state = "SP", postcode = "13000-000", phone = telefone, cellphone = telefone + "9",
        cpf = documento + "cpf", rg = documento + "rg", cnpj = documento + "cnpj", ie = documento + "ie",
        tipo_compra = "varejo", persontype = "1", is_contribuinte = "0"
    };

    private static OrderLineItem Item(string sku, string baseST) => new OrderLineItem
    {
        sku = sku, name = "Filtro " + sku, price = 49.5m, quantity = 2, total = 99m,
        meta_data = new List<OrderMeta> { new OrderMeta { key = "_reduced_stock", value = "2" }, new OrderMeta { key = "_base_st", value = baseST } }
    };

    private static StormsOrder CriarPedido(string status)
    {
        int? cliente = api.wc.Customer.Add(new StormsCustomer { email = "ana@exemplo.com.br", billing = Cobranca("cliente-", "1933") }).Result.id;
        return api.wc.Order.Add(new StormsOrder
        {
            status = status, customer_id = cliente, date_created = new DateTime(2026, 12, 10, 10, 0, 0), total = 120.50m,
            payment_method_title = "PagSeguro", customer_note = "sem troco", billing = Cobranca("pedido-", "1144"),
            shipping = new OrderShipping { company = "ACME" },
            shipping_lines = new List<OrderShippingLine> { new OrderShippingLine { method_title = "Sedex", total = 20m } },
            fee_lines = new List<OrderFeeLine> { new OrderFeeLine { name = "Taxa", total = 2.5m } },
            line_items = new List<OrderLineItem> { Item("SKU-A", "12.34"), Item("SKU-B", "5") },
            pagseguro_payment_type = "1", pagseguro_payment_method = "101", pagseguro_installments = "3", pagseguro_transaction_id = ProdutoTests.Novo("TX"),
            calculo_st = new CalculoST { AliqInterna = "18", AliqImportado = "4", AliqInterestadual = "12", Mva = "40" }
        }).Result;
    }

    /// <summary>
    /// Fields are joined by '|' between a leading and a trailing '#'; 20.0 is the shipping line
    /// total of 20m, Taxa|2.5 is the fee line, and 18|4|12|40 are the CalculoST rates in the order
    /// CriarPedido sets them.
    /// </summary>
    private static string Resposta(StormsOrder p, string documento, string telefone) =>
        "#" + p.id + "|" + p.date_created + "|" + p.customer_id + "|Ana Souza|Rua A|10|Campinas|SP|13000-000|Centro|ana@exemplo.com.br|" +
        documento + "cpf|" + documento + "rg|" + documento + "cnpj|" + documento + "ie|120.50|PagSeguro|sem troco|20.0|" + telefone + "|" + telefone + "9|Sedex|ACME|" +
        "varejo|1|1|101|3|" + p.pagseguro_transaction_id + "|18|4|12|40|Taxa|2.5|0|ap 2|#";

    [Fact]
    public void GetPedido_TrazCadaCampoNoSeuLugar()
    {
        StormsOrder p = CriarPedido("processing");

        // GetPedido reports the customer's documents and phones ("cliente-", "1933"), not those of
        // the order billing.
        Assert.Equal(Resposta(p, "cliente-", "1933"), conexao.GetPedido(p.id.ToString()));
    }

    [Fact]
    public void GetPedidosProcessing_TrazCadaPedidoEmProcessamentoUmaVez()
    {
        // Eleven orders exceed WooCommerce's default page of ten results, so all of them appear
        // only if more than one page is read; Assert.Single also fails if an order is listed
        // twice.
        List<StormsOrder> pedidos = Enumerable.Range(0, 11).Select(x => CriarPedido("processing")).ToList();
        StormsOrder concluido = CriarPedido("completed");

        string r = conexao.GetPedidosProcessing();
        foreach (StormsOrder p in pedidos)
        {
            // Unlike GetPedido, the list reports the order billing data ("pedido-", "1144").
            Assert.Single(Regex.Matches(r, Regex.Escape(Resposta(p, "pedido-", "1144"))));
        }
        Assert.DoesNotContain("#" + concluido.id + "|", r);
    }

    [Fact]
    public void GetItensPedido_TrazCadaItem()
    {
        StormsOrder p = CriarPedido("processing");
        // Once _base_st is gone from the second item, its field is empty before the '#'; the 99m
        // total is expected as 99.0.
        p.line_items[1].meta_data.RemoveAll(x => x.key == "_base_st");
        api.wc.Order.Update(p.id.Value, p).Wait();

        Assert.Equal("SKU-A|Filtro SKU-A|49.5|2|99.0|12.34|#SKU-B|Filtro SKU-B|49.5|2|99.0||#", conexao.GetItensPedido(p.id.ToString()));
    }

    [Fact]
    public void ChangePedidoStatus_GravaOStatus()
    {
        string id = CriarPedido("processing").id.ToString();

        Assert.Equal("processing", conexao.GetPedidoStatus(id));
        Assert.Equal("completed", conexao.ChangePedidoStatus(id, "completed"));
        Assert.Equal("completed", conexao.GetPedidoStatus(id));
    }

    [Fact]
    public void AtualizarRastreamento_GravaANotaFiscal()
    {
        int id = CriarPedido("completed").id.Value;

        // The three arguments land in storms_wc_receipt_number, storms_wc_receipt_serie and
        // storms_wc_receipt_key in that order, and the answer is the text "true".
        Assert.Equal("true", conexao.AtualizarRastreamento(id.ToString(), "123", "1", "3526"));
        StormsOrder p = api.wc.Order.Get(id).Result;
        Assert.Equal(new[] { "123", "1", "3526" }, new[] { p.storms_wc_receipt_number, p.storms_wc_receipt_serie, p.storms_wc_receipt_key });
    }

    [Fact]
    public void GetTransacao_TrazATransacaoDoPagSeguro()
    {
        StormsOrder p = CriarPedido("processing");

        Assert.Equal(p.pagseguro_transaction_id, conexao.GetTransacao(p.id.ToString()));
    }

    [Fact]
    public void PedidoInexistente_RespondeErro()
    {
        // The answer joins the wrapping exception's message, which quotes the store's "ID
        // inválido.", and the inner message after '/'.
        Assert.Equal("Erro: One or more errors occurred. (ID inválido.)/ID inválido.", conexao.GetPedido("999999"));
        Assert.StartsWith("Erro: ", conexao.GetPedidoStatus("999999"));
    }
}
