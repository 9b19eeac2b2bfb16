// Does the part of the Kactus Delphi client: creates KBpDidep, connects, logs in, then runs each line typed as SQL.
// Arguments: host, port, user, password.
using System;
using KBpDidepBD;

namespace Ejemplo
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            KBpDidep kbpDidep = new KBpDidep();
            kbpDidep.Set_Appserver(args[0], args[1]);
            // ProgramLogin returns 1 on failure, with the reason in txtError. The program then
            // exits with code 1 before any SQL runs.
            if (kbpDidep.ProgramLogin(new object[] { args[2], args[3] }, out object dataOut, out string txtError) == 1)
            {
                Console.WriteLine(txtError);
                return 1;
            }
            Console.WriteLine(kbpDidep.BuscarFechaServidor());
            string line;
            // Reads until end of input, where ReadLine gives null, and only then disposes the
            // connection.
            while ((line = Console.ReadLine()) != null)
            {
                int result = kbpDidep.EjecutarSQL(new object[] { line }, out object pDataOUT, out string pStError);
                Console.WriteLine(result + " [" + string.Join(", ", (object[])pDataOUT) + "] " + pStError);
            }
            kbpDidep.Dispose();
            return 0;
        }
    }
}
