using System;
using System.Windows.Forms;

namespace UserAccountsManager
{
    static class Program
    {
        /* Začetek programa: odpre se glavno okno */
        [STAThread]
        static void Main()
        {
            Application.Run(new OknoGlavno());
        }
    }
}
