using System;


namespace ValroVex.Data
{
    // Parametri di chiamata del manipolatore eventi (per layout personalizzati)
    internal class RowsetMergerRowEventArgs : EventArgs
    {
        public RowsetMergerRowEventArgs(RowsetTaskRowEventArgs e)
        {
            Source = e.Row;
            Target = null; // Creazione automatica

            Action = RowsetAction.Overwrite;
        }

        // Record sorgente
        public System.Data.DataRow Source { get; private set; }

        // Record di destinazione (può non essere passato, viene creato in automatico)
        public System.Data.DataRow Target { get; set; }
        
        // Modalità di esecuzione
        public RowsetAction Action { get; set; }
    }
}
