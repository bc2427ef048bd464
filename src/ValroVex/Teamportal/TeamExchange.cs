/*
 * Generates an RSA key pair into an XML file, exports its public half, and uses these XML keys to
 * encrypt text into joined Base64 blocks and decrypt it back. Each key-using method reloads the
 * key XML from the file path through LoadRSAkeys, so no key state is kept between calls.
 * DecryptHttpRequest ties these together: it decrypts two posted form fields and deserializes them
 * into a page object and a session object. Errors go to Fault.Catch and come back as false or null
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Web;

namespace ValroVex.Teamportal
{
	#region Manipolazione DATA

	public class TeamExchange
	{
		private const int RSAKeySize = 2048;

		public TeamExchange()
		{
		}

		/// <summary>
		/// Writes a new key pair as XML to the given path, private parameters included, replacing
		/// any existing file. It returns false if any step throws. Disposing the StreamWriter also
		/// closes the FileStream beneath it.
		/// </summary>
		public bool SaveRSAkeys(string fileKeysContainer)
		{
			bool includePrivateParameters = true;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					using (var RSA = new RSACryptoServiceProvider(RSAKeySize))
					{
						var xmlkeys = RSA.ToXmlString(includePrivateParameters);
						var fs = new FileStream(fileKeysContainer, FileMode.Create, FileAccess.ReadWrite);
						using (var sw = new StreamWriter(fs))
						{
							sw.Write(xmlkeys);
						}
					}
				}
				return true;
			}
			catch (Exception _e) { Fault.Catch(_e); return false; }
		}

		/// <summary>
		/// Returns null when the file cannot be read, after passing the exception to Fault.Catch.
		/// </summary>
		public string LoadRSAkeys(string fileKeysContainer)
		{
			// Questa funiona viene utilizzata sia per leggere le chiavi (pubblica e privata) create
			// da questa applicazione, sia per a leggere la chiave pubblica di un risponditore
			// importata in questa applicazione

			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					return File.ReadAllText(fileKeysContainer, Encoding.UTF8);
				}
			}
			catch (Exception _e) { Fault.Catch(_e); return null; }
		}

		public bool ExportRSApublicKey(string fileKeysContainer, string filePubKey)
		{
			var includePrivateParameters = false;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					// The provider starts at its default size, but FromXmlString replaces that
					// key, so the exported public key has the size of the stored one.
					using (var RSA = new RSACryptoServiceProvider())
					{
						RSA.FromXmlString(LoadRSAkeys(fileKeysContainer));
						var xmlpubkeys = RSA.ToXmlString(includePrivateParameters);
						var fs = new FileStream(filePubKey, FileMode.Create, FileAccess.ReadWrite);
						using (var sw = new StreamWriter(fs))
						{
							sw.Write(xmlpubkeys);
						}
					}
				}
				return true;
			}
			catch (Exception _e) { Fault.Catch(_e); return false; }
		}

		public string EncryptToBase64(string fileKeysContainer, string textToEncrypt)
		{
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					using (var RSA = new RSACryptoServiceProvider())
					{
						RSA.FromXmlString(LoadRSAkeys(fileKeysContainer));

						var utf8 = new System.Text.UTF8Encoding();
						var byteToEncrypt = utf8.GetBytes(textToEncrypt);

						// The block size comes from the loaded key, so it follows whatever key the
						// file holds. With a 2048-bit key a block is 256 bytes and each plaintext
						// chunk holds at most 214 bytes.
						var MAX_ENCRYPT_BLOCK = RSA.KeySize / 8;
						var maxbufferlength = MAX_ENCRYPT_BLOCK - 42;
						var dataLength = byteToEncrypt.Length;
						// Integer division counts the full chunks, and the loop runs one extra
						// time for the remainder. For example, 500 bytes gives iterations 2 and
						// chunks of 214, 214 and 72 bytes. When the length is an exact multiple of
						// 214, the last pass copies zero bytes. Empty text still produces one
						// block.
						var iterations = dataLength / maxbufferlength;

						var retvalue = new StringBuilder();
						for (var i = 0; i <= iterations; i++)
						{
							var tempBuffer = new byte[dataLength - maxbufferlength * i > maxbufferlength ? maxbufferlength : dataLength - maxbufferlength * i];
							Buffer.BlockCopy(byteToEncrypt, maxbufferlength * i, tempBuffer, 0, tempBuffer.Length);
							var encryptedBytes = RSA.Encrypt(tempBuffer, false);
							// Each encrypted block is KeySize/8 bytes, so its Base64 text has a
							// fixed length. DecryptFromBase64 relies on this to split the string
							// without separators.
							retvalue.Append(Convert.ToBase64String(encryptedBytes));
						}
						return retvalue.ToString();
					}
				}
			}
			catch (Exception _e) { Fault.Catch(_e); return null; }
		}

		public string DecryptFromBase64(string fileKeysContainer, string encryptedString)
		{
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					using (var RSA = new RSACryptoServiceProvider())
					{
						RSA.FromXmlString(LoadRSAkeys(fileKeysContainer));
						int Base64StringLength;

						var utf8 = new System.Text.UTF8Encoding();
						var decryptedByteList = new ArrayList();

						var MAX_DECRYPT_BLOCK = RSA.KeySize;
						// This is the Base64 length of one block. For 256 bytes, 256 % 3 is 1, so
						// the length is 85 * 4 + 4 = 344 characters, padding included.
						var maxdecodelength = (MAX_DECRYPT_BLOCK / 8);
						if (maxdecodelength % 3 != 0)
							Base64StringLength = maxdecodelength / 3 * 4 + 4;
						else
							Base64StringLength = maxdecodelength / 3 * 4;

						// Integer division means that trailing characters too short to form a
						// whole block are not decoded.
						var iterations = encryptedString.Length / Base64StringLength;
						for (var i = 0; i < iterations; i++)
						{
							var encryptedBytes = Convert.FromBase64String(encryptedString.Substring(Base64StringLength * i, Base64StringLength));
							decryptedByteList.AddRange(RSA.Decrypt(encryptedBytes, false));
						}

						// The decrypted pieces are joined in their original order and read as
						// UTF-8.
						var decryptedBytes = decryptedByteList.ToArray(Type.GetType("System.Byte")) as byte[];
						return utf8.GetString(decryptedBytes);
					}
				}
			}
			catch (Exception _e) { Fault.Catch(_e); return null; }
		}

		/// <summary>
		/// Returns true only when both the page XML and the session XML were decrypted and
		/// deserialized. Each stage catches its own errors, so the outputs it could not produce
		/// stay null.
		/// </summary>
		public bool DecryptHttpRequest(string fileKeysContainer, HttpRequest httpRequest, out XmlData.page pageTP, out XmlSession.sessione sessioneTP, out string utenteLogin)
		{
			// Ottengo in formato criptato xmldata e xmlsessione

			string xmldataCriptInBase64 = null;
			string xmlsessioneCriptInBase64 = null;
			string xmldataDecriptato = null;
			string xmlsessioneDecriptata = null;

			pageTP = null;
			sessioneTP = null;
			utenteLogin = null;

			byte[] buffer = null;
			XmlSerializer serializer = null;
			XmlSerializer serializerSN = null;
			MemoryStream stm = null;

			// Ottengo l'oggetto class.page relativo a diversi campi dell'interfaccia (ciò che appare in Teamportal.exe)
			// xml relativo alla pagina corrente, da criptato a decriptato, deserializzazione in oggetto

			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					var nvcollection = httpRequest.Form;

					// A missing or empty field leaves its decrypted XML null, and the matching
					// deserialization step is skipped.
					if (!string.IsNullOrEmpty(nvcollection["xmldata"]))
					{
						xmldataCriptInBase64 = nvcollection["xmldata"];
						xmldataDecriptato = DecryptFromBase64(fileKeysContainer, xmldataCriptInBase64);
					}

					if (!string.IsNullOrEmpty(nvcollection["xmlsession"]))
					{
						xmlsessioneCriptInBase64 = nvcollection["xmlsession"];
						xmlsessioneDecriptata = DecryptFromBase64(fileKeysContainer, xmlsessioneCriptInBase64);
					}
				}
			}
			catch (Exception _e) { Fault.Catch(_e); }

			// prima parte, pagina

			if (!string.IsNullOrEmpty(xmldataDecriptato))
			{
				try
				{
					using (Fault.ActionThrow(FaultSeverity.Warning))
					{
						serializer = null;
						buffer = null;
						stm = null;
						pageTP = null;

						serializer = new XmlSerializer(typeof(XmlData.page));
						buffer = Encoding.UTF8.GetBytes(xmldataDecriptato);
						stm = new MemoryStream(buffer);

						pageTP = (XmlData.page)serializer.Deserialize(stm);
						stm.Close();

						buffer = null;
					}
				}
				catch (Exception _e) { Fault.Catch(_e); }
			}

			// seconda parte sessione

			if (!string.IsNullOrEmpty(xmlsessioneDecriptata))
			{
				try
				{
					using (Fault.ActionThrow(FaultSeverity.Warning))
					{
						serializerSN = new XmlSerializer(typeof(XmlSession.sessione));
						buffer = Encoding.UTF8.GetBytes(xmlsessioneDecriptata);
						stm = new MemoryStream(buffer);

						sessioneTP = (XmlSession.sessione)serializerSN.Deserialize(stm);
						stm.Close();

						buffer = null;
					}
				}
				catch (Exception _e) { Fault.Catch(_e); }
				finally
				{
					// This runs even when deserialization threw. In that case sessioneTP is still
					// null, so utenteLogin stays null.
					if (sessioneTP != null)
						utenteLogin = sessioneTP.utente.login;
				}
			}

			// Segnalo un errore se non ci sono account validi e selezionati

			if (pageTP == null)
				return false;
			else
			{
				// This point is reached only with a page present, so the result depends on the
				// session alone.
				if (sessioneTP == null)
					return false;
				else
					return true;
			}
		}
	}
	#endregion

}
