/*
 * Wraps one row of the "Archivio" table, exposing its columns as typed properties and managing the
 * archived files tied to that row. GetFilePath and its overloads find the main, secondary or PDF
 * file, first under the local document folder and then on the master volume, along with any
 * sibling "extra" files such as signatures. SetFile and SetExtraFile(s) only stage source paths in
 * private fields and flag the row as modified. PostUpdateFiles then copies the staged files into
 * the archive, backing up the files it replaces. It writes the new names and flags with a direct
 * UPDATE statement, and restores or discards the backups depending on the outcome.
 * ColumnDizionario pairs a dictionary record with its link record.
 */
using System;
using IO = System.IO;
using ValroVex.OS;
using ValroVex.Data;
using ValroVex.DB;
using System.Data;

namespace ValroVex.EDM
{
  #region Tabella "ARCHIVIO"

    /// <summary>
    /// Rappresenta un record della tabella "Archivio"
    /// </summary>
  public sealed class ArchivioRecord : CustomTabellaRecord<Archivio, ArchivioRecord>
    {
      #region Colonne

      /// <summary>
      /// Column names passed to GetValue/SetValue; several also become column names in the UPDATE
      /// statement built by PostUpdateFiles.
      /// </summary>
      public const string _Cod_fiscale_ = "Cod_fiscale";
      public const string _Trasmesso_Cod_ = "Trasmesso_Cod";
      public const string _Titolare_CF_ = "Titolare_CF";
      public const string _Cod_ = "Cod";
      public const string _Anno_ = "Anno";
      public const string _Cod_tipo_doc_f_ = "Cod_tipo_doc_f";
      public const string _Serie_Doc_ = "Serie_Doc";
      public const string _Num_Doc_ = "Num_Doc";
      //
      public const string _Archiviato_ = "Archiviato";
      public const string _Rifinitura_ = "Rifinitura";
      public const string _SYS_FILENAME_ = "SYS_FILENAME";
      public const string _SYS_ORIGINE_ = "SYS_ORIGINE";
      public const string _SYS_FILENAME2_ = "SYS_FILENAME2";
      public const string _SYS_DATA_ = "SYS_DATA";
      public const string _SYS_CLOCK_ = "SYS_CLOCK";
      public const string _SYS_UTENTE_ = "SYS_UTENTE";
      public const string _SYS_DISCO_ = "SYS_DISCO";
      public const string _SYS_MAST_ = "SYS_MAST";
      public const string _SYS_CONGELATO_ = "SYS_CONGELATO";
      public const string _SYS_CONG_DATA_ = "SYS_CONG_DATA";
      public const string _SYS_CONG_MOTIVO_ = "SYS_CONG_MOTIVO";
      public const string _SYS_CONG_UTENTE_ = "SYS_CONG_UTENTE";
      public const string _SYS_SICUR_ = "SYS_SICUR";
      public const string _SYS_REVISIONE_ = "SYS_REVISIONE";
      public const string _SYS_PATH_ORIGINE_ = "SYS_PATH_ORIGINE";
      public const string _SYS_PAGINE_ = "SYS_PAGINE";
      public const string _SYS_CROP_DESKEW_ = "SYS_CROP_DESKEW";
      public const string _SYS_IMG_FILTER_ = "SYS_IMG_FILTER";
      public const string _SYS_REC_SECRET_ = "SYS_REC_SECRET";
      public const string _SYS_REC_SEC_USER_ = "SYS_REC_SEC_USER";
      public const string _SYS_FIRMA_ = "SYS_FIRMA";
      public const string _SYS_FIRMA2_ = "SYS_FIRMA2";
      public const string _SYS_MARCA_ = "SYS_MARCA";
      public const string _SYS_MARCA2_ = "SYS_MARCA2";
      #endregion
      #region Generali
      /// <summary>
      /// Defaults for a new record: today's date with no time part, the current full user name and
      /// a fixed value for SysRecSecret. The base initialisation runs last, after these
      /// assignments.
      /// </summary>
      internal override void InitValues()
      {
        SysData    = DateTime.Now.Date;
        SysUtente  = Config.NomeUtenteCompleto;
        using (Fault.ActionNone(FaultSeverity.Information))
        {
          SysRecSecret = 1073741823;
        }
        base.InitValues();
      }

      #endregion
      #region Proprietà

      public ArchivioRecord() { }

      #region Chiave primaria

      /// <summary>[Colonna: Cod] (no espansione)</summary>
      public string Cod
      {
        get { return (string)GetValue(_Cod_); }
        set { SetValue(_Cod_, value); }
      }

      #endregion
      #region Aggiuntive

      /// <summary>[Colonna: Anno] (no espansione)</summary>
      public double Anno
      {
        get { return (double)GetValue(_Anno_); }
        set { SetValue(_Anno_, (double)value); }
      }

