using System;
using System.Windows.Forms;
using Xunit.Runner.InProc.SystemConsole;

namespace QCImportWizard.Tests
{
    static class Program
    {
        /// <summary>
        /// Runs the tests. With "--linha", opens the wizard with this command line instead, presses
        /// Next and prints what the package step shows, for the command-line test.
        /// </summary>
        static int Main(string[] args)
        {
            int resultado = 0;
            if (args.Length > 0 && args[0] == "--linha")
            {
                Assistente.executa(2, a =>
                {
                    a.next();
                    Console.WriteLine(a.controle<TextBox>("txtPckFileName").Text + "|" + a.controle<Button>("btnSearchFileName").Enabled);
                });
            }
            else
            {
                resultado = ConsoleRunner.Run(args).GetAwaiter().GetResult();
            }
            // Mono can abort at shutdown while the runner's threads end; exiting here avoids that.
            Environment.Exit(resultado);
            return resultado;
        }
    }
}
