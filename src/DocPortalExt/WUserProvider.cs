/*
 * Membership provider whose working parts are configuration, login and password change; the other
 * operations throw NotImplementedException. Initialize reads flags and bounded numbers from the
 * provider configuration, with GetIntValue checking the numbers. ValidateUser first tests the web
 * administrator from EDMCore.Settings, then falls back to an EDMCore.Config login, and reports
 * failure by throwing UtentiException. Administrator passwords are stored as salted PBKDF2 strings
 * made by HashAdminPassword and checked by IsAdminPassword.
 */
using System;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Web.Security;
using ValroVex;
using ValroVex.EDM;
using static ValroVex.Fault;

namespace DocPortalExt
{
	/// <summary>
	/// Sotto-uilte per utenti
	/// </summary>
	public sealed class WUserProvider : MembershipProvider
	{
		/// <summary>
		/// These fields are set only in Initialize; before it runs they hold false, 0 or null.
		/// </summary>
		bool m_bEnablePasswordReset;
		bool m_bEnablePasswordRetrieval;
		bool m_bRequiresQuestionAndAnswer;
		bool m_bRequiresUniqueEmail;
		int m_iMaxInvalidPasswordAttempts;
		int m_iMinRequiredNonAlphanumericCharacters;
		int m_iMinRequiredPasswordLength;
		int m_iPasswordAttemptWindow;
		string m_sPasswordStrengthRegularExpression;
		string m_sRemoteProviderName;

		public override string ApplicationName
		{
			// Setting ApplicationName changes AppCore.Title itself.
			get { return AppCore.Title; }
			set { AppCore.Title = value; }
		}

		public override bool EnablePasswordReset => m_bEnablePasswordReset;

		public override bool EnablePasswordRetrieval => m_bEnablePasswordRetrieval;

		public override int MaxInvalidPasswordAttempts => m_iMaxInvalidPasswordAttempts;

		public override int MinRequiredNonAlphanumericCharacters => m_iMinRequiredNonAlphanumericCharacters;

		public override int MinRequiredPasswordLength => m_iMinRequiredPasswordLength;

		public override int PasswordAttemptWindow => m_iPasswordAttemptWindow;

		public override MembershipPasswordFormat PasswordFormat => MembershipPasswordFormat.Clear;

		public override string PasswordStrengthRegularExpression => m_sPasswordStrengthRegularExpression;

		public override bool RequiresQuestionAndAnswer => m_bRequiresQuestionAndAnswer;

		public override bool RequiresUniqueEmail => m_bRequiresUniqueEmail;

		public override bool ChangePassword(string username, string oldPassword, string newPassword)
		{
			// username is not used; the result is whatever EDMCore.Config.NewPassword returns.
			EDMCore.Config.NotExistsException();
			return EDMCore.Config.NewPassword(oldPassword, newPassword);
		}

		public override bool ChangePasswordQuestionAndAnswer(string username, string password,
			string newPasswordQuestion, string newPasswordAnswer)
		{
			throw new NotImplementedException();
		}

		public override MembershipUser CreateUser(string username, string password, string email,
			string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey,
			out MembershipCreateStatus status)
		{
			throw new NotImplementedException();
		}

		protected override byte[] DecryptPassword(byte[] encodedPassword)
		{
			throw new NotImplementedException();
		}

		public override bool DeleteUser(string username, bool deleteAllRelatedData)
		{
			throw new NotImplementedException();
		}

		protected override byte[] EncryptPassword(byte[] password)
		{
			throw new NotImplementedException();
		}

		public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize,
			out int totalRecords)
		{
			throw new NotImplementedException();
		}