      /// <summary>[Colonna: Cod_tipo_doc_f] (no espansione)</summary>
      public double CodTipoDocF
      {
        get { return (double)GetValue(_Cod_tipo_doc_f_); }
        set { SetValue(_Cod_tipo_doc_f_, (double)value); }
      }

      /// <summary>[Colonna: Serie_Doc] (no espansione)</summary>
      public string SerieDoc
      {
        get { return (string)GetValue(_Serie_Doc_); }
        set { SetValue(_Serie_Doc_, value); }
      }

      /// <summary>[Colonna: Num_Doc] (no espansione)</summary>
      public double NumDoc
      {
        get { return (double)GetValue(_Num_Doc_); }
        set { SetValue(_Num_Doc_, (double)value); }
      }

      /// <summary>[Colonna: Archiviato] (no espansione)</summary>
      public bool Archiviato
      {
        get { return (bool)GetValue(_Archiviato_); }
        set { SetValue(_Archiviato_, value); }
      }

      /// <summary>[Colonna: Rifinitura] (no espansione)</summary>
      public bool Rifinitura
      {
        get { return (bool)GetValue(_Rifinitura_); }
        set { SetValue(_Rifinitura_, value); }
      }

      /// <summary>Nome del file archiviato (file principale)</summary>
      public string SysFilename
      {
        // The setter is private: only PostUpdateFiles assigns it, with the generated archive name
        // (record number plus the source's extensions), never the caller's original file name.
        get { return (string)GetValue(_SYS_FILENAME_); }
        private set { SetValue(_SYS_FILENAME_, value); }
      }

      /// <summary>Origine del file principale</summary>
      public string SysOrigine
      {
        // Written by SetOrigine, or by PostUpdateFiles when a main file is stored and this value
        // is still blank; GetFileExportName reads it to rebuild an export name.
        get { return (string)GetValue(_SYS_ORIGINE_); }
        private set { SetValue(_SYS_ORIGINE_, value); }
      }

      /// <summary>Nome del file secondario archiviato (file secondario)</summary>
      public string SysFilename2
      {
        get { return (string)GetValue(_SYS_FILENAME2_); }
        private set { SetValue(_SYS_FILENAME2_, value); }
      }

      /// <summary>Data di archiviazione</summary>
      public DateTime SysData
      {
        // Set only in InitValues, so it holds the creation date rather than the date of the latest
        // file update.
        get { return (DateTime)GetValue(_SYS_DATA_); }
        private set { SetValue(_SYS_DATA_, value); }
      }

      /// <summary>Ora di archiviazione</summary>
      public DateTime SysClock
      {
        get { return (DateTime)GetValue(_SYS_CLOCK_); }
        internal set { SetValue(_SYS_CLOCK_, value); }
      }

      /// <summary>Utente che ha archiviato il file</summary>
      public string SysUtente
      {
        // Set in InitValues and again by PostUpdateFiles each time a new main file is stored.
        get { return (string)GetValue(_SYS_UTENTE_); }
        private set { SetValue(_SYS_UTENTE_, value); }
      }

      /// <summary>Nome del disco di archiviazione</summary>
      public string SysDisco
      {
        // Volume name that GetFilePath passes to Volumi.GetVolume when it looks for the file on
        // the master copy.
        get { return (string)GetValue(_SYS_DISCO_); }
        internal set { SetValue(_SYS_DISCO_, value); }
      }

      /// <summary>[Imposta come copia master]</summary>
      public bool SysMast
      {
        // GetFilePath looks on the master volume only when this is true; otherwise the local
        // folder is the only place searched.
        get { return (bool)GetValue(_SYS_MAST_); }
        internal set { SetValue(_SYS_MAST_, value); }
      }

      /// <summary>[Imposta il file come congelato]</summary>
      public bool SysCongelato
      {
        get { return (bool)GetValue(_SYS_CONGELATO_); }
        internal set { SetValue(_SYS_CONGELATO_, value); }
      }

      /// <summary>Data congelamento del file</summary>
      public DateTime SysCongData
      {
        get { return (DateTime)GetValue(_SYS_CONG_DATA_); }
        internal set { SetValue(_SYS_CONG_DATA_, value); }
      }

      /// <summary>Motivo del congelamento</summary>
      public string SysCongMotivo
      {
        get { return (string)GetValue(_SYS_CONG_MOTIVO_); }
        internal set { SetValue(_SYS_CONG_MOTIVO_, value); }
      }

      /// <summary>Utente che ha congelato il file</summary>
      public string SysCongUtente
      {
        get { return (string)GetValue(_SYS_CONG_UTENTE_); }
        internal set { SetValue(_SYS_CONG_UTENTE_, value); }
      }

