/*
 * Data shapes for the Storms plugin: subclasses of the WooCommerce v3 product, order and customer
 * models add plugin fields and Brazilian billing data, and plain classes mirror the Storms
 * endpoint answers. Property names are the JSON keys as they stand, which is why they are
 * snake_case.
 */
using WooCommerceNET.WooCommerce.v3;

namespace WoocommerceSharpClient.Storms
{
    public class StormsProduct : Product
    {
        /// <summary>
        /// These flags are nullable, so a product read without them keeps null rather than 0 or
        /// false.
        /// </summary>
        public float? valor_ipi { get; set; }
        public bool? eh_importado { get; set; }
        public bool? nao_cobrar_st { get; set; }
        public string product_blocked { get; set; }
    }

    public class StormsOrder : Order
    {
        /// <summary>
        /// Typed as StormsBilling so that number, neighborhood, cpf, cnpj, ie and the other
        /// Brazilian fields are read and written with the order.
        /// </summary>
        public StormsBilling billing { get; set; }
        /// <summary>
        /// The pagseguro fields are all strings, including installments, so any numeric use must
        /// parse them first.
        /// </summary>
        public string pagseguro_payment_type { get; set; }
        public string pagseguro_payment_method { get; set; }
        public string pagseguro_installments { get; set; }
        public string pagseguro_transaction_id { get; set; }
        /// <summary>
        /// Has the same shape as one row of the table sent to the calculo-st endpoint.
        /// </summary>
        public CalculoST calculo_st { get; set; }
        /// <summary>
        /// The receipt number, series and key are kept as strings, as the order carries them.
        /// </summary>
        public string storms_wc_receipt_number { get; set; }
        public string storms_wc_receipt_serie { get; set; }
        public string storms_wc_receipt_key { get; set; }
    }

    public class StormsCustomer : Customer
    {
        public StormsBilling billing { get; set; }
    }

    // Cobrança brasileira dos pedidos e clientes
    public class StormsBilling
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string number { get; set; }
        public string neighborhood { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postcode { get; set; }
        public string phone { get; set; }
        public string cellphone { get; set; }
        public string cpf { get; set; }
        public string rg { get; set; }
        public string cnpj { get; set; }
        public string ie { get; set; }
        public string tipo_compra { get; set; }
        public string persontype { get; set; }
        public string is_contribuinte { get; set; }
    }

    /// <summary>
    /// Every rate, MVA and FCP value is a string, so number formatting stays with whoever fills the
    /// row. A list of these rows is sent as a whole table.
    /// </summary>
    public class CalculoST
    {
        public string UfOrigem { get; set; }
        public string UfDestino { get; set; }
        public string AliqInterna { get; set; }
        public string AliqInterestadual { get; set; }
        public string Mva { get; set; }
        public string AliqImportado { get; set; }
        public string MvaImportado { get; set; }
        public string Fcp { get; set; }
        public string Formula { get; set; }
    }

    public class CalculoSTResponse
    {
        /// <summary>
        /// old_count and new_count are the table row counts before and after the load.
        /// </summary>
        public bool load_status { get; set; }
        public string load_date { get; set; }
        public int old_count { get; set; }
        public int new_count { get; set; }
    }

    public class Loja
    {
        /// <summary>
        /// Holds only the store status text that the shop status, enable and disable routes return.
        /// </summary>
        public string shop_status { get; set; }
    }

    public class Ping
    {
        public string server_status { get; set; }
    }
}
