/*
 * Starts the app on an STA thread with visual styles and GDI text rendering, then runs the main
 * form until it closes.
 */
using System;
using System.Windows.Forms;

namespace Cysavan.Net.Grid.BasketViewer {
    static class Program {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main () {
            Application.EnableVisualStyles ();
            Application.SetCompatibleTextRenderingDefault (false);
            Application.Run (new Form1 ());
        }
    }
}
