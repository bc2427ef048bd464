/*
 * Provides a script-callable web service where a taxpayer logs in against a per-database user
 * table and then, using the token returned at login, lists document sectionals and uploads files.
 * Login resolves the database, loads the user rows into m_users, checks the user through the
 * IsUserFound and IsPasswordValid properties (which read the shared m_request), and returns a
 * token signed with HMAC-SHA256 over the login ticks, database and user id. GetDataTipoDoc and
 * UploadFile keep no server session: each re-checks the token signature and its 30-minute age
 * through TicksInRange before doing any work. GetDataTipoDoc returns the sectional table as XML
 * with its schema, and UploadFile stores the first posted file under TransientStorage next to an
 * XML file of archiving data. Each web method returns its response object through that type's
 * conversion to string.
 */
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.EDM;
using ValroVex.OS;
using System;
using System.Data;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Web;
using System.Web.Hosting;
using System.Web.Services;

namespace DocPortalExt
{
	/// <summary>
	/// Login sets the instance fields m_request, m_recent and m_users, and the user-lookup
	/// properties read them, so those properties only give meaningful results after Login has
	/// assigned them.
	/// </summary>
	[WebService(Namespace = "http://services.example/DocContRx/2015/01")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[System.ComponentModel.ToolboxItem(false)]
	[System.Web.Script.Services.ScriptService]
	public class DocContRx : System.Web.Services.WebService
	{
		#region Const

		/// <summary>
		/// Token lifetime in minutes, counted from the ticks embedded at login; TicksInRange turns
		/// it into 30 × 60 × 10,000,000 = 18,000,000,000 ticks.
		/// </summary>
		private const int MINUTE_SESSION_VALID = 30;

		/// <summary>
		/// These are the column names read from user rows. They must match the column list selected
		/// in GetUsers, since the loaded rows carry only those columns.
		/// </summary>
		private const string CONTRIBUENTE_COD_DITTA = "ContribuenteCodDitta";
		private const string CONTRIBUENTE_COD_FISC = "ContribuenteCodFisc";
		private const string CONTRIBUENTE_DENOMINAZIONE = "ContribuenteDenominazione";
		private const string CONTRIBUENTE_PAR_IVA = "ContribuenteParIva";
		private const string PWD_REMOTE = "Pwd_Remote";

		// Chiave dell'applicazione con cui il login firma il token
		private static readonly byte[] TOKEN_KEY = Rnd.NextBytes(32);

		#endregion
		#region QUERY_ELETRONIC_DOCUMENT

		/// <summary>
		/// Lists a firm's sectionals that have an electronic sectional; GetDocuments fills {0} with
		/// the user id, with single quotes doubled. DISTINCT removes rows repeated by the join
		/// through FISCO_ANAG_SEZIO. The aliases match QUERY_PAPER_DOCUMENT, so both kinds produce
		/// the same table shape.
		/// </summary>
		private const string QUERY_ELETRONIC_DOCUMENT = @"
			SELECT DISTINCT
				FISCO_ANAGRAFICHE.ContribuenteCodDitta AS Cod_Ditta,
				FISCO_SEZIONALI.ID_TipoDoc AS Cod_Tipo_Doc,
				SYS_TIPO_DOC_F.DESCRIZIONE AS Tipo_Doc,
				FISCO_SEZIONALI.Sez_descr AS Descr_Sez,
				FISCO_SEZIONALI.Sez_elett AS Sezionale
			FROM
			(
				(
					FISCO_ANAGRAFICHE
					INNER JOIN FISCO_ANAG_SEZIO ON FISCO_ANAGRAFICHE.ContribuenteCodice = FISCO_ANAG_SEZIO.ID_Anag
				)
				INNER JOIN FISCO_SEZIONALI ON FISCO_ANAG_SEZIO.ID_Sezio = FISCO_SEZIONALI.IDRec
			)
			INNER JOIN SYS_TIPO_DOC_F ON FISCO_SEZIONALI.ID_TipoDoc = SYS_TIPO_DOC_F.ID_TIPODOC
			WHERE
				FISCO_ANAGRAFICHE.ContribuenteCodDitta = '{0}'
			AND NOT FISCO_SEZIONALI.Sez_elett IS NULL
			ORDER BY
				FISCO_SEZIONALI.ID_TipoDoc";

		#endregion
		#region QUERY_PAPER_DOCUMENT

		/// <summary>
		/// Uses the same joins and aliases as the electronic query, but Sezionale comes from
		/// Sez_carta and only rows with a paper sectional are kept.
		/// </summary>
		private const string QUERY_PAPER_DOCUMENT = @"
			SELECT DISTINCT
				FISCO_ANAGRAFICHE.ContribuenteCodDitta AS Cod_Ditta,
				FISCO_SEZIONALI.ID_TipoDoc AS Cod_Tipo_Doc,
				SYS_TIPO_DOC_F.DESCRIZIONE AS Tipo_Doc,
				FISCO_SEZIONALI.Sez_descr AS Descr_Sez,
				FISCO_SEZIONALI.Sez_carta AS Sezionale
			FROM
			(
				(
					FISCO_ANAGRAFICHE
					INNER JOIN FISCO_ANAG_SEZIO ON FISCO_ANAGRAFICHE.ContribuenteCodice = FISCO_ANAG_SEZIO.ID_Anag
				)
				INNER JOIN FISCO_SEZIONALI ON FISCO_ANAG_SEZIO.ID_Sezio = FISCO_SEZIONALI.IDRec
			)
			INNER JOIN SYS_TIPO_DOC_F ON FISCO_SEZIONALI.ID_TipoDoc = SYS_TIPO_DOC_F.ID_TIPODOC
			WHERE
				FISCO_ANAGRAFICHE.ContribuenteCodDitta = '{0}'
			AND NOT FISCO_SEZIONALI.Sez_carta IS NULL
			ORDER BY
				FISCO_SEZIONALI.ID_TipoDoc";

		#endregion

		#region Private Property

		/// <summary>
		/// Holds the request parsed by Login; IsPasswordValid and IsUserFound read IdUser and
		/// PwdUser from it, so it must be set before either is evaluated.
		/// </summary>
		private DocContRxLoginRequest m_request;
		private EDMRecent m_recent = null;
		/// <summary>
		/// Holds the user rows loaded by Login for the resolved database. GetUserById returns null
		/// while this is null, and Login disposes and clears it before returning.
		/// </summary>
		private Recordset m_users = null;
		/// <summary>
		/// Folder that receives uploaded files and their XML companions, resolved from the
		/// application root when the instance is created.
		/// </summary>
		private PathItem m_docfolder = HostingEnvironment.MapPath("~/TransientStorage/");

		#endregion
		#region IsPasswordValid

		/// <summary>
		/// True only when a user row exists and its Pwd_Remote matches the submitted password
		/// through EqualsCase; a missing user gives false.
		/// </summary>
		private bool IsPasswordValid
		{
			get
			{
				DataRow drUser = GetUserById(m_request.IdUser);
				bool valid = false;

				if (drUser != null)
				{
					string pwd = drUser.GetValue(PWD_REMOTE);

					if (pwd.EqualsCase(m_request.PwdUser)) valid = true;
				}

				return valid;
			}
		}

		#endregion
		#region IsUserEnabled

		private static bool IsUserEnabled
		{
			get
			{
				return true;
			}
		}

		#endregion
		#region IsUserFound

		/// <summary>
		/// Looks the user up in m_users. Login tests this before IsPasswordValid so that a missing
		/// user and a wrong password report different Esito codes.
		/// </summary>
		private bool IsUserFound
		{
			get
			{
				return GetUserById(m_request.IdUser) != null;
			}
		}

		#endregion

		#region GetDataTipoDoc

		/// <summary>
		/// Chiamare questa funzione per generare i dati di tipo documenti richieste per un determinato cliente
		/// Esempio per finire la pagina:
		/// await topxdata.methods.bridge('getdatatipodoc', { data: data }).then(function (ret)
		/// Dove 'data' e datarequest inizialmente generato in login.js
		/// E' obbligatorio passare l'esitodata per effettuare l'autenticazione
		/// </summary>
		/// <param name="data">viene passato DocContRxTipiDocRequest, il parametro esitodata deve contenere il token e l'idcliente, in questo modo può generare i dati richiesti per il cliente in questione</param>
		/// <returns>Serializzato DocContRxTipiDocResponse contenente TipiDoc</returns>
		[WebMethod]
		public string GetDataTipoDoc(string data)
		{
			// Esito is set only on failure; on success only TipiDoc is filled.
			DocContRxTipiDocResponse response = new DocContRxTipiDocResponse();

			if (data.IsNullOrEmpty())
				response.Esito = GetStringResult(DocContRxResult.DataIncorrect);
			else
			{
				// The string becomes a request through the request type's conversion; a null
				// result is reported as DataIncorrect, the same as empty input.
				DocContRxTipiDocRequest request = data;

				// A missing EsitoData, a bad signature or an expired token all stop here, before
				// any database access.
				if (request == null || request.EsitoData == null)
					response.Esito = GetStringResult(DocContRxResult.DataIncorrect);
				else if (!TicksInRange(request.EsitoData))
					response.Esito = GetStringResult(DocContRxResult.UserNotConnected);
				else
				{
					// Any TipoDoc value that is neither Eletronic nor Paper reaches the default
					// branch and yields DataIncorrect.
					switch ((TipoDocKind)request.TipoDoc.To(0))
					{
						case TipoDocKind.Eletronic:

							// GetDocuments returns an empty string when the database cannot be
							// resolved, so TipiDoc can be empty without an error Esito.
							response.TipiDoc = GetDocuments(request, TipoDocKind.Eletronic);
							break;

						case TipoDocKind.Paper:

							response.TipiDoc = GetDocuments(request, TipoDocKind.Paper);
							break;

						default:

							response.Esito = GetStringResult(DocContRxResult.DataIncorrect);
							break;
					}
				}
			}

			return response;
		}

		#endregion
		#region Login

		/// <summary>
		/// Login contribuente al portale esterno
		/// Chiamare questa funzione nel login.js con l'approprito namespace, esempio:
		/// LoginRequest request = new LoginRequest();
		/// request.Db = '123456';
		/// request.IdUser = 'CLI0135';
		/// request.PwdUser = pwd;
		/// await topxdata.methods.bridge('login', { data: request }).then(function (ret)
		/// Il protocollo xsd e completamente definito nel file DocContRx.xsd
		/// </summary>
		/// <param name="data">viene passato DocContRxLoginRequest, tutti i dati devono essere compilati</param>
		/// <returns>Serializzato DocContRxLoginResponse, vedere il file xsd per la spiegazione</returns>
		[WebMethod]
		public string Login(string data)
		{
			DocContRxLoginResponse response = new DocContRxLoginResponse();

			// Stored in the instance field because the IsUserFound and IsPasswordValid properties
			// read it instead of taking parameters.
			m_request = data;

			if (m_request == null)
				response.Esito = GetStringResult(DocContRxResult.DataIncorrect);
			else
			{
				// m_request.Db selects the recent database entry; GetUsers then opens the user
				// table with that entry's DbSeriale.
				m_recent = EDMCore.FindRecent(m_request.Db);

				if (m_recent == null)
					response.Esito = GetStringResult(DocContRxResult.DbNotFound);
				else
				{
					m_users = GetUsers(m_recent.DbSeriale);

					// The order of these checks decides which Esito is reported: disabled first,
					// then not found, then wrong password.
					if (!IsUserEnabled)
						response.Esito = GetStringResult(DocContRxResult.UserDisabled);
					else if (!IsUserFound)
						response.Esito = GetStringResult(DocContRxResult.UserNotFound);
					else if (!IsPasswordValid)
						response.Esito = GetStringResult(DocContRxResult.PasswordIncorrect);
					else
					{
						// The lookup is repeated here to read the display fields for the response.
						DataRow drUser = GetUserById(m_request.IdUser);

						// The token has the form "ticks.signature", where ticks is
						// DateTime.Now.Ticks as text. Clients send it back in EsitoData with Db
						// and IdUser, and those must be unchanged for TicksInRange to accept it.
						if (drUser != null)
							response.EsitoData = new DocContRxLoginResponseEsitoData()
							{
								Token = SignToken(System.DateTime.Now.Ticks.To(""), m_request.Db, m_request.IdUser),
								Db = m_request.Db,
								IdUser = m_request.IdUser,
								Denominazione = drUser.GetValue(CONTRIBUENTE_DENOMINAZIONE),
								CodFisc = drUser.GetValue(CONTRIBUENTE_COD_FISC),
								Piva = drUser.GetValue(CONTRIBUENTE_PAR_IVA)
							};
					}
				}
			}

			// Runs on every path, so the user table is not kept after the call whatever Esito was
			// set.
			Any.DisposeAndNull(ref m_users);

			return response;
		}

		#endregion
		#region UploadFile

		/// <summary>
		/// Funzione di upload file, viene ricevuto un allegato insieme al parametro 'data' (DocContRxSendFileRequest),
		/// il file viene salvato e accanto viene generato un file xml con i dati di archiviazione
		/// </summary>
		/// <returns>Serializzato DocContRxSendFileResponse</returns>
		[WebMethod]
		public string UploadFile()
		{
			DocContRxSendFileResponse response = new DocContRxSendFileResponse();
			// The request arrives as the form field "data" alongside the posted file, not as a
			// method parameter.
			string data = HttpContext.Current.Request["data"];

			if (data.IsNullOrEmpty())
			{
				response.Esito = GetStringResult(DocContRxResult.DataIncorrect);

				return response;
			}

			DocContRxSendFileRequest request = data;

			if (request == null || request.EsitoData == null)
			{
				response.Esito = GetStringResult(DocContRxResult.DataIncorrect);

				return response;
			}

			// Same token check as GetDataTipoDoc: the signature over ticks, Db and IdUser must
			// match, and the token must be younger than MINUTE_SESSION_VALID.
			if (!TicksInRange(request.EsitoData))
			{
				response.Esito = GetStringResult(DocContRxResult.UserNotConnected);

				return response;
			}

			// create turns false only on an exception, and xml is assigned only when a file was
			// posted; the finally block uses both to decide whether to write the XML companion.
			bool create = true;
			PathItem xml = "";
			PathItem file = "";

			try
			{
				using (Fault.ActionThrow())
				{
					HttpFileCollection files = HttpContext.Current.Request.Files;

					// Only the first posted file is stored; with no file nothing is written and
					// the response carries no error.
					if (files.Count > 0)
					{
						HttpPostedFile fileUploaded = files[0];

						using (Stream stream = fileUploaded.InputStream)
						using (MemoryStream ms = new MemoryStream())
						{
							stream.CopyTo(ms);

							// The base name is TCP_{IdUser}_{sequence}; for example, IdUser
							// CLI0135 gives TCP_CLI0135_ followed by the ticks and suffix from
							// GetSequence.
							PathItem pThisFile = m_docfolder.Append(new PathItem("TCP_{0}_{1}".With(request.EsitoData.IdUser, GetSequence())).Name());

							PathItem uploadedName = fileUploaded.FileName.To<PathItem>();

							// The data file takes the uploaded file's extension in lower case, so
							// "Scan.PDF" gives a pdf extension; the XML companion shares the base
							// name with an xml extension.
							file = pThisFile.NewExtension(uploadedName.Extension().ToLower(), false);
							xml = file.NewExtension("xml");

							using (FileStream outStream = new FileStream(file, FileMode.Create))
							{
								ms.WriteTo(outStream);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The exception message is returned to the client, while Esito stays unset.
				create = false;
				response.ExceptionMessage = ex.Message;

				ex.Catch();
			}
			finally
			{
				// The companion is written only when the copy succeeded; if writing it fails, the
				// data file is deleted so no upload is left without archiving data.
				if (create && request != null && xml.IsSet)
				{
					if (!WriteXml(request, xml))
					{
						response.Esito = GetStringResult(DocContRxResult.XmlFileNotCreate);

						file.DeleteFile(false);
					}
				}
			}

			return response;
		}

		#endregion

		#region Private method

		#region GetDocuments

		private static string GetDocuments(DocContRxTipiDocRequest request, TipoDocKind kind)
		{
			// The database is resolved from the Db value sent back in the token data, not from a
			// server session.
			Database db = request.EsitoData.Db.GetDbBySerial();

			if (db == null) return "";

			using (Recordset recordset = new Recordset(db))
			using (MemoryStream ms = new MemoryStream())
			using (StreamReader sr = new StreamReader(ms))
			{
				string queryDocType = "";

				switch (kind)
				{
					case TipoDocKind.Eletronic: queryDocType = QUERY_ELETRONIC_DOCUMENT; break;
					case TipoDocKind.Paper: queryDocType = QUERY_PAPER_DOCUMENT; break;
				}

				if (queryDocType == "") return "";

				// IdUser fills the ContribuenteCodDitta filter, and doubling single quotes keeps
				// the value inside the SQL literal: O'Neil becomes 'O''Neil'. A null id becomes an
				// empty filter value.
				recordset.Open(queryDocType.With((request.EsitoData.IdUser ?? "").Replace("'", "''")), false);
				// The table name becomes the row element name in the XML returned to the client.
				recordset.Table.TableName = "ClientTipoDoc";

				// WriteSchema puts the XSD before the rows so the client receives the column
				// types; the stream position is then reset so the reader starts from the
				// beginning.
				recordset.Table.WriteXml(ms, XmlWriteMode.WriteSchema);
				ms.Position = 0;

				return sr.ReadToEnd();
			}
		}

		#endregion
		#region GetStringResult

		private static string GetStringResult(DocContRxResult result)
		{
			return EnumStringAttribute.FirstStringOf(result);
		}

		#endregion
		#region GetSequence

		/// <summary>
		/// Restituisco una stringa univoca da usare nel nome del file
		/// </summary>
		private static string GetSequence()
		{
			// Joins the current tick count and Rnd.NextHexadecimal(4) with an underscore, so two
			// file names collide only if both parts repeat.
			return System.DateTime.Now.Ticks + "_" + Rnd.NextHexadecimal(4);
		}

		#endregion
		#region GetUserById

		private DataRow GetUserById(string id)
		{
			// A null m_users (before Login loads it, or after it is disposed) or an empty id
			// returns null without querying.
			if (m_users == null || id.IsNullOrEmpty()) return null;

			DataRow found = null;
			// Builds a DataTable.Select filter with quotes doubled, so O'Neil becomes
			// ContribuenteCodDitta='O''Neil'.
			string exp = "{0}='{1}'".With(CONTRIBUENTE_COD_DITTA, id.Replace("'", "''"));

			// Select runs inside Fault.Try; found stays null unless a row matched, and when codes
			// are duplicated only the first row is used.
			Fault.Try(() =>
			{
				DataRow[] drs = m_users.Table.Select(exp);

				if (drs != null && drs.Length > 0) found = drs[0];
			});

			return found;
		}

		#endregion
		#region GetUsers

		private static Recordset GetUsers(string serial)
		{
			Recordset recordset = null;

			try
			{
				using (Fault.ActionThrow())
				{
					Database db = serial.GetDbBySerial();

					// An unknown serial returns null, which later makes GetUserById report no
					// user.
					if (db == null) return null;

					recordset = new Recordset(db);

					// Loads every user of the database at once; GetUserById then finds users by
					// code in memory.
					recordset.Open(@"
				SELECT
					[ContribuenteCodDitta],
					[ContribuenteDenominazione],
					[ContribuenteCodFisc],
					[ContribuenteParIva],
					[Pwd_Remote]
				FROM
					[FISCO_ANAGRAFICHE]", false);
				}
			}
			catch (Exception e)
			{
				// On failure the exception goes to Catch, and the recordset, if already created,
				// is still returned.
				e.Catch();
			}

			return recordset;
		}

		#endregion
		#region TicksInRange

		private static bool TicksInRange(DocContRxLoginResponseEsitoData esito)
		{
			// The token has the form "ticks.base64". Base64 never contains '.', so the first part
			// is the ticks; a null token is treated as empty.
			string ticks = (esito.Token ?? "").Split('.')[0];
			TimeSpan tsToCheck = new TimeSpan(0, MINUTE_SESSION_VALID, 0);
			// For example, a token issued at tick T and checked 10 minutes later gives a delta of
			// 6,000,000,000, under the 18,000,000,000 limit, so it passes; at 31 minutes it fails.
			long delta = System.DateTime.Now.Ticks - ticks.To(0L);

			// The signature is recomputed from the token's own ticks and the supplied Db and
			// IdUser, so changing any of the three makes the comparison fail; a null token never
			// equals the returned string.
			return esito.Token == SignToken(ticks, esito.Db, esito.IdUser) && delta < tsToCheck.Ticks;
		}

		#endregion
		#region SignToken

		/// <summary>
		/// Token del login: l'ora del login firmata, insieme a database e utente, con la chiave dell'applicazione
		/// </summary>
		private static string SignToken(string ticks, string db, string idUser)
		{
			// The signed input is "ticks|db|idUser" in UTF-8. The ticks stay in clear text in the
			// result so TicksInRange can recover them, and only these three values are covered by
			// the signature.
			using (HMACSHA256 hmac = new HMACSHA256(TOKEN_KEY))
				return ticks + "." + Convert.ToBase64String(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(ticks + "|" + db + "|" + idUser)));
		}

		#endregion
		#region WriteXml

		private static bool WriteXml(DocContRxSendFileRequest data, PathItem path)
		{
			bool write = false;

			// A null request returns false, which makes UploadFile delete the data file.
			if (data == null) return false;

			try
			{
				using (Fault.ActionThrow())
				{
					System.DateTime now = System.DateTime.Now;

					// The parts are zero-padded, so month 3 becomes "03" and hour 7 becomes "07";
					// they are joined below into yyyyMMdd and HHmmss.
					string year = now.Year.ToString("D4");
					string month = now.Month.ToString("D2");
					string day = now.Day.ToString("D2");
					string hour = now.Hour.ToString("D2");
					string minute = now.Minute.ToString("D2");
					string second = now.Second.ToString("D2");

					// The firm data written below comes from the EsitoData the client sent back
					// after login.
					DocContRxLoginResponseEsitoData esito = data.EsitoData;

					// Text values pass through SecurityElement.Escape so characters such as & and
					// < become entities; the code, year and sectional values are inserted as
					// given.
					string fileContent = "" +
	"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "\n";
					fileContent += "" +
	"<DATI_FILE_ARCHIVIA>" + "\n";
					fileContent += "" +
	"    <CDEF_Ditta_Codice>{0}</CDEF_Ditta_Codice>".With(SecurityElement.Escape(esito.IdUser)) + "\n";
					fileContent += "" +
	"    <CDEF_Ditta_Denominazione>{0}</CDEF_Ditta_Denominazione>".With(SecurityElement.Escape(esito.Denominazione)) + "\n";
					fileContent += "" +
	"    <CDEF_Ditta_CF>{0}</CDEF_Ditta_CF>".With(SecurityElement.Escape(esito.CodFisc)) + "\n";
					fileContent += "" +
	"    <CDEF_Ditta_PIVA>{0}</CDEF_Ditta_PIVA>".With(SecurityElement.Escape(esito.Piva)) + "\n";
					fileContent += "" +
	"    <CDEF_Doc_Descrizione>{0}</CDEF_Doc_Descrizione>".With(SecurityElement.Escape(data.DocCodTypeDescr)) + "\n";
					fileContent += "" +
	"    <CDEF_Fiscale_Doc_Codice>{0}</CDEF_Fiscale_Doc_Codice>".With(data.DocCodType) + "\n";
					fileContent += "" +
	"    <CDEF_Fiscale_Periodo_Anno>{0}</CDEF_Fiscale_Periodo_Anno>".With(data.Year) + "\n";
					fileContent += "" +
	"    <CDEF_Doc_Serie>{0}</CDEF_Doc_Serie>".With(data.Sectional) + "\n";
					fileContent += "" +
	"    <CDEF_Doc_Numero>0</CDEF_Doc_Numero>" + "\n";
					fileContent += "" +
	"    <CDEF_Info_File>{0}</CDEF_Info_File>".With(SecurityElement.Escape(path.Name(true))) + "\n";
					fileContent += "" +
	"    <CDEF_Info_Data>{0}{1}{2}</CDEF_Info_Data>".With(year, month, day) + "\n";
					fileContent += "" +
	"    <CDEF_Info_Ora>{0}{1}{2}</CDEF_Info_Ora>".With(hour, minute, second) + "\n";
					fileContent += "" +
	"</DATI_FILE_ARCHIVIA>" + "\n";

					// File.CreateText writes UTF-8, which matches the XML declaration, and
					// replaces any existing file at path.
					using (StreamWriter sw = File.CreateText(path))
					{
						sw.Write(fileContent);
					}

					// Set only after the write completes, so any exception above makes the method
					// return false.
					write = true;
				}
			}
			catch (Exception e)
			{
				e.Catch();
			}

			return write;
		}

		#endregion

		#endregion
	}
}