      /// <summary>Livello di sicurezza della firma digitale</summary>
      public int SysSicur
      {
        get { return (int)GetValue(_SYS_SICUR_); }
        internal set { SetValue(_SYS_SICUR_, value); }
      }

      public bool SysRevisione
      {
        get { return (bool)GetValue(_SYS_REVISIONE_); }
        internal set { SetValue(_SYS_REVISIONE_, value); }
      }

      public PathItem SysPathOrigine
      {
        get { return (PathItem)GetValue(_SYS_PATH_ORIGINE_); }
        internal set { SetValue(_SYS_PATH_ORIGINE_, value); }
      }

      /// <summary>Numero di pagine (file principale)</summary>
      public int SysPagine
      {
        get { return (int)GetValue(_SYS_PAGINE_); }
        internal set { SetValue(_SYS_PAGINE_, value); }
      }

      /// <summary>[Impostazione per crop e deskew (file principale)]</summary>
      public bool SysCropDeskew
      {
        get { return (bool)GetValue(_SYS_CROP_DESKEW_); }
        internal set { SetValue(_SYS_CROP_DESKEW_, value); }
      }

      /// <summary>[Impostazione per filtro colore (file principale)]</summary>
      public bool SysImgFilter
      {
        get { return (bool)GetValue(_SYS_IMG_FILTER_); }
        internal set { SetValue(_SYS_IMG_FILTER_, value); }
      }

      /// <summary>Segreto del record d'archivio</summary>
      public int SysRecSecret
      {
        // The value has no meaning stated here; InitValues gives it a fixed default.
        get { return (int)GetValue(_SYS_REC_SECRET_); }
        internal set { SetValue(_SYS_REC_SECRET_, value); }
      }

      /// <summary>Codice dell'utente che ha cifrato il file</summary>
      public int SysRecSecUser
      {
        get { return (int)GetValue(_SYS_REC_SEC_USER_); }
        internal set { SetValue(_SYS_REC_SEC_USER_, value); }
      }

      /// <summary>Indica se il file principale è firmato</summary>
      public bool SysFirma
      {
        // Within this class only PostUpdateFiles sets it, and only to true, when a signed extra
        // file is copied beside the main file.
        get { return (bool)GetValue(_SYS_FIRMA_); }
        internal set { SetValue(_SYS_FIRMA_, value); }
      }

      /// <summary>Indica se il file secondario è firmato</summary>
      public bool SysFirma2
      {
        get { return (bool)GetValue(_SYS_FIRMA2_); }
        internal set { SetValue(_SYS_FIRMA2_, value); }
      }

      /// <summary>Indica se il file principale è marcato</summary>
      public bool SysMarca
      {
        // Same pattern as SysFirma, but driven by the Timestamp flag of an extra file.
        get { return (bool)GetValue(_SYS_MARCA_); }
        internal set { SetValue(_SYS_MARCA_, value); }
      }

      /// <summary>Indica se il file secondario è marcato</summary>
      public bool SysMarca2
      {
        get { return (bool)GetValue(_SYS_MARCA2_); }
        internal set { SetValue(_SYS_MARCA2_, value); }
      }
      #endregion

      #endregion
      #region Metodi

      /// <summary>Cartella (virtuale o relativa) del file corrente</summary>
      private string DocFolder
      {
        // Groups records 500 to a folder, named with the eight-digit quotient. For example,
        // SysRecord 1234 gives 1234 / 500 = 2, so the folder is "00000002". A negative SysRecord
        // means the record is not yet in the archive and gives an empty folder.
        get
        {
          var r = String.Empty;
          int k = SysRecord;
          if (k >= 0)
            r = (k / 500).ToString("D8");
          return r;
        }
      }

