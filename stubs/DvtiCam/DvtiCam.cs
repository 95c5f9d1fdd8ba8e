// Stand-in for the receiving end of the DVTI camera-control program: prints what arrives on its pipe.
using System;
using System.IO;
using System.IO.Pipes;

namespace DvtiCam
{
    public static class Program
    {
        // Off Windows the add-in looks for this file in the current folder.
        private const string PIPE_FILE = @"\\.\pipe\DvtiOwEvents";

        public static void Main()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                File.WriteAllText(PIPE_FILE, "");
                Console.CancelKeyPress += (sender, e) => File.Delete(PIPE_FILE);
            }
            while (true)
            {
                using (var server = new NamedPipeServerStream("DvtiOwEvents", PipeDirection.In))
                {
                    server.WaitForConnection();
                    Console.Write(new StreamReader(server).ReadToEnd());
                }
            }
        }
    }
}
