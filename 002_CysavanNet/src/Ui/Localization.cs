/*
 * Holds the user-interface captions as process-wide static strings, each starting with a Czech
 * default and exposed through a read/write property. The host can replace any text at startup or
 * later. Every reader shares these fields, so an assignment changes the caption for the whole
 * process.
 */
namespace Cysavan.Net.Ui
{
    public static class Localization
    {
        /// <summary>
        /// GroupBy, UnGroupBy, OrderAsc, OrderDesc and UnOrder hold a '{0}' placeholder, so they
        /// read as composite format strings. If such a text is formatted with one argument, a
        /// replacement without '{0}' drops that argument. A replacement that adds '{1}' would throw
        /// FormatException.
        /// </summary>
        private static string groupBy = "Seskupit podle '{0}'";
        private static string unGroupBy = "Zrušit seskupení podle '{0}'";
        private static string orderAsc = "Seřadit vzestupně podle '{0}'";
        private static string orderDesc = "Seřadit sestupně podle '{0}'";
        private static string unOrder = "Zrušit řazení podle '{0}'";
        private static string groupPanel = "Panel seskupení";
        private static string settings = "Nastavení";
        private static string orderCancel = "Zrušit řazení";
        private static string cancel = "Zrušit";
        private static string apply = "Použít";
        private static string all = "Vše";
        private static string unselectAll = "Zrušit výběr";
        private static string toggle = "Obrátit výběr";
        private static string selectAll = "Vybrat vše";
        private static string ok = "OK";
        private static string allColumns = "Všechny sloupce";
        private static string visibleColumns = "Aktivní sloupce";
        private static string columnConfiguration = "Nastavení sloupců";
        /// <summary>
        /// Grouping is a full sentence with no placeholder, unlike the short captions around it.
        /// </summary>
        private static string grouping = "Přetáhněte sem sloupec, podle kterého chcete seskupit data";
        private static string visible = "Výběr pouze z viditelných";

        /// <summary>
        /// Each property reads and writes its field directly, with no validation and no change
        /// notification, and null is accepted. Text a caller has already read is therefore not
        /// refreshed by a later assignment.
        /// </summary>
        public static string GroupBy { get => groupBy; set => groupBy = value; }
        public static string UnGroupBy { get => unGroupBy; set => unGroupBy = value; }
        public static string OrderAsc { get => orderAsc; set => orderAsc = value; }
        public static string OrderDesc { get => orderDesc; set => orderDesc = value; }
        public static string UnOrder { get => unOrder; set => unOrder = value; }
        public static string GroupPanel { get => groupPanel; set => groupPanel = value; }
        public static string Settings { get => settings; set => settings = value; }
        public static string OrderCancel { get => orderCancel; set => orderCancel = value; }
        public static string Cancel { get => cancel; set => cancel = value; }
        public static string Apply { get => apply; set => apply = value; }
        public static string All { get => all; set => all = value; }
        public static string UnselectAll { get => unselectAll; set => unselectAll = value; }
        public static string Toggle { get => toggle; set => toggle = value; }
        public static string SelectAll { get => selectAll; set => selectAll = value; }
        public static string Ok { get => ok; set => ok = value; }
        public static string AllColumns { get => allColumns; set => allColumns = value; }
        public static string VisibleColumns { get => visibleColumns; set => visibleColumns = value; }
        public static string ColumnConfiguration { get => columnConfiguration; set => columnConfiguration = value; }
        public static string Grouping { get => grouping; set => grouping = value; }
        public static string Visible { get => visible; set => visible = value; }
    }
}
