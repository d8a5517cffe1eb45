using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Exceptions;

namespace LormeDor.Front.DeliveryCheck.Example
{
    /// <summary>
    /// Does the host's part: hands the plug-in its context and delivery orders, takes the Z report
    /// when Enter is pressed, then unloads the plug-in.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var operations = new Operations();
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = operations;
            // One order a line: number;phone;status;expected delivery time (yyyy-MM-dd HH:mm).
            foreach (var fields in File.ReadAllLines(args[0]).Where(line => line.Trim() != "").Select(line => line.Split(';')))
            {
                operations.DeliveryOrders.Add(new DeliveryOrder
                {
                    Number = int.Parse(fields[0]),
                    Phone = fields[1],
                    DeliveryStatus = (DeliveryStatus)Enum.Parse(typeof(DeliveryStatus), fields[2]),
                    CreateTime = DateTime.Now,
                    ExpectedDeliverTime = DateTime.ParseExact(fields[3], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)
                });
            }

            var plugin = new DeliveryCheckPlugin();
            Console.ReadLine();
            try
            {
                foreach (var processor in operations.ChequeTaskProcessors)
                    processor.BeforeZReport(null, 0m, null, null);
                Console.WriteLine("Z report: the cash session is closed.");
            }
            catch (CafeSessionException ex)
            {
                Console.WriteLine("Z report refused: " + ex.Message);
            }
            plugin.Dispose();
        }
    }
}
