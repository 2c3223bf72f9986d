/*
 * Uploads a local file to the S3-compatible bucket named in GestorEcomm.json and returns either
 * the object's key and public URL or the exception message. Nothing is thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.S3;
using Amazon.S3.Model;
using GestorEcomm;

namespace IntegracaoAmazon
{
    /// <summary>
    /// On success Chave and URLPublica are set and Erro stays null. On failure only Erro is set, so
    /// callers test Erro first.
    /// </summary>
    public class ObjetoCriado
    {
        public string Chave { get; set; }
        public string URLPublica { get; set; }
        public string Erro { get; set; }
    }

    public static class Integracao
    {
        public const string Version = "1.0.0";

        // Envia o arquivo ao bucket S3 da configuração; em caso de falha, Erro traz o motivo.
        public static ObjetoCriado enviarArquivo(string filePath)
        {
            try
            {
                Dictionary<string, string> config = Configuracao.Ler();
                // The key is the bare file name, so files with the same name from different
                // folders map to one key, and the later upload replaces the earlier object.
                string chave = Path.GetFileName(filePath);
                // ForcePathStyle keeps the bucket in the URL path, which is the layout URLPublica
                // rebuilds below.
                using (AmazonS3Client s3 = new AmazonS3Client(config["S3AccessKey"], config["S3SecretKey"], new AmazonS3Config { ServiceURL = config["S3ServiceUrl"], ForcePathStyle = true }))
                {
                    s3.PutObjectAsync(new PutObjectRequest
                    {
                        BucketName = config["S3Bucket"],
                        Key = chave,
                        FilePath = filePath,
                        CannedACL = S3CannedACL.PublicRead,
                        UseChunkEncoding = false
                    }).GetAwaiter().GetResult();
                }
                // With S3ServiceUrl "X/", bucket "b" and file "c:\d\a.pdf", TrimEnd drops the
                // trailing slash and the result is "X/b/a.pdf".
                return new ObjetoCriado { Chave = chave, URLPublica = config["S3ServiceUrl"].TrimEnd('/') + "/" + config["S3Bucket"] + "/" + chave };
            }
            catch (Exception ex)
            {
                // Reading the config sits inside the try as well, so a missing file, a missing
                // key, the upload or the network all end up as the message here.
                return new ObjetoCriado { Erro = ex.Message };
            }
        }
    }
}
