using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using ValroVex.OS;

namespace ValroVex.EDM
{
	/////////////////////////////////////////////////////////////////////////////
	// EDMRecent: un database registrato (percorso condiviso) con la sua attivazione
	/////////////////////////////////////////////////////////////////////////////

	[Serializable]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(_IEDMRecent))]
	public sealed class EDMRecent : _IEDMRecent
	{
		/// <summary>Chiave pubblica RSA (XML) del produttore, con cui si verificano le chiavi di attivazione.
		/// Non fa parte di questa installazione: nessuna chiave risulta valida.</summary>
		static readonly string s_producerKey = null;

		public PathItem SharedPath { get; set; }
		public string DbSeriale { get; set; }
		public string Descrizione { get; set; }
		public string Alias { get; set; }
		public string ActivationKey { get; set; }

		public bool HasAlias
		{
			get { return !Alias.IsNullOrEmpty(true); }
		}

		string _IEDMRecent.SharedPath
		{
			get { return SharedPath; }
		}

		/// <summary>Codice di richiesta dell'attivazione: dal seriale del database e dal percorso condiviso.</summary>
		public string ActivationRequest
		{
			get
			{
				string hash = string.Format("{0}|{1}", DbSeriale.ValidTrimmedString("").ToUpperInvariant(),
					SharedPath.TrimSeparator().String.ToUpperInvariant()).ComputeUTF8Hash(HashAlgorithmType.SHA1);
				var code = new StringBuilder();
				for (int i = 0; i < 20; i += 4) code.Append(i > 0 ? "-" : "").Append(hash, i, 4);
				return code.ToString();
			}
		}

		/// <summary>Vero se la chiave di attivazione risponde al codice di richiesta: è la firma del produttore
		/// (RSA, SHA-1, base64) di <see cref="ActivationRequest"/>.</summary>
		public bool IsActivated
		{
			get
			{
				string key = ActivationKey.ValidTrimmedString();
				if (key == null || s_producerKey == null || DbSeriale.IsNullOrEmpty(true)) return false;
				try
				{
					using (var rsa = new RSACryptoServiceProvider())
					{
						rsa.FromXmlString(s_producerKey);
						return rsa.VerifyData(Encoding.UTF8.GetBytes(ActivationRequest), "SHA1", Convert.FromBase64String(key));
					}
				}
				catch (FormatException)
				{
					return false;
				}
			}
		}
	}
}
