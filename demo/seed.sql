-- DocPortalExt demo installation: data for the tables of schema.sql (T-SQL, SQL Server dialect).
-- $(DEMO) stands for the absolute folder the demo installation is laid out in (the folder holding docs/):
-- the lay-out script replaces it before running this script. Identity columns are left out of the
-- INSERTs: on the fresh tables of schema.sql they number the rows 1, 2, 3... in the order written here.
-- Dates are written 'yyyy-MM-dd HH:mm:ss', as the code's query builder writes them.

-- Users (ID_UTENTE 1 = ADMIN, 2 = DEMO). Passwords in plain text: Utenti.InitDefaults stores
-- UtentiRecord.Admin with PASSWORD = 'ADMIN' as it is, and nothing in the code hashes PASSWORD.
INSERT INTO [UTENTI] ([UTENTE], [UTENTE_COMPLETO], [PASSWORD], [ADMIN], [SICUREZZA], [EMAIL], [SECRET_KEY], [SYS_WEB], [SYS_LASTVIEWUPD], [AIPA_COGNOME], [AIPA_NOME])
VALUES ('ADMIN', 'Amministratore Generale', 'ADMIN', 1, 1, 'admin@example.com', 1073741823, 1, '2025-01-01 00:00:00', NULL, NULL),
       ('DEMO', 'Mario Bianchi', 'demo', 0, 0, 'demo@example.com', 1073741823, 1, '2025-01-01 00:00:00', 'Bianchi', 'Mario')
GO
-- Permission profiles (ID_PERMESSO 1 = all rights, 2 = operator, 3 = read only)
INSERT INTO [PERMESSI] ([PERMESSO], [APRI_DB], [CREA_DB], [VARIA_DB], [CANCELLA_DB], [SBLOCCA_DB], [IMPORT_DB], [EXPORT_DB], [STAMPA_FILE], [CREA_REC], [VARIA_REC], [CANCELLA_REC], [STAMPA_REC])
VALUES ('Tutti i diritti', 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1),
       ('Operatore', 1, 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 1),
       ('Consultazione', 1, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 1)
GO
INSERT INTO [UTENTE_PERMESSI] ([ID_UTENTE], [ID_PERMESSO]) VALUES (1, 1), (2, 2), (2, 3)
GO
INSERT INTO [DB_PERMESSI] ([SYS_SERIALE], [ID_PERMESSO])
VALUES ('ARC00001', 1), ('ARC00002', 1), ('DOS00001', 1), ('ARC00001', 2), ('ARC00002', 3)
GO
INSERT INTO [SECRET_LEV] ([ID_SECRET_LEV], [SECRET_LEV]) VALUES (1, '< CHIAVE UNIVERSALE >')
GO

-- Area tree (ID_AREA 1..3; ID_PARENT 0 = root)
INSERT INTO [AREE] ([ID_PARENT], [AREA])
VALUES (0, 'Amministrazione'), (1, 'Fornitori'), (0, 'Documenti')
GO
-- Two archives and a dossier
INSERT INTO [DB_ELENCO] ([SYS_SERIALE], [ID_AREA], [ID_CLASSE], [ID_UTENTE], [CREAZIONE], [ARCHIVIO], [SYS_DOSSIER], [SYS_PATH_DOCS], [SYS_INDEX_DESCR], [SYS_WEB], [TIPO_ARCH], [ANNO])
VALUES ('ARC00001', 2, 0, 1, '2024-01-02 09:00:00', 'Fatture fornitori', 0, '$(DEMO)/docs/ARC00001', 'Documento', 1, 0, 2024),
       ('ARC00002', 3, 0, 1, '2024-01-02 09:05:00', 'Documenti generali', 0, '$(DEMO)/docs/ARC00002', 'Oggetto', 1, 0, 2024),
       ('DOS00001', 1, 0, 1, '2024-01-02 09:10:00', 'Pratiche clienti', 1, NULL, NULL, 1, 0, 2024)
