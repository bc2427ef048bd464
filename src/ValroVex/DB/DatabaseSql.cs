/*
 * SQL Server flavour of Database. It keeps the server, the authentication choice, the timeout and
 * the database name, and turns them into and back from a SqlConnectionStringBuilder string or a
 * config section. It also hands out SqlClient connections, commands and adapters. Listing
 * databases, checking existence, CREATE and DROP all run through a clone of this instance pointed
 * at "master". The server version is read lazily over a connection and cached until Server
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Sql;
using System.Data.SqlClient;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;

namespace ValroVex.DB
{
	public sealed class DatabaseSql : Database
	{
		#region Private fields

		/// <summary>
		/// Cached version. The Server setter resets it to null, so the next ServerVersion read
		/// queries the server again.
		/// </summary>
		private string m_server = null;
		private SqlServerVersion m_version = null;
		private string m_user = null;
		private string m_pass = null;
		private string m_name = null;

		#endregion // ...

		#region Constructors

		public DatabaseSql() { Clear(); }
		/// <summary>
		/// Values are copied only when the source is a DatabaseSql; any other engine leaves this
		/// instance at the Clear defaults. Clone depends on this constructor.
		/// </summary>
		public DatabaseSql(Database database)
		{
			var sqlDatabase=database as DatabaseSql;
			if(sqlDatabase!=null)
			{
				Server=sqlDatabase.Server;
				IntegratedSecurity=sqlDatabase.IntegratedSecurity;
				User=sqlDatabase.User;
				Password=sqlDatabase.Password;
				Timeout=sqlDatabase.Timeout;
				Name=sqlDatabase.Name;
			}
			else
				Clear();
		}
		public DatabaseSql(string connectionString)
		{
			FromString(connectionString);
		}

		/// <summary>
		/// Lists the instances visible on the network. When InstanceName is not empty the two parts
		/// are joined, so "HOST" and "SQLEXPRESS" become "HOST\SQLEXPRESS". On an exception
		/// Fault.Catch gets it and null is returned.
		/// </summary>
		public static string[] EnumSqlInstances()
		{
			string[] result=null;
			try
			{
				using(Fault.ActionThrow())
				{
					var dt=SqlDataSourceEnumerator.Instance.GetDataSources();
					var list=new List<string>();
					var dtRows=dt.Rows;
					for(var i=0; i<dtRows.Count; i++)
					{
						var row=dtRows[i];
						var server=(string)row.GetValue("ServerName");
						var instance=(string)row.GetValue("InstanceName");
						if(!instance.IsNullOrEmpty())
							server=String.Format("{0}\\{1}",server,instance);
						list.Add(server);
					}
					result=list.ToArray();
				}
			}
			catch(Exception ex)
			{
				Fault.Catch(ex);
			}
			return result;
		}
		#endregion // Constructors

		#region Overrides

		public override DatabaseEngine Engine { get { return DatabaseEngine.Sql; } }
		public override string BitwiseAnd { get { return "&"; } }
		public override string BitwiseOr { get { return "|"; } }
		public override string BitwiseNot { get { return "~"; } }
		public override string BitwiseXor { get { return "^"; } }

		#endregion // Overrides

		#region Properties

		public string Server {
			get { return m_server; }
			set {
				// Assigning Server drops the cached version, because it belonged to the previous
				// server.
				m_server=value.ValidTrimmedString();
				ServerVersion=null;
		  }
		}

		/// <summary>
		/// Opens a read connection only when no version is cached. Any failure, such as a database
		/// that does not exist, is swallowed.
		/// </summary>
		public SqlServerVersion ServerVersion {
			get {
				if(m_version==null)
				{
					try
					{
						using(var connection = new DatabaseConnection(this, DataAccess.Read))
						{
							connection.Open();
							m_version = new SqlServerVersion(connection.Connection.ServerVersion);
						}
					}
					catch { } // Issue 220: per il caso del database non esistente, in access non ho notato problemi, quindi ho allargato l'idea che se non può dirmi il numero di versione potrei comunque continuare...
				}
				// The fallback object is not stored, so a failed lookup is tried again on the next
				// read.
				return m_version ?? new SqlServerVersion(null);
			}
			private set {
				m_version=value;
			}
		}

		public bool IntegratedSecurity { get; set; }

		public string User {
			get { return m_user; }
			// User is trimmed and becomes "" when invalid. Password below keeps its spaces.
			set { m_user=value.ValidTrimmedString(""); }
		}

		public string Password {
			get { return m_pass; }
			set { m_pass=value.ValidString(""); }
		}

		public int Timeout { get; set; }

		public override string Name {
			get { return m_name; }
			set { m_name = value.ValidTrimmedString(); }
		}

		#endregion // Properties

		#region Public members

		/// <summary>
		/// Defaults are integrated security, a 30-second timeout and empty server and name, which
		/// makes IsSet false.
		/// </summary>
		public override void Clear()
		{
			Server="";
			IntegratedSecurity=true;
			User="";
			Password="";
			Timeout=30;
			Name="";
		}

		/// <summary>
		/// UserID and Password are read only without integrated security. Otherwise User and
		/// Password keep their previous values.
		/// </summary>
		protected override void OnFromString(string connectionString)
		{
			var builder=new SqlConnectionStringBuilder(connectionString);
			Server=builder.DataSource;
			IntegratedSecurity=builder.IntegratedSecurity;
			if(!IntegratedSecurity)
			{
				User=builder.UserID;
				Password=builder.Password;
			}
			Timeout=builder.ConnectTimeout;
			Name=builder.InitialCatalog;
		}

		public override Database Clone()
		{
			return new DatabaseSql(this);
		}

		/// <summary>
		/// Both Server and Name must be non-empty.
		/// </summary>
		public override bool IsSet { get {
			return !Server.IsNullOrEmpty()&&!Name.IsNullOrEmpty();
		} }

		/// <summary>
		/// Credentials are written only without integrated security. PersistSecurityInfo=true keeps
		/// the password in the connection string after the connection opens.
		/// </summary>
		protected override string OnToString(DataAccess access)
		{
			var builder=new SqlConnectionStringBuilder();
			builder.DataSource=Server;
			builder.IntegratedSecurity=IntegratedSecurity;
			if(!IntegratedSecurity)
			{
				builder.UserID=User;
				builder.Password=Password;
			}
			builder.PersistSecurityInfo=true;
			builder.ConnectTimeout=Timeout;
			builder.InitialCatalog=Name;
			return builder.ConnectionString;
		}

		public override string Description {
			get {
				return !IsSet
					? "Non impostato"
					: String.Format("Sql: '{0}' su '{1}'",Name,Server);
			}
		}

		/// <summary>
		/// The defaults true and 30 match Clear, for keys that are missing.
		/// </summary>
		protected override void OnLoadFromConfig(IConfigSection section)
		{
			Server=section.GetValue("Server");
			IntegratedSecurity=section.GetValue<bool>("IntegratedSecurity",true);
			User=section.GetValue("User");
			Password=section.GetValue("Password");
			Timeout=section.GetValue<int>("Timeout",30);
			Name=section.GetValue("Name");
		}

		/// <summary>
		/// Every key is written with DataEncrypt.Default, the password included.
		/// </summary>
		protected override void OnSaveToConfig(IConfigSection section)
		{
			section.SetValue("Server", Server, DataEncrypt.Default);
			section.SetValue("IntegratedSecurity", IntegratedSecurity, DataEncrypt.Default);
			section.SetValue("User", User, DataEncrypt.Default);
			section.SetValue("Password", Password, DataEncrypt.Default);
			section.SetValue("Timeout", Timeout, DataEncrypt.Default);
			section.SetValue("Name", Name, DataEncrypt.Default);
		}

		public override DbConnection NewDbConnection(string connectionString=null)
		{
			return new SqlConnection(connectionString);
		}

		public override DbCommand NewDbCommand(string commandText=null,DbConnection conn=null)
		{
			// Because of the "as" cast, a connection that is not a SqlConnection is passed on as
			// null.
			return new SqlCommand(commandText,conn as SqlConnection);
		}

		public override DbDataAdapter NewDbDataAdapter(string commandText=null,DbConnection conn=null)
		{
			return new SqlDataAdapter(commandText,conn as SqlConnection);
		}

		public override RecordsetUpdater NewRecordsetUpdater(string selectCommand=null)
		{
			return new RecordsetUpdaterSql(this,selectCommand);
		}

		public override DatabaseManager NewDatabaseManager(DataAccess access=DataAccess.Read)
		{
			return new DatabaseManagerSql(this,access);
		}

		#endregion // Public members

		#region Methods

		/// <summary>
		/// Compares the name without regard to case, so "MASTER" also counts.
		/// </summary>
		public bool IsMaster { get { return Name.EqualsNoCase("master"); } }

		private void IsMasterException(string reason)
		{
			if(IsMaster)
				throw new InvalidOperationException(String.Format("Azione non possibile sul database master ({0})",reason));
		}

		/// <summary>
		/// Works on a clone, so this instance's Name stays unchanged.
		/// </summary>
		private DatabaseConnection GetMaster(DataAccess access = DataAccess.Read)
		{
			var clone = (DatabaseSql)Clone();
			clone.Name="master";
			return new DatabaseConnection(clone, access);
		}

		public string[] GetDatabasesNames(bool system=false)
		{
			string[] names=null;
			try
			{
				using(Fault.ActionThrow())
				{
					// GetDatabasesNames returns null, after Fault.Catch, on any exception, and
					// also when the schema table is null.
					var dt=GetMaster().GetSchema(SqlClientMetaDataCollectionNames.Databases);
					if(dt!=null)
					{
						// A null filter makes DataTable.Select return every row, system databases
						// included.
						var filter=(string)null;
						if(!system)
						{
							filter="(database_name NOT IN ('master','msdb','tempdb','model'))";
							// In a DataTable expression '*' is the LIKE wildcard, so names such as
							// "ReportServer$X" are dropped.
							filter+=" AND (database_name NOT LIKE 'ReportServer$*')";
						}
						var list=new List<string>();
						var rows=dt.Select(filter);
						foreach(var row in rows)
							list.Add(row.GetValue("database_name"));
						names=list.ToArray();
					}
				}
			}
			catch(Exception ex)
			{
				Fault.Catch(ex);
			}
			return names;
		}

		public override void ReleasePool()
		{
			SqlConnection.ClearAllPools();
		}

		protected override bool OnCheckExists()
		{
			// master is taken to exist without a query. Any other name restricts the Databases
			// schema to that name.
			var result=IsMaster;
			if(!result)
			{
				var st=GetMaster().GetSchema(SqlClientMetaDataCollectionNames.Databases, Name);
				result=st!=null&&st.Rows.Count>0;
			}
			return result;
		}

		protected override void OnCreate()
		{
			IsMasterException("CREATE");
			// The name goes through Query.FormatName and runs on an updatable connection to
			// master, because a database cannot create itself.
			GetMaster(DataAccess.Updatable).Execute("CREATE DATABASE "+Query.FormatName(Name));
		}

		protected override void OnDrop()
		{
			IsMasterException("DROP");
			// Uses the same master connection as OnCreate, so the database being dropped is not
			// the one connected to.
			GetMaster(DataAccess.Updatable).Execute("DROP DATABASE "+Query.FormatName(Name));
		}

		#endregion //...
	}
}
