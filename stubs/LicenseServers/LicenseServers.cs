// Stand-ins for the two licence servers, both on 127.0.0.1 and both always refusing (a reply
// whose first byte is 1): the activation server, a SOAP service with the Activate operation
// (http://tempuri.org/, base64Binary in and out, document/literal), and the floating licence
// server, a WCF net.tcp service (SecurityMode.None). The program takes the ports from App.config.
using System;
using System.Configuration;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml;

namespace LicenseServers
{
  [ServiceContract(Name = "IActivationService")]
  public interface IActivationService
  {
    [OperationContract]
    byte[] Activate(byte[] request);
  }

  public sealed class FloatingLicenseService : IActivationService
  {
    public byte[] Activate(byte[] request)
    {
      return SoapActivationServer.Refusal;
    }

    /// <summary>Hosts the service at net.tcp://127.0.0.1:port/Activation.</summary>
    public static ServiceHost Start(int port)
    {
      ServiceHost host = new ServiceHost(typeof(FloatingLicenseService));
      host.AddServiceEndpoint(typeof(IActivationService), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + port + "/Activation");
      host.Open();
      return host;
    }
  }

  /// <summary>Answers SOAP Activate calls at http://127.0.0.1:port/.</summary>
  public sealed class SoapActivationServer : IDisposable
  {
    internal static readonly byte[] Refusal = { 1 };
    private const string Namespace = "http://tempuri.org/";
    private readonly HttpListener listener = new HttpListener();

    public SoapActivationServer(int port)
    {
      listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
      listener.Start();
      new Thread(Serve) { IsBackground = true }.Start();
    }

    private void Serve()
    {
      while (listener.IsListening)
      {
        HttpListenerContext context;
        try
        {
          context = listener.GetContext();
        }
        catch (HttpListenerException)
        {
          return;
        }
        XmlDocument request = new XmlDocument();
        XmlNamespaceManager names = new XmlNamespaceManager(request.NameTable);
        names.AddNamespace("t", Namespace);
        bool isActivate;
        try
        {
          request.Load(context.Request.InputStream);
          isActivate = request.SelectSingleNode("//t:Activate/t:license", names) != null;
        }
        catch (XmlException)
        {
          isActivate = false;
        }
        string body = isActivate
          ? "<ActivateResponse xmlns=\"" + Namespace + "\"><ActivateResult>" + Convert.ToBase64String(Refusal) + "</ActivateResult></ActivateResponse>"
          : "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>Unknown operation.</faultstring></soap:Fault>";
        byte[] reply = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
        context.Response.StatusCode = isActivate ? 200 : 500;
        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.OutputStream.Write(reply, 0, reply.Length);
        context.Response.Close();
      }
    }

    public void Dispose()
    {
      listener.Close();
    }
  }

  internal static class Program
  {
    private static void Main()
    {
      int soapPort = int.Parse(ConfigurationManager.AppSettings["SoapPort"]);
      int tcpPort = int.Parse(ConfigurationManager.AppSettings["TcpPort"]);
      using (new SoapActivationServer(soapPort))
      {
        ServiceHost host = FloatingLicenseService.Start(tcpPort);
        Console.WriteLine("Activation server: http://127.0.0.1:" + soapPort + "/  floating licence server: net.tcp://127.0.0.1:" + tcpPort + "/Activation");
        Console.WriteLine("Both refuse every request. Press Enter to stop.");
        Console.ReadLine();
        host.Close();
      }
    }
  }
}
