/*
 * Supplies a fixed list of 40 Share items, using the Trading example's Share type, as an
 * observable collection. Items are added only once, in the constructor, so every new instance
 * starts with the same forty entries in the same order.
 */
using System.Collections.ObjectModel;
using Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.Trading;

namespace Cysavan.Wpf.Grid.Demo.Examples.WhyUs.DynamicSorting
{
    /// <summary>
    /// Deriving from ObservableCollection means later adds, removes and moves raise
    /// CollectionChanged for any bound view.
    /// </summary>
    internal class ShareCollection : ObservableCollection<Share>
    {
        public ShareCollection()
        {
            // These adds run inside the constructor, before any handler can subscribe, so no
            // CollectionChanged listener sees the initial items.
            this.CreateData();
        }

        private void CreateData()
        {
            // Entries are added in alphabetical order of their name, and that stays the
            // collection's order until something reorders it.
            this.Add(new Share("ACCOR", 22.96, 546));
            this.Add(new Share("AIR LIQUIDE", 84.99, 54));
            this.Add(new Share("ALCATEL-LUCENT", 2.087, 1032));
            this.Add(new Share("ALSTOM", 36.135, 1000));
            this.Add(new Share("ARCELORMITTAL", 22.81, 3645));
            this.Add(new Share("AXA", 12.695, 6532));
            this.Add(new Share("BNP PARIBAS ACT.A", 46.835, 650));
            this.Add(new Share("BOUYGUES", 30.785, 65));
            this.Add(new Share("CAP GEMINI", 36.275, 694));
            this.Add(new Share("CARREFOUR", 34.86, 368));
            this.Add(new Share("CREDIT AGRICOLE", 8.872, 3540));
            this.Add(new Share("DANONE", 45.365, 93));
            this.Add(new Share("DEXIA", 3.11, 1360));
            this.Add(new Share("EADS", 16.515, 1035));
            this.Add(new Share("EDF", 30.445, 650));
            this.Add(new Share("ESSILOR INTL.", 49.705, 469));
            this.Add(new Share("FRANCE TELECOM", 14.85, 65));
            this.Add(new Share("GDF SUEZ", 24.66, 87));
            this.Add(new Share("L'OREAL", 83.04, 981));
            this.Add(new Share("LAFARGE", 40.355, 64));
            this.Add(new Share("LAGARDERE S.C.A.", 25.735, 94));
            this.Add(new Share("LVMH", 89.03, 84));
            this.Add(new Share("MICHELIN", 58.3, 14));
            this.Add(new Share("PERNOD RICARD", 63.33, 5));
            this.Add(new Share("PEUGEOT", 23.435, 47));
            this.Add(new Share("PPR", 98.72, 36));
            this.Add(new Share("RENAULT", 33.42, 41));
            this.Add(new Share("SAINT GOBAIN", 31.455, 32));
            this.Add(new Share("SANOFI-AVENTIS", 48.25, 12));
            this.Add(new Share("SCHNEIDER ELECTRIC", 84.94, 43));
            this.Add(new Share("SOCIETE GENERALE", 35.97, 73));
            this.Add(new Share("STMICROELECTRONICS", 6.649, 184));
            this.Add(new Share("SUEZ ENVIRONNEMENT", 13.82, 73));
            this.Add(new Share("TECHNIP", 47.72, 6));
            this.Add(new Share("TOTAL", 38.09, 87));
            this.Add(new Share("UNIBAIL-RODAMCO", 135.55, 13));
            this.Add(new Share("VALLOUREC", 75.91, 64));
            this.Add(new Share("VEOLIA ENVIRON.", 19.42, 9));
            this.Add(new Share("VINCI", 35.005, 16));
            this.Add(new Share("VIVENDI", 17.285, 21));
        }
    }
}