GO
-- The administrator as CNIPA (digital preservation) user of the invoices archive
INSERT INTO [DB_ELENCO_UTENTI_CNIPA] ([SYS_SERIALE], [ID_UTENTE]) VALUES ('ARC00001', 1)
GO

-- Archive ARC00001: files under $(DEMO)/docs/ARC00001/00000000/<SYS_RECORD:D8>.<ext>
INSERT INTO [ARC00001] ([SYS_DESCR], [SYS_SERIALE], [SYS_FILENAME], [SYS_ORIGINE], [SYS_FILENAME2], [SYS_DATA], [SYS_CLOCK], [SYS_UTENTE], [SYS_PAGINE], [Cod], [Anno], [Cod_tipo_doc_f], [Descr_tipo_doc], [Serie_Doc], [Num_Doc], [Data_Doc], [Cod_fiscale], [Ragione_sociale], [Importo], [Archiviato])
VALUES ('2024 A 15', 'ARC00001', '00000001.pdf', 'fattura_15_2024.pdf', '00000001.txt', '2024-03-18 00:00:00', '2024-03-18 10:21:00', 'Amministratore Generale', 1, 'FATT-0001', 2024, 1, 'Fattura di acquisto', 'A', 15, '2024-03-15 00:00:00', '01234567890', 'Alfa Forniture S.r.l.', 1220.00, 1),
       ('2024 FE 102', 'ARC00001', '00000002.xml', 'IT09876543210_00102.xml', NULL, '2024-04-03 00:00:00', '2024-04-03 11:02:00', 'Amministratore Generale', 1, 'FATT-0002', 2024, 1, 'Fattura di acquisto', 'FE', 102, '2024-04-02 00:00:00', '09876543210', 'Beta Servizi S.n.c.', 610.00, 1),
       ('2024 A 7', 'ARC00001', '00000003.tif', 'scansione_nc_7.tif', NULL, '2024-05-13 00:00:00', '2024-05-13 15:40:00', 'Amministratore Generale', 2, 'FATT-0003', 2024, 2, 'Nota di credito', 'A', 7, '2024-05-10 00:00:00', 'RSSMRA80A01H501U', 'Rossi Mario', 150.00, 1),
       ('2024 A 21', 'ARC00001', '00000004.txt', 'note_consegna.txt', NULL, '2024-06-21 00:00:00', '2024-06-21 08:55:00', 'Amministratore Generale', 1, 'FATT-0004', 2024, 1, 'Fattura di acquisto', 'A', 21, '2024-06-20 00:00:00', '01234567890', 'Alfa Forniture S.r.l.', 85.40, 0),
       ('2025 A 3', 'ARC00001', '00000005.pdf', 'fattura_3_2025.pdf', NULL, '2025-01-15 00:00:00', '2025-01-15 09:30:00', 'Amministratore Generale', 1, 'FATT-0005', 2025, 1, 'Fattura di acquisto', 'A', 3, '2025-01-14 00:00:00', '09876543210', 'Beta Servizi S.n.c.', 2440.00, 0),
       ('2025 A 1', 'ARC00001', NULL, NULL, NULL, '2025-02-04 00:00:00', '2025-02-04 12:00:00', 'Amministratore Generale', 0, 'FATT-0006', 2025, 2, 'Nota di credito', 'A', 1, '2025-02-03 00:00:00', 'RSSMRA80A01H501U', 'Rossi Mario', 45.00, 0)
