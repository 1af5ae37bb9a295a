/*
 * Drives one master port from discovery through I/O, and every call goes through Check, so each
 * step runs only after all earlier ones succeeded. The search fills parallel arrays, and the same
 * index i ties each MAC ID to its type and I/O lengths in both loops. The port must be active
 * before the search, and every device needs its device entry and connection before StartAllDevice.
 * Reads and writes come only after that, and Close ends the session.
 */
namespace PISOCANDNM_Example
{
    using System;
    using System.Linq;
    using PISOCANDNM_DotNET;

    /// <summary>
    /// Finds the master board, searches the bus on port 0, adds every device found with a Poll
    /// connection, writes the bytes given on the command line to each and reads each input back.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Never returns on failure: any result other than DNM_NoError prints the call name and raw
        /// code to standard error and ends the process with exit code 1.
        /// </summary>
        static void Check(string call, uint result)
        {
            if (result == DeviceNet.DNM_NoError) return;
            Console.Error.WriteLine(call + " failed with code " + result);
            Environment.Exit(1);
        }

        static int Main(string[] args)
        {
            byte total = 0;
            byte[] boardIDs = new byte[16], portNums = new byte[16];
            // The arrays hold up to 16 boards, total says how many entries were filled, and
            // portNums[i] is the port count of board i.
            Check("CANDNM_TotalPISOCANDNMBoard", DeviceNet.CANDNM_TotalPISOCANDNMBoard(ref total, boardIDs, portNums));
            if (total == 0) { Console.Error.WriteLine("No master board found"); return 1; }
            // Only the first board found and its port 0 are used, however many boards total
            // reports.
            byte board = boardIDs[0], port = 0;
            Console.WriteLine("Board " + board + ": " + portNums[0] + " ports");
            Check("CANDNM_Active", DeviceNet.CANDNM_Active(board, port));

            Check("CANDNM_SearchAllDevices", DeviceNet.CANDNM_SearchAllDevices(board, port));
            uint search;
            while ((search = DeviceNet.CANDNM_IsSearchOK(board, port)) == DeviceNet.DNMXS_NowScanning) System.Threading.Thread.Sleep(100);
            Check("CANDNM_IsSearchOK", search);
            ushort found = 0;
            // Sized 64 to hold one entry per possible MAC ID, and found says how many leading
            // entries are valid.
            byte[] macs = new byte[64], types = new byte[64];
            ushort[] inputLens = new ushort[64], outputLens = new ushort[64];
            Check("CANDNM_GetSearchedDevices", DeviceNet.CANDNM_GetSearchedDevices(board, port, ref found, macs, types, inputLens, outputLens));
            Console.WriteLine("Found " + found + " devices on port " + port);

            byte poll = (byte)DeviceNet.ConType.ConType_Poll;
            for (int i = 0; i < found; i++)
            {
                // Each device is added with EPR 100 and then given a Poll connection sized from
                // the lengths the search reported, with EPR 10.
                Check("CANDNM_AddDevice", DeviceNet.CANDNM_AddDevice(board, port, macs[i], 100));
                Check("CANDNM_AddIOConnection", DeviceNet.CANDNM_AddIOConnection(board, port, macs[i], poll, inputLens[i], outputLens[i], 10));
            }
            Check("CANDNM_StartAllDevice", DeviceNet.CANDNM_StartAllDevice(board, port));

            // Each argument must parse as a byte from 0 to 255, or byte.Parse throws before any
            // output is written, and no arguments give an empty array.
            byte[] bytes = args.Select(byte.Parse).ToArray();
            for (int i = 0; i < found; i++)
            {
                byte[] output = new byte[outputLens[i]], input = new byte[inputLens[i]];
                // The same argument bytes go to every device, cut to that device's output length
                // or followed by zeros; for example, arguments 1 2 3 with output length 2 send 1
                // 2.
                Array.Copy(bytes, output, Math.Min(bytes.Length, output.Length));
                Check("CANDNM_WriteOutputData", DeviceNet.CANDNM_WriteOutputData(board, port, macs[i], poll, outputLens[i], output));
                ushort length = 0;
                // length receives how many bytes were read, and only that prefix of input is
                // printed.
                Check("CANDNM_ReadInputData", DeviceNet.CANDNM_ReadInputData(board, port, macs[i], poll, ref length, input));
                Console.WriteLine("Device " + macs[i] + " (type " + types[i] + "): wrote " + string.Join(" ", output)
                                  + ", read " + string.Join(" ", input.Take(length)));
            }
            Check("CANDNM_Close", DeviceNet.CANDNM_Close(board, port));
            return 0;
        }
    }
}
