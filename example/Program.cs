// A parte do ERP: cria GestorEcomm.ConnectEcomm pelo nome, chama o método do primeiro argumento
// com os demais convertidos aos tipos dos parâmetros e escreve a resposta.
using System;
using System.Linq;
using System.Reflection;

Type tipo = Type.GetType("GestorEcomm.ConnectEcomm, GestorEcomm");
object conexao = Activator.CreateInstance(tipo);
MethodInfo metodo = tipo.GetMethod(args[0]);
object[] parametros = metodo.GetParameters().Select((p, i) => Convert.ChangeType(args[i + 1], p.ParameterType)).ToArray();
Console.WriteLine(metodo.Invoke(conexao, parametros));