GO
-- Archive ARC00002: files under $(DEMO)/docs/ARC00002/00000000/<SYS_RECORD:D8>.<ext>
INSERT INTO [ARC00002] ([SYS_DESCR], [SYS_SERIALE], [SYS_FILENAME], [SYS_ORIGINE], [SYS_DATA], [SYS_CLOCK], [SYS_UTENTE], [SYS_PAGINE], [Cod], [Anno], [Num_Doc], [Data_Doc], [Oggetto], [Causale], [Descr_causale], [Cod_fiscale])
VALUES ('Verbale riunione di febbraio', 'ARC00002', '00000001.txt', 'verbale_febbraio.txt', '2024-02-02 00:00:00', '2024-02-02 16:10:00', 'Amministratore Generale', 1, 'DOC-0001', 2024, 1, '2024-02-01 00:00:00', 'Verbale riunione di febbraio', 'VERB', 'Verbale', NULL),
       ('Elenco fornitori', 'ARC00002', '00000002.xml', 'fornitori.xml', '2024-03-11 00:00:00', '2024-03-11 09:45:00', 'Amministratore Generale', 1, 'DOC-0002', 2024, 2, '2024-03-10 00:00:00', 'Elenco fornitori', 'ELEN', 'Elenco', NULL),
       ('Circolare orari estivi', 'ARC00002', '00000003.pdf', 'circolare_orari.pdf', '2024-09-30 00:00:00', '2024-09-30 14:20:00', 'Amministratore Generale', 1, 'DOC-0003', 2024, 3, '2024-09-30 00:00:00', 'Circolare orari estivi', 'CIRC', 'Circolare', NULL),
       ('Promemoria senza allegato', 'ARC00002', NULL, NULL, '2025-01-08 00:00:00', '2025-01-08 10:00:00', 'Amministratore Generale', 0, 'DOC-0004', 2025, 1, '2025-01-08 00:00:00', 'Promemoria senza allegato', 'PROM', 'Promemoria', NULL),
       ('Circolare interna n. 1', 'ARC00002', NULL, NULL, '2025-06-15 00:00:00', '2025-06-15 09:00:00', 'Amministratore Generale', 0, 'DOC-0005', 2025, 2, '2025-06-15 00:00:00', 'Circolare interna n. 1', 'CIRC', 'Circolare', '01234567890'),
       ('Circolare interna n. 2', 'ARC00002', NULL, NULL, '2025-07-16 00:00:00', '2025-07-16 09:00:00', 'Amministratore Generale', 0, 'DOC-0006', 2025, 3, '2025-07-16 00:00:00', 'Circolare interna n. 2', 'CIRC', 'Circolare', '01234567890'),
       ('Circolare interna n. 3', 'ARC00002', NULL, NULL, '2025-08-17 00:00:00', '2025-08-17 09:00:00', 'Amministratore Generale', 0, 'DOC-0007', 2025, 4, '2025-08-17 00:00:00', 'Circolare interna n. 3', 'CIRC', 'Circolare', '01234567890'),
       ('Circolare interna n. 4', 'ARC00002', NULL, NULL, '2025-09-18 00:00:00', '2025-09-18 09:00:00', 'Amministratore Generale', 0, 'DOC-0008', 2025, 5, '2025-09-18 00:00:00', 'Circolare interna n. 4', 'CIRC', 'Circolare', '01234567890'),
       ('Circolare interna n. 5', 'ARC00002', NULL, NULL, '2025-01-19 00:00:00', '2025-01-19 09:00:00', 'Amministratore Generale', 0, 'DOC-0009', 2025, 6, '2025-01-19 00:00:00', 'Circolare interna n. 5', 'CIRC', 'Circolare', '01234567890'),
       ('Circolare interna n. 6', 'ARC00002', NULL, NULL, '2025-02-10 00:00:00', '2025-02-10 09:00:00', 'Amministratore Generale', 0, 'DOC-0010', 2025, 7, '2025-02-10 00:00:00', 'Circolare interna n. 6', 'CIRC', 'Circolare', '01234567890'),
       ('Circolare interna n. 7', 'ARC00002', NULL, NULL, '2025-03-11 00:00:00', '2025-03-11 09:00:00', 'Amministratore Generale', 0, 'DOC-0011', 2025, 8, '2025-03-11 00:00:00', 'Circolare interna n. 7', 'CIRC', 'Circolare', '01234567890'),
       ('Circolare interna n. 8', 'ARC00002', NULL, NULL, '2025-04-12 00:00:00', '2025-04-12 09:00:00', 'Amministratore Generale', 0, 'DOC-0012', 2025, 9, '2025-04-12 00:00:00', 'Circolare interna n. 8', 'CIRC', 'Circolare', '01234567890')