      /// <summary>Ritorna il path di uno dei file archiviati</summary>
      public PathItem GetFilePath(ArchivioGetFile file, ArchivioFileType type, ArchivioGetFileLocation location = ArchivioGetFileLocation.Auto)
      {
        // Returns PathItem.Empty when there is no configuration, no name stored for the requested
        // file, or no file found; a non-empty result always points to an existing file.
        var r = PathItem.Empty;

        if (HasConfig)
        {
          var fileName  = SysFilename;
          var fileName2 = SysFilename2;
          string dest   = null;

          switch (file)
          {
            case ArchivioGetFile.File:
              dest = fileName;
              break;
            case ArchivioGetFile.File2:
              dest = fileName2;
              break;
            // Pdf picks whichever of the two stored names has a "pdf" extension, preferring the
            // main file. If neither does, dest stays null and the result is empty.
            case ArchivioGetFile.Pdf:
              if (PathHelper.ExtensionOf(fileName).EqualsNoCase("pdf"))
                dest = fileName;
              else
              if (PathHelper.ExtensionOf(fileName2).EqualsNoCase("pdf"))
                dest = fileName2;
              break;
          }

          if (!dest.IsNullOrEmpty(false))
          {
            // Auto tries local first and then the master; Local never looks at the master;
            // Mastered skips the local folder entirely.
            bool findOnMast = (location == ArchivioGetFileLocation.Mastered);
            bool localOnly  = (location == ArchivioGetFileLocation.Local);

            // Tenta di trovarlo in locale
            var path = (string)((PathItem)DocFolder).AppendTo(dest);
            // For Mastered, r is still Empty here, which is what sends the lookup straight to the
            // master branch below.
            if (!findOnMast)
              r = m_info.SysPathDocs.Append(path);
            
            if (findOnMast || (!r.FileExists() && !localOnly))
            {
              // In locale non c'è, tenta di trovarlo sul master
              if (SysMast)
              {
                // A missing volume or an unset volume path leaves r as it was, either the missing
                // local path or Empty, and the FileExists test below then clears it.
                var v = Volumi.GetVolume(Config, SysDisco);
                var p = (v != null ? v.GetPath(SysSeriale) : PathItem.Empty);
                if (p.IsSet)
                  r = p.Append(path);
              }
            }

            // Cerca il file associato al tipo richiesto
            if (!r.FileExists())
              r = PathItem.Empty;
            else
            if (r.IsSet && type != ArchivioFileType.Main)
            {
              // For a non-Main type, the found file is only the base. The result is the first
              // "<base>.<ext>" that exists, in the order given by Archivio.FileTypeExtensions; if
              // none exists, the result is Empty.
              var main = r;
              r = PathItem.Empty;
              foreach (var e in Archivio.FileTypeExtensions(type))
              {
                var t = main.AppendExtension(e);
                if (t.FileExists())
                {
                  r = t;
                  break;
                }
              }
            }
          }
        }

        return r;
      }

      /// <summary>Ritorna il path di uno dei file archiviati</summary>
      public PathItem GetFilePath(ArchivioGetFile file, ArchivioGetFileLocation location = ArchivioGetFileLocation.Auto)
      {
        // Shortcut for the Main file type, which returns the stored file itself rather than an
        // associated one.
        return GetFilePath(file, ArchivioFileType.Main, location);
      }

      /// <summary>Ritorna i path del file e dei suoi eventuali file extra</summary>
      public PathItemCollection GetFilesPath(ArchivioGetFile file, ArchivioGetFileLocation location = ArchivioGetFileLocation.Auto)
      {
        // An unresolved file gives an empty collection, not null, so callers can always iterate
        // the result.
        var r = new PathItemCollection();
        var p = GetFilePath(file, location);
        if (p.IsSet)
        {
          // The search pattern is the file name plus ".*" in the same folder. For example,
          // "00001234.pdf" yields "00001234.pdf.*" and so finds siblings such as
          // "00001234.pdf.p7m".
          r.Add(p);
          // name.ext.* trova anche name.ext stesso: solo i file extra
          foreach (var extra in p.RemoveName().Search(p.AppendExtension("*").Name(), PathKinds.Files))
            if (extra != p)
              r.Add(extra);
        }
        return r;
      }

      /// <summary>Ritorna i path del file principale e secondario inclusi gli eventuali file extra</summary>
      public PathItemCollection GetAllFilesPath(ArchivioGetFileLocation location = ArchivioGetFileLocation.Auto)
      {
        // Merges the results for the main and the secondary file; either part may be empty.
        return new PathItemCollection() { GetFilesPath(ArchivioGetFile.File, location), GetFilesPath(ArchivioGetFile.File2, location) };
      }

      /// <summary>Cancella tutti i file del record salvati in locale (file principale, secondario e firme collegate)</summary>
      public bool DeleteAllLocalFiles(bool forced = false)
      {
        // Any failure, including a deleted record or a file that cannot be removed, is passed to
        // Fault.Catch and reported as false. Files deleted before the failure stay deleted.
        bool r = true;
        try
        {
          using (Fault.ActionThrow(FaultSeverity.Warning))
          {
            _DeletedException();
            // Uses Local so that copies on the master volume are never touched.
            var files = GetAllFilesPath(ArchivioGetFileLocation.Local);
            foreach (var f in files)
              f.DeleteFile(forced);
          }
        }
        catch (Exception e)
        {
          r = false;
          Fault.Catch(e);
        }
        return r;
      }

