// Stand-in for the Kactus application server, for running and testing KBpDidepBD here, with no business logic:
// it serves the IKBpDidepWCF contract over the net.tcp framing (duplex session under TLS) on the loopback address,
// with a self-signed certificate for localhost that it keeps in the user's store and trusts as a root there.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Xml;
using KBpDidepBD.ServiceReference;

namespace KBpDidepWCF
{
    public static class Servidor
    {
        const string Ns = "http://kactus";
        const string Sujeto = "CN=localhost, O=KBpDidepWCF";
        static readonly BufferManager Buffers = BufferManager.CreateBufferManager(0, int.MaxValue);
        static readonly X509Certificate2 Certificado = BuscarCertificado();

        public static void Main(string[] args)
        {
            int puerto = Iniciar(args.Length > 0 ? int.Parse(args[0]) : 8090, args.Length > 1 ? int.Parse(args[1]) : 600);
            Console.WriteLine("KBpDidepWCF escuchando en net.tcp://127.0.0.1:" + puerto + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on the loopback address; a connection idle longer than pSegInactividad seconds is closed. Returns the port.
        /// </summary>
        public static int Iniciar(int pPuerto, int pSegInactividad)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, pPuerto);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    client.ReceiveTimeout = pSegInactividad * 1000;
                    new Thread(() => Atender(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        static void Atender(TcpClient client)
        {
            using (client)
            {
                BinaryReader reader = new BinaryReader(client.GetStream());
                BinaryWriter writer = new BinaryWriter(client.GetStream());
                MessageEncoder encoder = new BinaryMessageEncodingBindingElement().CreateMessageEncoderFactory().CreateSessionEncoder();
                Servicio servicio = new Servicio();
                try
                {
                    while (true)
                    {
                        switch (reader.ReadByte())
                        {
                            // Version, mode, via and known-encoding records are read and dropped
                            // without checks; WCF's net.tcp listener checks them and answers a
                            // mismatch with a fault record.
                            case 0x00:
                                reader.ReadBytes(2);
                                break;
                            case 0x01:
                            case 0x03:
                                reader.ReadByte();
                                break;
                            case 0x02:
                                reader.ReadBytes(reader.Read7BitEncodedInt());
                                break;
                            case 0x09:
                                reader.ReadBytes(reader.Read7BitEncodedInt());
                                writer.Write((byte)0x0A);
                                SslStream ssl = new SslStream(client.GetStream());
                                ssl.AuthenticateAsServer(Certificado);
                                reader = new BinaryReader(ssl);
                                writer = new BinaryWriter(ssl);
                                break;
                            case 0x0C:
                                if (!(reader.BaseStream is SslStream))
                                {
                                    return;
                                }
                                writer.Write((byte)0x0B);
                                break;
                            case 0x06:
                                Message request = encoder.ReadMessage(new ArraySegment<byte>(reader.ReadBytes(reader.Read7BitEncodedInt())), Buffers);
                                Message response = Responder(servicio, request);
                                response.Headers.RelatesTo = request.Headers.MessageId;
                                ArraySegment<byte> reply = encoder.WriteMessage(response, int.MaxValue, Buffers);
                                writer.Write((byte)0x06);
                                writer.Write7BitEncodedInt(reply.Count);
                                writer.Write(reply.Array, reply.Offset, reply.Count);
                                break;
                            case 0x07:
                                writer.Write((byte)0x07);
                                return;
                            default:
                                return;
                        }
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Sesión cerrada: " + exception.Message);
                }
            }
        }

        static Message Responder(Servicio servicio, Message request)
        {
            // An action that matches no operation makes First throw, which ends the whole session
            // through the catch in Atender; WCF instead answers that request with an
            // ActionNotSupported fault.
            MethodInfo method = typeof(IKBpDidepWCF).GetMethods().First(m => m.GetCustomAttribute<OperationContractAttribute>().Action == request.Headers.Action);
            string replyAction = method.GetCustomAttribute<OperationContractAttribute>().ReplyAction;
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            XmlDictionaryReader body = request.GetReaderAtBodyContents();
            body.ReadStartElement(method.Name, Ns);
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!parameters[i].IsOut)
                {
                    values[i] = Serializador(parameters[i].Name, parameters[i].ParameterType).ReadObject(body);
                }
            }
            Console.WriteLine(method.Name + "(" + string.Join(", ", values.Where((value, i) => !parameters[i].IsOut).Select(Texto)) + ")");

            object result;
            try
            {
                result = method.Invoke(servicio, values);
            }
            catch (TargetInvocationException exception)
            {
                // The fault reason carries the service's own exception message, which the tests
                // read back. By default, WCF hides that message behind a generic internal-error
                // reason unless exception details are turned on.
                return Message.CreateMessage(request.Version, new FaultCode("Receiver"), exception.InnerException.Message, replyAction);
            }

            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement(method.Name + "Response", Ns);
                if (method.ReturnType != typeof(void))
                {
                    Serializador(method.Name + "Result", method.ReturnType).WriteObject(writer, result);
                }
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (parameters[i].ParameterType.IsByRef)
                    {
                        Serializador(parameters[i].Name, parameters[i].ParameterType).WriteObject(writer, values[i]);
                    }
                }
                writer.WriteEndElement();
            }
            return Message.CreateMessage(request.Version, replyAction, XmlReader.Create(new StringReader(xml.ToString())));
        }

        /// <summary>
        /// The certificate kept in the user's store, or a new one, valid for a year, added there and to the user's trusted roots.
        /// </summary>
        static X509Certificate2 BuscarCertificado()
        {
            using (X509Store my = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            using (X509Store root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                my.Open(OpenFlags.ReadWrite);
                X509Certificate2 certificado = my.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, Sujeto, false)
                    .FirstOrDefault(c => c.HasPrivateKey && c.NotAfter > DateTime.Now.AddDays(1));
                if (certificado == null)
                {
                    CertificateRequest request = new CertificateRequest(Sujeto, RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    SubjectAlternativeNameBuilder nombres = new SubjectAlternativeNameBuilder();
                    nombres.AddDnsName("localhost");
                    request.CertificateExtensions.Add(nombres.Build());
                    certificado = request.CreateSelfSigned(DateTimeOffset.Now.AddMinutes(-5), DateTimeOffset.Now.AddYears(1));
                    my.Add(certificado);
                    root.Open(OpenFlags.ReadWrite);
                    root.Add(X509CertificateLoader.LoadCertificate(certificado.RawData));
                }
                return certificado;
            }
        }

        static DataContractSerializer Serializador(string name, Type type)
        {
            return new DataContractSerializer(type.IsByRef ? type.GetElementType() : type, name, Ns, new[] { typeof(object[]) });
        }

        static string Texto(object value)
        {
            return value is object[] items ? "[" + string.Join(", ", items.Select(Texto)) + "]" : Convert.ToString(value);
        }
    }
}