GO
-- Invoice ARC00001/1 linked to the minutes ARC00002/1
INSERT INTO [DB_DOC_LINK] ([DB_PAR_SERIALE], [DB_PAR_RECORD], [DB_SON_SERIALE], [DB_SON_RECORD]) VALUES ('ARC00001', 1, 'ARC00002', 1)
GO

-- Dossier DOS00001: three folders (SYS_RECORD 1..3), the third one empty
INSERT INTO [DOS00001] ([SYS_DESCR], [SYS_SERIALE], [Cliente], [Anno])
VALUES ('Alfa Forniture S.r.l. 2024', 'DOS00001', 'Alfa Forniture S.r.l.', 2024),
       ('Rossi Mario 2024', 'DOS00001', 'Rossi Mario', 2024),
       ('Beta Servizi S.n.c. 2025', 'DOS00001', 'Beta Servizi S.n.c.', 2025)
GO
INSERT INTO [DB_DOSSIER_ASSOC] ([SYS_SERIALE_DOS], [SYS_SERIALE_ARC], [SUBDOSSIER_UPDATE], [SUBDOSSIER_CREATE])
VALUES ('DOS00001', 'ARC00001', 0, 0), ('DOS00001', 'ARC00002', 0, 0)
GO
INSERT INTO [DB_DOSSIER_LINK] ([SYS_DS_SERIALE], [SYS_DS_RECORD], [SYS_SERIALE], [SYS_RECORD])
VALUES ('DOS00001', 1, 'ARC00001', 1), ('DOS00001', 1, 'ARC00001', 4), ('DOS00001', 1, 'ARC00002', 1),
       ('DOS00001', 2, 'ARC00001', 3)
GO

-- Dictionaries: fiscal document types and taxpayers (fixed kinds) on ARC00001, a custom one on ARC00002
INSERT INTO [SYS_TIPO_DOC_F] ([ID_TIPODOC], [DESCRIZIONE], [RAGGRUPPAMENTO], [ID_TDOC_TRIB])
VALUES (1, 'Fattura di acquisto', 'Fatture', 1), (2, 'Nota di credito', 'Fatture', 2), (3, 'Fattura di vendita', 'Fatture', 1)
GO
INSERT INTO [SYS_REGISTRI] ([COD_REG], [DESCRIZIONE]) VALUES (1, 'Registro acquisti'), (2, 'Registro vendite')
GO
INSERT INTO [DIZ_CAUSALI] ([VALORE], [DESCRIZIONE])
VALUES ('VERB', 'Verbale'), ('ELEN', 'Elenco'), ('CIRC', 'Circolare'), ('PROM', 'Promemoria'), ('CONT', 'Contratto')
GO
INSERT INTO [DB_DIZIONARIO] ([ID_DIZIONARIO], [DIZIONARIO], [NOME_TABELLA])
VALUES ('TIPODOC', 'Tipi documento fiscale', 'SYS_TIPODOCF'),
       ('ANAG', 'Anagrafiche fiscali', 'SYS_ANAG'),
       ('CAUSALI', 'Causali documento', 'DIZ_CAUSALI')
GO
INSERT INTO [DB_DIZIONARIO_LINK] ([SYS_SERIALE], [ID_DIZIONARIO], [FIELD], [FIELD_TO_FIND], [FIELD_COMPILE_VAL], [FIELD_COMPILE_DES])
VALUES ('ARC00001', 'TIPODOC', 'Cod_tipo_doc_f', 'ID_TIPODOC', NULL, NULL),
       ('ARC00001', 'TIPODOC', 'Descr_tipo_doc', 'DESCRIZIONE', NULL, NULL),
       ('ARC00001', 'ANAG', 'Cod_fiscale', 'ContribuenteCodFisc', NULL, NULL),
       ('ARC00001', 'ANAG', 'Ragione_sociale', 'ContribuenteDenominazione', NULL, NULL),
       ('ARC00002', 'CAUSALI', 'Causale', 'VALORE', 'Causale', 'Descr_causale')