      /// <summary>Ritorna il nome del file in corrispondenza all'esportazione</summary>
      public string GetFileExportName(PathItem file, ArchivioExportNameType type = ArchivioExportNameType.Complete)
      {
        // Returns an empty string when there is no configuration or no file; otherwise it starts
        // from the file's own name.
        var r = String.Empty;
        if (HasConfig && file.IsSet)
        {
          r = file.Name();
          switch (type)
          {
            // For example, DbSeriale "A", SysSeriale "B" and file "00001234.pdf" give
            // "A_B_00001234.pdf". The prefix keeps names from different archives and databases
            // apart.
            case ArchivioExportNameType.Complete:
              r = "{0}_{1}_{2}".With(Config.DbSeriale, SysSeriale, r);
              break;
            case ArchivioExportNameType.Origine:
              // Se è una copia ottiene il nome dell'origine
              var origine = (PathItem)SysOrigine;
              // The origin name is used only when its extensions match those of the stored main
              // file; otherwise the archive file name is kept unchanged.
              if (origine.Extensions().EqualsNoCase(PathHelper.ExtensionsOf(SysFilename)))
                r = ((PathItem)origine.Name(false)).NewExtensionFor(file.Extensions(), false);
              break;
          }
        }
        return r;
      }

      /// <summary>Ritorna il path predefinito per l'esportazione (da impostazioni:cartella esportazione)</summary>
      public PathItem GetDefaultExportPath(PathItem file, ArchivioExportNameType type = ArchivioExportNameType.Complete)
      {
        // Returns Empty without a configuration or file; the settings object is disposed right
        // after reading the export folder.
        var r = PathItem.Empty;
        if (HasConfig && file.IsSet)
        {
          using (Fault.ActionNone(FaultSeverity.Information))
          using (var s = Config.Settings)
            r = s.General.ExportPath.Append(GetFileExportName(file, type));
        }
        return r;
      }

      /// <summary>
      /// Esporta il file specificato nella cartella specificata.
      /// In caso di errore restituisce PathItem.Empty.
      /// </summary>
      public PathItem ExportFileTo(PathItem file, PathItem directory, ArchivioExportNameType type = ArchivioExportNameType.Complete, PathOverwrite overwrite = PathOverwrite.Allow)
      {
        // On success it returns the target path. On any error, including a missing directory or a
        // copy refused by the overwrite policy, it returns Empty and reports the error through
        // Fault.Catch.
        var r = PathItem.Empty;
        if (HasConfig && file.IsSet)
        {
          try
          {
            using (Fault.ActionThrow(FaultSeverity.Warning))
            {
              // Impone la destinazione
              if (!directory.IsSet)
                throw new ArgumentException("Cartella destinazione non specificata");

              // Crea il path di destinazione
              r = directory.Append(GetFileExportName(file, type));

              // Crea la cartella di destinazione
              directory.CreateDirectory();

              // Copia il file
              file.CopyFileTo(r, overwrite);
            }
          }
          catch (Exception e)
          {
            r = PathItem.Empty;
            Fault.Catch(e);
          }
        }
        return r;
      }

      /// <summary>[Imposta l'origine del file principale]</summary>
      public bool SetOrigine(string origine)
      {
        // Changes only the in-memory column; a deleted record makes it return false instead of
        // throwing.
        var r = true;
        try
        {
          using (Fault.ActionThrow(FaultSeverity.Warning))
          {
            _DeletedException();
            SysOrigine = origine;
          }
        }
        catch (Exception e)
        {
          r = false;
          Fault.Catch(e);
        }
        return r;
      }

      /// <summary>Ritorna se il path specificato rappresenta un file fantasma (senza nome)</summary>
      private bool IsFake(PathItem file)
      {
        // A path with an empty name stands for "clear this file". SetFile accepts it without an
        // existence check, and PostUpdateFiles backs up the old file without copying a new one.
        return file.Name(false).Length == 0;
      }

      /// <summary>Genera un'eccezione se il file non è specificato o non esiste</summary>
      private void FileNotExistsException(PathItem file)
      {
        // Also throws for an unset path, which fails FileExists. Callers test IsSet first when an
        // unset path is allowed.
        if (!file.FileExists())
          throw new IO.FileNotFoundException("Il file '{0}' non esiste".With(file));
      }

      /// <summary>[Imposta il file da archiviare]</summary>
      public bool SetFile(ArchivioSetFile file, PathItem source)
      {
        // Only stages the path; nothing is copied until PostUpdateFiles runs. Any error leaves the
        // previous staged value in place and returns false.
        var r = true;
        try
        {
          using (Fault.ActionThrow(FaultSeverity.Warning))
          {
            _DeletedException();

            // Verifica l'esistenza dei file
            if (source.IsSet && !IsFake(source))
              FileNotExistsException(source);

            // Every value other than File, not just File2, is treated as the secondary slot.
            if (file == ArchivioSetFile.File)
              m_file = source;
            else
              m_file2 = source;

            // Fa in modo che aggiorni il db anche se non ci sono modifiche alle proprietà (solo se il record è Unchanged)
            if (Row.RowState == DataRowState.Unchanged)
              Row.SetModified();
          }
        }
        catch (Exception e)
        {
          r = false;
          Fault.Catch(e);
        }
        return r;
      }

