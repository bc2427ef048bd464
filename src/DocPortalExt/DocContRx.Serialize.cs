using ValroVex;
using System;
using System.Xml.Serialization;

namespace DocPortalExt
{
	#region Login

	/// <summary>
	/// Request
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class DocContRxLoginRequest
	{
		private string dbField;

		private string idUserField;

		private string pwdUserField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Db
		{
			get
			{
				return this.dbField;
			}
			set
			{
				this.dbField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string IdUser
		{
			get
			{
				return this.idUserField;
			}
			set
			{
				this.idUserField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string PwdUser
		{
			get
			{
				return this.pwdUserField;
			}
			set
			{
				this.pwdUserField = value;
			}
		}

		public static implicit operator string(DocContRxLoginRequest data)
		{
			return data == null ? "" : data.XmlSerialize(true);
		}

		public static implicit operator DocContRxLoginRequest(string data)
		{
			return data.IsNullOrEmpty() ? null : data.XmlDeserialize<DocContRxLoginRequest>(true);
		}
	}

	/// <summary>
	/// Response
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class DocContRxLoginResponse
	{
		public DocContRxLoginResponse()
		{
			this.Esito = null;
			this.EsitoData = null;
		}

		private string esitoField;

		private DocContRxLoginResponseEsitoData esitoDataField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
		public string Esito
		{
			get
			{
				return this.esitoField;
			}
			set
			{
				this.esitoField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
		public DocContRxLoginResponseEsitoData EsitoData
		{
			get
			{
				return this.esitoDataField;
			}
			set
			{
				this.esitoDataField = value;
			}
		}

		public static implicit operator string(DocContRxLoginResponse data)
		{
			return data == null ? "" : data.XmlSerialize(true);
		}

		public static implicit operator DocContRxLoginResponse(string data)
		{
			return data.IsNullOrEmpty() ? null : data.XmlDeserialize<DocContRxLoginResponse>(true);
		}
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class DocContRxLoginResponseEsitoData
	{
		private string tokenField;

		private string dbField;

		private string idUserField;

		private string denominazioneField;

		private string codFiscField;

		private string pivaField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Token
		{
			get
			{
				return this.tokenField;
			}
			set
			{
				this.tokenField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Db
		{
			get
			{
				return this.dbField;
			}
			set
			{
				this.dbField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string IdUser
		{
			get
			{
				return this.idUserField;
			}
			set
			{
				this.idUserField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Denominazione
		{
			get
			{
				return this.denominazioneField;
			}
			set
			{
				this.denominazioneField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string CodFisc
		{
			get
			{
				return this.codFiscField;
			}
			set
			{
				this.codFiscField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Piva
		{
			get
			{
				return this.pivaField;
			}
			set
			{
				this.pivaField = value;
			}
		}

		public static implicit operator string(DocContRxLoginResponseEsitoData data)
		{
			return data == null ? "" : data.XmlSerialize(true);
		}

		public static implicit operator DocContRxLoginResponseEsitoData(string data)
		{
			return data.IsNullOrEmpty() ? null : data.XmlDeserialize<DocContRxLoginResponseEsitoData>(true);
		}
	}

	#endregion
	#region TipiDoc

	/// <summary>
	/// Request
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class DocContRxTipiDocRequest
	{
		private DocContRxLoginResponseEsitoData esitoDataField;

		private int tipoDocField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
		public DocContRxLoginResponseEsitoData EsitoData
		{
			get
			{
				return this.esitoDataField;
			}
			set
			{
				this.esitoDataField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int TipoDoc
		{
			get
			{
				return this.tipoDocField;
			}
			set
			{
				this.tipoDocField = value;
			}
		}

		public static implicit operator string(DocContRxTipiDocRequest data)
		{
			return data == null ? "" : data.XmlSerialize(true);
		}

		public static implicit operator DocContRxTipiDocRequest(string data)
		{
			return data.IsNullOrEmpty() ? null : data.XmlDeserialize<DocContRxTipiDocRequest>(true);
		}
	}

	/// <summary>
	/// Response
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class DocContRxTipiDocResponse
	{
		/// <remarks/>
		private string esitoField;

		private string tipiDocField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
		public string Esito
		{
			get
			{
				return this.esitoField;
			}
			set
			{
				this.esitoField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
		public string TipiDoc
		{
			get
			{
				return this.tipiDocField;
			}
			set
			{
				this.tipiDocField = value;
			}
		}

		public static implicit operator string(DocContRxTipiDocResponse data)
		{
			return data == null ? "" : data.XmlSerialize(true);
		}

		public static implicit operator DocContRxTipiDocResponse(string data)
		{
			return data.IsNullOrEmpty() ? null : data.XmlDeserialize<DocContRxTipiDocResponse>(true);
		}
	}

	#endregion
	#region SendFile

	/// <summary>
	/// Request
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class DocContRxSendFileRequest
	{
		private string fileNameField;

		private string sizeField;

		private int docCodTypeField;

		private string docCodTypeDescrField;

		private int sectionalField;

		private int yearField;

		private DocContRxLoginResponseEsitoData esitoDataField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string FileName
		{
			get
			{
				return this.fileNameField;
			}
			set
			{
				this.fileNameField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Size
		{
			get
			{
				return this.sizeField;
			}
			set
			{
				this.sizeField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int DocCodType
		{
			get
			{
				return this.docCodTypeField;
			}
			set
			{
				this.docCodTypeField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string DocCodTypeDescr
		{
			get
			{
				return this.docCodTypeDescrField;
			}
			set
			{
				this.docCodTypeDescrField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Sectional
		{
			get
			{
				return this.sectionalField;
			}
			set
			{
				this.sectionalField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Year
		{
			get
			{
				return this.yearField;
			}
			set
			{
				this.yearField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
		public DocContRxLoginResponseEsitoData EsitoData
		{
			get
			{
				return this.esitoDataField;
			}
			set
			{
				this.esitoDataField = value;
			}
		}

		public static implicit operator string(DocContRxSendFileRequest data)
		{
			return data == null ? "" : data.XmlSerialize(true);
		}

		public static implicit operator DocContRxSendFileRequest(string data)
		{
			return data.IsNullOrEmpty() ? null : data.XmlDeserialize<DocContRxSendFileRequest>(true);
		}
	}

	/// <summary>
	/// Response
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class DocContRxSendFileResponse
	{
		/// <remarks/>
		private string esitoField;

		private string exceptionMessageField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Esito
		{
			get
			{
				return this.esitoField;
			}
			set
			{
				this.esitoField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ExceptionMessage
		{
			get
			{
				return this.exceptionMessageField;
			}
			set
			{
				this.exceptionMessageField = value;
			}
		}

		public static implicit operator string(DocContRxSendFileResponse data)
		{
			return data == null ? "" : data.XmlSerialize(true);
		}

		public static implicit operator DocContRxSendFileResponse(string data)
		{
			return data.IsNullOrEmpty() ? null : data.XmlDeserialize<DocContRxSendFileResponse>(true);
		}
	}
	#endregion
}
