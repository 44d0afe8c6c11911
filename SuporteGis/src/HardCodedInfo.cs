namespace SuporteGis {
    /// <summary>
    /// Fixed addresses that the program uses, read from its settings (App.config).
    /// </summary>
    static class HardCodedInfo {
        public static string UrlCheckGIS {
            get { return Properties.Settings.Default.UrlCheckGIS; }
        }
    }
}