      /// <summary>[Imposta i file extra da archiviare con il file]</summary>
      public bool SetExtraFiles(ArchivioSetFile file, PathItemCollection source)
      {
        // Every set entry must exist; unset entries are skipped here and also skipped later when
        // copying. A null collection is allowed and means nothing to attach.
        var r = true;
        try
        {
          using (Fault.ActionThrow(FaultSeverity.Warning))
          {
            _DeletedException();

            // Verifica l'esistenza dei file
            if (source != null)
            {
              for (int _i = 0; _i < source.Count; _i++)
              {
                var s = source[_i];
                if (s.IsSet)
                  FileNotExistsException(s);
              }
            }

            // Replaces any previously staged collection for that slot rather than adding to it.
            if (file == ArchivioSetFile.File)
              m_extra = source;
            else
              m_extra2 = source;

            // Fa in modo che aggiorni il db anche se non ci sono modifiche alle proprietà (solo se il record è Unchanged)
            if (Row.RowState == DataRowState.Unchanged)
              Row.SetModified();
          }
        }
        catch (Exception e)
        {
          r = false;
          Fault.Catch(e);
        }
        return r;
      }

      /// <summary>[Imposta il file extra da archiviare con il file]</summary>
      public bool SetExtraFile(ArchivioSetFile file, PathItem source)
      {
        // An unset source gives a null collection, which PostUpdateFiles treats as no extra files
        // for that slot.
        PathItemCollection col = null;
        if (source.IsSet)
        {
          col = new PathItemCollection();
          col.Add(source);
        }
        return SetExtraFiles(file, col);
      }

