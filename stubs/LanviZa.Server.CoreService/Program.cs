// Stand-in for the LanviZa TV server's CoreService: hosts ITVEInteraction with a BasicHttpBinding where QuickEPG's
// IntranetUrl setting points for the server name "localhost".
namespace LanviZa.Server.CoreService
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using System.Threading;
    using LanviZa.Server.TVEInteractionLibrary.Interfaces;

    public static class Program
    {
        private const string Url = "http://localhost:4321/LanviZa.Server.CoreService/TVEInteractionService";

        public static void Main()
        {
            TVEInteractionService service = new TVEInteractionService(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "guide.txt")));
            ServiceHost host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(ITVEInteraction), new BasicHttpBinding(), Url);
            host.Open();
            Console.WriteLine("Listening on " + Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
