// Stands in for a WooCommerce store running the Storms plugin: the REST API v3 (wp-json/wc/v3) and the Storms endpoints (wp-json/storms/v1), held in memory.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var app = WebApplication.Create(args);
// All data lives in process memory and is lost when the server stops, unlike a real store backed
// by its database.
var colecoes = new Dictionary<string, List<JsonObject>>();
JsonNode tabelaST = new JsonArray();
var shopStatus = "enabled";
var ultimoId = 0;

app.Map("/wp-json/{**rota}", async (HttpContext ctx, string rota) =>
{
    JsonNode? corpo = ctx.Request.HasJsonContentType() ? await ctx.Request.ReadFromJsonAsync<JsonNode>() : null;
    lock (colecoes)
    {
        return Responder(ctx, rota, corpo);
    }
});
app.Run();

IResult Responder(HttpContext ctx, string rota, JsonNode? corpo)
{
    switch (rota)
    {
        case "storms/v1/ping":
            return Json(new JsonObject { ["server_status"] = "online" });
        case "storms/v1/shop/status":
            return Json(new JsonObject { ["shop_status"] = shopStatus });
        case "storms/v1/shop/enable":
        case "storms/v1/shop/disable":
            shopStatus = rota.EndsWith("enable") ? "enabled" : "disabled";
            return Json(new JsonObject { ["shop_status"] = shopStatus });
        case "storms/v1/calculo-st":
            int antes = tabelaST.AsArray().Count;
            tabelaST = corpo!;
            return Json(new JsonObject { ["load_status"] = true, ["load_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["old_count"] = antes, ["new_count"] = tabelaST.AsArray().Count });
    }
    var bloqueio = Regex.Match(rota, "^storms/v1/products/(.+)/(block|unblock)$");
    if (bloqueio.Success)
    {
        var produto = Itens("products").FirstOrDefault(x => (string?)x["sku"] == bloqueio.Groups[1].Value);
        if (produto == null)
        {
            return Erro(404, "woocommerce_rest_product_invalid_sku", "SKU inválido.");
        }
        produto["product_blocked"] = bloqueio.Groups[2].Value == "block" ? "yes" : "no";
        return Json(produto);
    }
    var m = Regex.Match(rota, @"^(?:wc/v3|storms/v1)/(products/categories|products/tags|products/attributes|products|orders|customers)(?:/(\d+))?$");
    if (!m.Success)
    {
        return Erro(404, "rest_no_route", "Nenhuma rota corresponde à URL.");
    }
    var itens = Itens(m.Groups[1].Value);
    if (!m.Groups[2].Success)
    {
        if (ctx.Request.Method == "POST")
        {
            var novo = corpo!.AsObject();
            novo["id"] = ++ultimoId;
            if (m.Groups[1].Value is "products/categories" or "products/tags")
            {
                // The slug is only lowercased with spaces turned into hyphens, while WordPress
                // also strips accents and punctuation.
                novo["slug"] ??= ((string)novo["name"]!).ToLowerInvariant().Replace(' ', '-');
            }
            itens.Add(novo);
            return Json(novo, 201);
        }
        var query = ctx.Request.Query;
        // Every query key other than page and per_page filters by exact string match on the field
        // of that name, which WooCommerce does not do for arbitrary fields.
        var achados = itens.Where(x => query.All(q => q.Key is "page" or "per_page" || x[q.Key]?.ToString() == q.Value)).ToList();
        int porPagina = int.TryParse(query["per_page"], out var pp) ? pp : 10;
        int pagina = int.TryParse(query["page"], out var pg) ? pg : 1;
        ctx.Response.Headers["X-WP-Total"] = achados.Count.ToString();
        ctx.Response.Headers["X-WP-TotalPages"] = ((achados.Count + porPagina - 1) / porPagina).ToString();
        return Json(new JsonArray(achados.Skip((pagina - 1) * porPagina).Take(porPagina).Select(x => x.DeepClone()).ToArray()));
    }
    var item = itens.FirstOrDefault(x => (int?)x["id"] == int.Parse(m.Groups[2].Value));
    if (item == null)
    {
        return Erro(404, "woocommerce_rest_invalid_id", "ID inválido.");
    }
    if (ctx.Request.Method == "PUT")
    {
        foreach (var campo in corpo!.AsObject().ToList())
        {
            item[campo.Key] = campo.Value?.DeepClone();
        }
    }
    else if (ctx.Request.Method == "DELETE")
    {
        // DELETE removes the item at once and ignores force. WooCommerce trashes products unless
        // force=true is given and refuses to delete terms without it.
        itens.Remove(item);
    }
    return Json(item);
}

List<JsonObject> Itens(string colecao) => colecoes.TryGetValue(colecao, out var itens) ? itens : colecoes[colecao] = new List<JsonObject>();

IResult Json(JsonNode no, int status = 200) => Results.Text(no.ToJsonString(), "application/json", statusCode: status);

IResult Erro(int status, string codigo, string mensagem) => Json(new JsonObject { ["code"] = codigo, ["message"] = mensagem }, status);