      /// <summary>
      /// Applies the staged files to disk and to the database in one pass. The record must already
      /// have a non-negative SysRecord. On success it returns true and the replaced files are
      /// discarded; on failure it returns false, the new files are deleted and the replaced files
      /// are moved back. The staged fields are cleared in both cases.
      /// </summary>
      internal bool PostUpdateFiles()
      {
        var r = true;
        // Read before any property changes so that the row state can later be accepted or rejected
        // to match what happened.
        var wasUnchanged = (Row.RowState == DataRowState.Unchanged);
        var backupFolder = PathItem.Empty;
        // The lambda captures backupFolder by reference, so it uses the folder assigned further
        // down, including in the finally block.
        Func<PathItem, PathItem> _BackupName = _file => { return backupFolder.Append(_file.Name()); };
        var backupFiles = new PathItemCollection();
        var newFiles = new PathItemCollection();

        try
        {
          using (Fault.ActionThrow(FaultSeverity.Warning))
          {
            Fault.DebugInit();

            _DeletedException();
            var sr = SysRecord;
            if (sr < 0)
              throw new InvalidOperationException("Record non ancora nell'archivio");

            // File principale e secondario non possono avere la stessa estensione
            bool f1 = m_file.IsSet;
            bool f2 = m_file2.IsSet;
            if (f1 || f2)
            {
              // Compares the extension that each slot will have after the update, mixing staged
              // and already-stored names. For example, staging "scan.pdf" while SysFilename2 is
              // "00001234.PDF" throws, because the comparison ignores case.
              var e1 = PathHelper.ExtensionOf(f1 ? (string)m_file : SysFilename);
              var e2 = PathHelper.ExtensionOf(f2 ? (string)m_file2 : SysFilename2);
              if (e1.EqualsNoCase(e2))
                throw new InvalidOperationException("Non possono essere usati due file dello stesso tipo");
            }

            Fault.DebugMethod("Controllo tipi di file");

            var queryValues     = new ParamCollection(", ");
            // Every archive file of the record shares this stem, for example
            // <docs>\00000002\00001234, and only the extensions differ between them.
            var prefix          = m_info.SysPathDocs.Append(DocFolder).Append(sr.ToString("D8"));
            // A random hexadecimal extension gives each run its own backup folder next to the
            // stem, so two runs do not collide.
            backupFolder        = prefix.NewExtension(Rnd.NextHexadecimal(8)).AppendExtension("backup");

            Action<PathItem> _BackupFile = _file =>
                                       {
                                         if (_file.FileExists())
                                         {
                                           // A read-only file aborts the whole update before
                                           // anything is moved, so the rollback only deals with
                                           // files this run touched.
                                           if (_file.GetFileAttributes().HasFlag(IO.FileAttributes.ReadOnly))
                                             throw new InvalidOperationException("Il documento contiene uno o più file in sola lettura");

                                           backupFolder.CreateDirectory();
                                           // Each moved file is remembered by its original path so
                                           // that the finally block can move it back or delete the
                                           // backup copy.
                                           _file.MoveFileTo(_BackupName(_file), PathOverwrite.Forced);
                                           backupFiles.Add(_file);
                                         }
                                       };

            Action<PathItem, PathItem> _CopyFile = (_file, _target) =>
                                               {
                                                 // PathOverwrite.None relies on _BackupFile having
                                                 // moved any existing target out of the way first.
                                                 // Each copied target is recorded so that a failure
                                                 // can delete it.
                                                 _file.CopyFileTo(_target, PathOverwrite.None);
                                                 _target.SetFileAttributes(IO.FileAttributes.Normal);
                                                 newFiles.Add(_target);
                                               };

            Action<ArchivioGetFile> _BackupFiles = _file =>
                                                    {
                                                      // Backs up the stored file of the slot and all of
                                                      // its extra files, since any of them could be
                                                      // overwritten or left stale by the new files.
                                                      var extraFiles = GetFilesPath(_file, ArchivioGetFileLocation.Local);
                                                      foreach (var e in extraFiles)
                                                        _BackupFile(e);
                                                    };
            
            Func<PathItem, string, string> _UpdateFile = (_file, _column) =>
                                                          {
                                                            // The target keeps all of the source's extensions,
                                                            // so "scan.pdf" becomes "00001234.pdf". The new name
                                                            // is queued for the UPDATE and also returned for the
                                                            // in-memory column.
                                                            var _target = prefix.AppendExtension(_file.Extensions());
                                                            // Elimina/Prepara eventuale file precedente
                                                            _BackupFile(_target);
                                                            if (!IsFake(_file))
                                                              _CopyFile(_file, _target);
                                                            var name = _target.Name();
                                                            queryValues.Add(new QueryAssignment().SetDataValue(_column, name));
                                                            return name;
                                                          };

            // Runs after the main files are in place, because the extra files are named after the
            // file that now exists locally for that slot.
            Action<PathItemCollection, ArchivioGetFile> _Extra = (_extra, _file) =>
                                                                  {
                                                                    if (_extra != null)
                                                                    {
                                                                      // Legge se ci sono file associati alla firma
                                                                      bool isSigned = false;
                                                                      bool isMarked = false;

                                                                      // Il file di riferimento deve esistere in locale
                                                                      var actualFile = GetFilePath(_file, ArchivioGetFileLocation.Local);
                                                                      if (!actualFile.IsSet)
                                                                        throw new InvalidOperationException("Impossibile associare file extra senza un file principale");

                                                                      foreach (var f in _extra)
                                                                        if (f.IsSet)
                                                                        {
                                                                          // In caso firma+marcatura usa la doppia estensione
                                                                          var type = Archivio.FileType(f);
                                                                          var sign = type.HasFlag(ArchivioFileType.Sign);
                                                                          var time = type.HasFlag(ArchivioFileType.Timestamp);
                                                                          // A file that is both signed and timestamped keeps
                                                                          // its last two extensions, so both markers survive;
                                                                          // any other file keeps only its last extension. The
                                                                          // extension is lower-cased before being appended.
                                                                          var ext  = (sign && time ? f.Extensions(2) : f.Extension());
                                                                          var file = actualFile.AppendExtension(ext.ToLower());
                                                                          _BackupFile(file);
                                                                          _CopyFile(f, file);
                                                                          if (sign)
                                                                            isSigned = true;
                                                                          if (time)
                                                                            isMarked = true;
                                                                        }

                                                                      var main = (_file == ArchivioGetFile.File);
                                                                      // The flags are raised only when at least one extra
                                                                      // file of that kind was copied; they are never
                                                                      // lowered here.
                                                                      if (isSigned)
                                                                      {
                                                                        if (main) SysFirma  = true;
                                                                        else      SysFirma2 = true;
                                                                        queryValues.Add(new QueryAssignment().SetDataValue(main ? _SYS_FIRMA_ : _SYS_FIRMA2_, true));
                                                                      }
                                                                      if (isMarked)
                                                                      {
                                                                        if (main) SysMarca  = true;
                                                                        else      SysMarca2 = true;
                                                                        queryValues.Add(new QueryAssignment().SetDataValue(main ? _SYS_MARCA_ : _SYS_MARCA2_, true));
                                                                      }
                                                                    }
                                                                  };

            // Backups happen before any copy, so that an existing file with the target name has
            // already been moved away when copying begins.
            if (f1 || f2)
            {
              // Prepara eventuali file precedenti per backup
              if (f1) _BackupFiles(ArchivioGetFile.File);
              if (f2) _BackupFiles(ArchivioGetFile.File2);
              
              Fault.DebugMethod("Backup eventuali file precedenti");

              // Elabora file e file2
              if (f1) SysFilename  = _UpdateFile(m_file,  _SYS_FILENAME_);
              if (f2) SysFilename2 = _UpdateFile(m_file2, _SYS_FILENAME2_);

              Fault.DebugMethod("Copia e impostazione file");
            }

            // Each call does nothing when its collection is null, so the extra files can be
            // updated without a new main file.
            _Extra(m_extra,  ArchivioGetFile.File);
            _Extra(m_extra2, ArchivioGetFile.File2);

            Fault.DebugMethod("Copia eventuali file extra");

            // Modifica utente
            if (f1)
            {
              var user = Config.NomeUtenteCompleto;
              SysUtente = user;
              queryValues.Add(new QueryAssignment().SetDataValue(_SYS_UTENTE_, user));
              // Imposta origine
              var origine = m_file.Name();
              // Only fills a blank origin, so a value set earlier by SetOrigine or a previous
              // upload is kept.
              if (origine.Length > 0 && SysOrigine.ValidTrimmedString() == null)
              {
                SysOrigine = origine;
                queryValues.Add(new QueryAssignment().SetDataValue(_SYS_ORIGINE_, origine));
              }

              Fault.DebugMethod("Aggiornamento utente e origine");
            }

            // Aggiorna record
            if (queryValues.Count > 0)
            {
              var condition = new QueryWhere();
              condition.Expression.And(new QueryCondition().SetColumn(_SYS_RECORD_, QueryOperator.Equal, sr));
              var sql = "UPDATE {0} SET {1} {2}".With(Query.FormatName(m_info.SysSeriale), queryValues, condition);
              using (var c = new DatabaseConnection(Source.Database, DataAccess.Updatable))
                c.Execute(sql);

              Fault.DebugMethod("Aggiornamento record");
            }

            // Se il record non è modificato vuol dire che teoricamente non ci dovrebbe essere non solo nessuna modifica
            // nel database, ma nemmeno nel record stesso, quindi si dovrebbe ottenere anche il nuovo file aggiornato,
            // per questo motivo è necessario accettare le modifice in caso di un record non modificato.
            if (wasUnchanged)
              Row.AcceptChanges();
          }
        }
        catch (Exception e)
        {
          r = false;
          // Undoes the in-memory column changes only for a row that was Unchanged; a row with
          // pending edits keeps them.
          if (wasUnchanged)
            Row.RejectChanges();
          Fault.Catch(e);
        }
        finally
        {
          using (Fault.ActionNone(FaultSeverity.Information))
          {
            Fault.DebugInit();

            // Deleted before the backups are restored, so that a restored original is not removed
            // if it has the same name as a new file.
            if (!r)
            {
              // In caso di errore elimina i nuovi file messi. Se per caso riesce il backup potrebbero esistere file precedenti già ripristinati.
              foreach (var _f in newFiles)
                _f.DeleteFile(true);
              
              Fault.DebugMethod("Eliminazione file impostati");
            }

            // Ripristina eventuali file originali
            if (backupFiles.Count > 0)
            {
              foreach (var _file in backupFiles)
              {
                var _tmp = _BackupName(_file);
                // On success the backup copies are deleted. On failure each one is moved back over
                // its original path, and the backup folder is removed afterwards in both cases.
                if (r)
                  _tmp.DeleteFile();
                else // Ripristina i file precedenti
                  _tmp.MoveFileTo(_file, PathOverwrite.Allow);
              }
              backupFolder.DeleteDirectory();
              
              Fault.DebugMethod("Ripristino/eliminazione file precedenti");
            }

            // The staged values are cleared even on failure, so the caller has to stage the files
            // again before retrying.
            m_file     = PathItem.Empty;
            m_extra    = null;
            m_file2    = PathItem.Empty;
            m_extra2   = null;

            Fault.DebugMethod();
          }
        }

        return r;
      }
      
      #endregion
	  #region Campi

	  /// <summary>
	  /// Staged by SetFile/SetExtraFile(s) and consumed, then reset, by PostUpdateFiles. Empty or
	  /// null means nothing is staged for that slot.
	  /// </summary>
	  private PathItem m_file = PathItem.Empty;
      private PathItemCollection m_extra;
      private PathItem m_file2 = PathItem.Empty;
      private PathItemCollection m_extra2;

      #endregion
    }
  #endregion

  /// <summary>
  /// Holds a dictionary record together with its link record; either one may be null.
  /// </summary>
  public sealed class ColumnDizionario
  {
    internal ColumnDizionario(DbDizionarioRecord dp, DbDizionarioLinkRecord dl)
    {
      Params = dp;
      Link = dl;
    }

    public DbDizionarioRecord Params { get; private set; }
    public DbDizionarioLinkRecord Link { get; private set; }

    /// <summary>
    /// Returns a new pair made from each record's own Copy, with null kept as null, so the copy
    /// does not share record instances with the original.
    /// </summary>
    public ColumnDizionario Copy()
    {
      return new ColumnDizionario(
        (Params != null ? Params.Copy() : null),
        (Link != null ? Link.Copy() : null));
    }
  }
}
