// Stand-in for the upload web service that the program's upload (src/CAnchorUploadWS.cs) posts
// to. It listens on a loopback address only, accepts the one account given on its command line,
// and prints the outcome of every request.

using System;
using System.IO;
using System.Net;
using System.Text;

namespace UploadServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 3 || string.IsNullOrEmpty(args[1]) || string.IsNullOrEmpty(args[2]))
            {
                PrintUsage();
                return 2;
            }

            string prefix = args[0].EndsWith("/", StringComparison.Ordinal) ? args[0] : args[0] + "/";
            Uri address;
            if (!Uri.TryCreate(prefix, UriKind.Absolute, out address) || address.Scheme != Uri.UriSchemeHttp
                || !address.IsLoopback || !string.IsNullOrEmpty(address.Query))
            {
                Console.Error.WriteLine("Not an http address on this machine's loopback: " + args[0]);
                PrintUsage();
                return 2;
            }

            UploadService service = new UploadService(args[1], args[2], address.AbsolutePath);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            try
            {
                listener.Start();
            }
            catch (HttpListenerException exc)
            {
                Console.Error.WriteLine("Cannot listen on " + prefix + ": " + exc.Message);
                return 1;
            }

            Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                listener.Stop();
            };
            Console.WriteLine("Upload service listening on " + prefix + " for account \"" + args[1]
                + "\". Base address for the program: " + prefix.TrimEnd('/') + ". Ctrl+C stops.");

            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (InvalidOperationException)
                {
                    break;
                }
                Serve(service, context);
            }
            listener.Close();
            Console.WriteLine("Stopped.");
            return 0;
        }

        private static void PrintUsage()
        {
            Console.Error.WriteLine("Usage: UploadServer <address> <loginName> <password>");
            Console.Error.WriteLine("  address    loopback http prefix to listen on, e.g. http://127.0.0.1:8090/");
            Console.Error.WriteLine("  loginName  the account /api/login accepts");
            Console.Error.WriteLine("  password   its password");
            Console.Error.WriteLine("Example: dotnet run --project stubs/UploadServer -- http://127.0.0.1:8090/ user pass");
        }

        private static void Serve(UploadService service, HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body = string.Empty;
            string outcome;
            Reply reply;
            try
            {
                if (request.HasEntityBody)
                {
                    // The program sends UTF-8 whatever the Content-Type says.
                    using (StreamReader reader = new StreamReader(request.InputStream, new UTF8Encoding(false)))
                    {
                        body = reader.ReadToEnd();
                    }
                }
                reply = service.Handle(request.HttpMethod, request.Url.AbsolutePath, request.ContentType,
                    request.Headers["token"], body, out outcome);
            }
            catch (Exception exc)
            {
                reply = new Reply(500, "500", "服务器内部错误，联系管理员", null);
                outcome = "failed: " + exc.Message;
            }

            Console.WriteLine(string.Format("{0:HH:mm:ss} {1} {2} -> {3} {4} | {5}", DateTime.Now,
                request.HttpMethod, request.Url.AbsolutePath, reply.Code, reply.Message, outcome));

            try
            {
                // One reply, one line: the program reads the reply line by line.
                byte[] bytes = new UTF8Encoding(false).GetBytes(reply.ToJsonLine());
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (HttpListenerException exc)
            {
                Console.WriteLine("  reply not delivered: " + exc.Message);
            }
            catch (IOException exc)
            {
                Console.WriteLine("  reply not delivered: " + exc.Message);
            }
        }
    }
}
