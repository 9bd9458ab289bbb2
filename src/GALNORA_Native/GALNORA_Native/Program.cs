using System;
using GALNORA;
using Xamarin.Forms;

namespace GALNORA_Native
{
    /// <summary>
    /// The host's part, as a MainActivity's LoadApplication(new App()): the console platform starts the app and shows its pages
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            new ConsolePlatform(Console.In, Console.Out).LoadApplication(new App());
        }
    }
}
