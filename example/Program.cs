// The example: the host's part. `dotnet run --project example` starts the Menu scene and reads
// commands from standard input (see README).
using System;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        Host.Run(Console.In);
    }
}
