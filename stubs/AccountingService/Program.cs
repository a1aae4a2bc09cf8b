// Stands in for the accounting service that the program registers documents with.
using System;
using System.Threading;

namespace OcrDocs.AccountingService
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Użycie: AccountingService.exe <port> <folder danych>");
                return 1;
            }
            AccountingServer server = new AccountingServer(args[1], int.Parse(args[0]));
            server.Start();
            Console.WriteLine("Usługa księgowa działa pod adresem http://127.0.0.1:{0}/ (dane: {1})", args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