		public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize,
			out int totalRecords)
		{
			throw new NotImplementedException();
		}

		public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// A missing key gives defaultValue; zeroAllowed sets the lower bound to 0 or else 1, and a
		/// maxValueAllowed of 0 or less means no upper bound. For example "200" with a maximum of
		/// 128 raises "Valore troppo grande", and "0" passes only when zeroAllowed is true.
		/// </summary>
		internal static int GetIntValue(NameValueCollection config, string valueName, int defaultValue, bool zeroAllowed,
			int maxValueAllowed)
		{
			var result = defaultValue;
			try
			{
				using (ActionThrow(FaultSeverity.Warning))
				{
					var s = config[valueName];
					if (s == null)
						return defaultValue;
					if (!int.TryParse(s, out result))
					{
						if (zeroAllowed)
							throw new InvalidOperationException("Il valore deve essere un interno non negativo");
						throw new InvalidOperationException("Il valore deve essere un interno positivo");
					}
					if (zeroAllowed && result < 0)
						throw new InvalidOperationException("Il valore deve essere un interno non negativo");
					if (!zeroAllowed && result <= 0)
						throw new InvalidOperationException("Il valore deve essere un interno positivo");
					if (maxValueAllowed > 0 && result > maxValueAllowed)
						throw new InvalidOperationException("Valore troppo grande");
				}
			}
			catch (Exception ex)
			{
				// If Catch lets execution continue, result holds 0 from a failed TryParse or the
				// parsed value that broke a bound, not defaultValue.
				Catch(ex);
			}
			return result;
		}

		public override int GetNumberOfUsersOnline()
		{
			throw new NotImplementedException();
		}

		public override string GetPassword(string username, string answer)
		{
			throw new NotImplementedException();
		}

		public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
		{
			throw new NotImplementedException();
		}

		public override MembershipUser GetUser(string username, bool userIsOnline)
		{
			throw new NotImplementedException();
		}

		public override string GetUserNameByEmail(string email)
		{
			throw new NotImplementedException();
		}

		public override void Initialize(string name, NameValueCollection config)
		{
			// To(true) makes true the fallback for each of these four flags.
			m_bEnablePasswordRetrieval = config["enablePasswordRetrieval"].To(true);
			m_bEnablePasswordReset = config["enablePasswordReset"].To(true);
			m_bRequiresQuestionAndAnswer = config["requiresQuestionAndAnswer"].To(true);
			m_bRequiresUniqueEmail = config["requiresUniqueEmail"].To(true);
			// A maximum of 0 leaves these two values without an upper bound.
			m_iMaxInvalidPasswordAttempts = GetIntValue(config, "maxInvalidPasswordAttempts", 5, false, 0);
			m_iPasswordAttemptWindow = GetIntValue(config, "passwordAttemptWindow", 10, false, 0);
			m_iMinRequiredPasswordLength = GetIntValue(config, "minRequiredPasswordLength", 7, false, 128);
			m_iMinRequiredNonAlphanumericCharacters = GetIntValue(config, "minRequiredNonalphanumericCharacters", 1, true,
				128);
			m_sPasswordStrengthRegularExpression = config["passwordStrengthRegularExpression"];
			m_sRemoteProviderName = config["remoteProviderName"];
			// Runs after the provider's own keys have been read from config.
			base.Initialize(name, config);
		}

		public override string ResetPassword(string username, string answer)
		{
			throw new NotImplementedException();
		}

		public override bool UnlockUser(string userName)
		{
			throw new NotImplementedException();
		}

		public override void UpdateUser(MembershipUser user)
		{
			throw new NotImplementedException();
		}

		public override bool ValidateUser(string username, string password)
		{
			#region Credenziali x Amministratore
			bool bAdmin, bPassAdmin, bLoginAsAdmin;
			// The settings are read and disposed before any call to EDMCore.Config.
			using (var settings = EDMCore.Settings)
			{
				bAdmin = username.EqualsNoCase(settings.General.WebAdmin.User);
				bPassAdmin = IsAdminPassword(password, settings.General.WebAdmin.Password);
				bLoginAsAdmin = bAdmin && bPassAdmin;
			}
			#endregion
			// The Config login is tried only when the administrator check failed and the
			// configuration exists; bLoginAsAdmin then holds that ordinary login result.
			if (!bLoginAsAdmin && EDMCore.Config.CheckExists())
				bLoginAsAdmin = EDMCore.Config.Login(username, password, true);
			// Failure is thrown, never returned, so the method returns only true: any username
			// other than the administrator's gives UtenteNotFound, and the administrator name
			// reaching here must have a wrong password, giving WrongPassword.
			if (!bLoginAsAdmin)
			{
				if (!bAdmin)
					throw new UtentiException(UtentiExceptionCode.UtenteNotFound);
				if (bAdmin && !bPassAdmin)
					throw new UtentiException(UtentiExceptionCode.WrongPassword);
			}
			return bLoginAsAdmin;
		}

		#region Password dell'amministratore web

		/// <summary>
		/// Hash da conservare nelle impostazioni: PBKDF2 con un sale casuale, "sale:hash" in base64
		/// </summary>
		public static string HashAdminPassword(string password)
		{
			// A new 16-byte salt per call makes equal passwords store differently; the result is
			// 24 base64 characters, a colon and 44 for the 32-byte hash, 69 in all.
			byte[] salt = Rnd.NextBytes(16);
			return Convert.ToBase64String(salt) + ":" + AdminPasswordHash(password, salt);
		}

		/// <summary>
		/// Confronta la password con l'hash conservato (anche con l'hash SHA-1 delle impostazioni precedenti)
		/// </summary>
		public static bool IsAdminPassword(string password, string stored)
		{
			// A null or colon-free value, or any split other than two parts, goes to the
			// case-insensitive SHA-1 comparison; exactly two parts take the PBKDF2 path, whose
			// base64 comparison is case-sensitive.
			string[] parts = (stored ?? "").Split(':');
			if (parts.Length != 2) return password.ComputeUTF8Hash(HashAlgorithmType.SHA1).EqualsNoCase(stored);
			return AdminPasswordHash(password, Convert.FromBase64String(parts[0])) == parts[1];
		}

		private static string AdminPasswordHash(string password, byte[] salt)
		{
			// 10,000 SHA-256 iterations give 32 bytes, with a null password read as empty;
			// changing either number stops existing stored hashes from matching.
			using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(password ?? "", salt, 10000, HashAlgorithmName.SHA256))
				return Convert.ToBase64String(kdf.GetBytes(32));
		}

		#endregion
	}
}