GO

-- Taxpayers (ContribuenteCodice 1..4) for the SYS_ANAG dictionary and the DocContRx service:
-- DocContRx logs in with ContribuenteCodDitta and Pwd_Remote; the fourth is deactivated.
INSERT INTO [FISCO_ANAGRAFICHE] ([ContribuenteCodDitta], [ContribuentePersonaFisica], [ContribuenteSocCapitali], [ContribuenteDenominazione], [ContribuenteCognome], [ContribuenteNome], [ContribuenteNascitaData], [ContribuenteParIva], [ContribuenteCodFisc], [ContribuenteSesso], [ContribuenteSedeLegIndirizzo], [ContribuenteSedeLegNumCivico], [ContribuenteSedeLegCAP], [ContribuenteSedeLegComune], [ContribuenteSedeLegProvincia], [ContribuenteEMailPEC], [RappresentanteCognome], [RappresentanteNome], [AnagraficaDisattivata], [CodTrasmInt], [Pwd_Remote])
VALUES ('CLI0135', 'N', 'S', 'Alfa Forniture S.r.l.', NULL, NULL, NULL, '01234567890', '01234567890', NULL, 'Via Roma', '10', '20121', 'Milano', 'MI', 'alfa@pec.example.com', 'Verdi', 'Luca', 'N', 1, 'alfa2024'),
       ('CLI0136', 'N', 'N', 'Beta Servizi S.n.c.', NULL, NULL, NULL, '09876543210', '09876543210', NULL, 'Corso Francia', '5', '10138', 'Torino', 'TO', 'beta@pec.example.com', 'Neri', 'Anna', 'N', 1, 'beta2024'),
       ('CLI0137', 'S', 'N', 'Rossi Mario', 'Rossi', 'Mario', '1980-01-01 00:00:00', NULL, 'RSSMRA80A01H501U', 'M', 'Via Appia', '100', '00179', 'Roma', 'RM', NULL, NULL, NULL, 'N', 1, 'rossi2024'),
       ('CLI0138', 'N', 'S', 'Gamma Cessata S.p.A.', NULL, NULL, NULL, '11223344556', '11223344556', NULL, 'Via Garibaldi', '1', '40121', 'Bologna', 'BO', NULL, NULL, NULL, 'S', 1, NULL)
GO
INSERT INTO [FISCO_SEZIONALI] ([ID_TipoDoc], [Sez_descr], [Sez_elett], [Sez_carta])
VALUES (1, 'Fatture di acquisto', '1', '3'), (2, 'Note di credito', '2', '3'), (3, 'Fatture di vendita', NULL, '4')
GO
INSERT INTO [FISCO_ANAG_SEZIO] ([ID_Anag], [ID_Sezio]) VALUES (1, 1), (1, 2), (2, 1), (2, 3), (3, 1)
GO

-- A few log rows (descriptions as SysLogDescrizione in EDMConstant.cs)
INSERT INTO [SYS_LOG] ([DATA], [HOST], [UTENTE], [DESCRIZIONE], [SERIALE], [RECORD], [FILENAME])
VALUES ('2025-03-03 09:12:00', '127.0.0.1', 'ADMIN', 'Accesso utente', NULL, -1, NULL),
       ('2025-03-03 09:13:10', '127.0.0.1', 'ADMIN', 'Apertura archivio', 'ARC00001', -1, NULL),
       ('2025-03-03 09:13:40', '127.0.0.1', 'ADMIN', 'Visualizzazione documento', 'ARC00001', 1, '00000001.pdf'),
       ('2025-03-03 09:15:02', '127.0.0.1', 'ADMIN', 'Download documento', 'ARC00001', 3, '00000003.tif'),
       ('2025-03-04 17:40:00', '127.0.0.1', 'DEMO', 'Accesso fallito', NULL, -1, NULL)
GO
