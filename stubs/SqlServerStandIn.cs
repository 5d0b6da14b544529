// A stand-in for SQL Server, where none can be had: an ADO.NET connection that hands the T-SQL
// that LINQ to SQL sends to SQLite (Debian's Mono.Data.Sqlite), rewriting what SQLite can't run.
// Pass it to new DataClasses2DataContext(connection), built on a SQLite database file.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	public class StandInConnection : DbConnection
	{
		internal readonly SqliteConnection Inner;

		public StandInConnection(string connectionString)
		{
			Inner = new SqliteConnection(connectionString);
		}

		public override string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
		public override string Database { get { return Inner.Database; } }
		public override string DataSource { get { return Inner.DataSource; } }
		// SQLite's "3.x" makes LINQ to SQL pick its SQL Server 2008 mode, which Date and Time columns need.
		public override string ServerVersion { get { return Inner.ServerVersion; } }
		public override ConnectionState State { get { return Inner.State; } }
		public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
		public override void Open() { Inner.Open(); }
		public override void Close() { Inner.Close(); }

		protected override DbCommand CreateDbCommand()
		{
			return new StandInCommand(this, Inner.CreateCommand());
		}

		// LINQ to SQL refuses a transaction whose Connection is not this connection.
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return new StandInTransaction(this, Inner.BeginTransaction(isolationLevel));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) Inner.Dispose();
			base.Dispose(disposing);
		}
	}

	public class StandInTransaction : DbTransaction
	{
		readonly StandInConnection connection;
		internal readonly SqliteTransaction Inner;

		internal StandInTransaction(StandInConnection connection, SqliteTransaction inner)
		{
			this.connection = connection;
			Inner = inner;
		}

		protected override DbConnection DbConnection { get { return connection; } }
		public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
		public override void Commit() { Inner.Commit(); }
		public override void Rollback() { Inner.Rollback(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing) Inner.Dispose();
			base.Dispose(disposing);
		}
	}

	public class StandInCommand : DbCommand
	{
		readonly SqliteCommand inner;
		StandInConnection connection;
		StandInTransaction transaction;
		string text;

		internal StandInCommand(StandInConnection connection, SqliteCommand inner)
		{
			this.connection = connection;
			this.inner = inner;
		}

		public override string CommandText { get { return text; } set { text = value; inner.CommandText = ToSqlite(value); } }
		public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
		public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }
		protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }

		protected override DbConnection DbConnection
		{
			get { return connection; }
			set { connection = (StandInConnection)value; inner.Connection = connection == null ? null : connection.Inner; }
		}

		protected override DbTransaction DbTransaction
		{
			get { return transaction; }
			set { transaction = (StandInTransaction)value; inner.Transaction = transaction == null ? null : transaction.Inner; }
		}

		public override void Cancel() { inner.Cancel(); }
		public override void Prepare() { inner.Prepare(); }
		protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }
		public override int ExecuteNonQuery() { return inner.ExecuteNonQuery(); }
		public override object ExecuteScalar() { return inner.ExecuteScalar(); }

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return new StandInDataReader(inner.ExecuteReader(behavior));
		}

		// The T-SQL that SQLite can't run: the dbo schema, (MAX) lengths, IDENTITY keys (SQLite
		// numbers a key only when it is declared INTEGER PRIMARY KEY, and like SQL Server never
		// hands out a number twice only with AUTOINCREMENT), SCOPE_IDENTITY() after an INSERT,
		// and TOP (n).
		static string ToSqlite(string sql)
		{
			if (sql == null) return null;
			sql = sql.Replace("[dbo].", "");
			sql = Regex.Replace(sql, @"\(MAX\)", "", RegexOptions.IgnoreCase);
			// SQL Server runs the T-SQL as it is sent, but here it is rewritten first. An identity
			// key becomes SQLite's AUTOINCREMENT key and the seed and step are dropped, so
			// numbering starts at 1 whatever seed the script gives. For example, INT IDENTITY(1,1)
			// NOT NULL PRIMARY KEY becomes INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT. An IDENTITY
			// column with no PRIMARY KEY before the next comma is left unchanged.
			sql = Regex.Replace(sql, @"\bINT\s+IDENTITY(\s*\(\s*\d+\s*,\s*\d+\s*\))?([^,]*?PRIMARY KEY)", "INTEGER$2 AUTOINCREMENT", RegexOptions.IgnoreCase);
			// last_insert_rowid() gives the last row inserted on the connection, whereas
			// SCOPE_IDENTITY() on SQL Server is limited to the current scope. The text must match
			// exactly, and any other spelling is passed through unchanged.
			sql = sql.Replace("SELECT CONVERT(Int,SCOPE_IDENTITY()) AS [value]", ";\nSELECT last_insert_rowid() AS [value]");
			Match top = Regex.Match(sql, @"^\s*SELECT TOP \(([^)]+)\)(.*)$", RegexOptions.Singleline);
			// Only a TOP at the very start of the statement is moved into a LIMIT at the end, so
			// SELECT TOP (1) a FROM t becomes SELECT a FROM t LIMIT 1. A TOP inside a subquery is
			// sent on unchanged, although SQL Server would run it.
			return top.Success ? "SELECT" + top.Groups[2].Value + " LIMIT " + top.Groups[1].Value : sql;
		}
	}

	// Hands on SQLite's reader, but gives a TimeSpan for a Time column, as SQL Server does.
	public class StandInDataReader : DbDataReader
	{
		readonly SqliteDataReader inner;

		internal StandInDataReader(SqliteDataReader inner)
		{
			this.inner = inner;
		}

		public override object GetValue(int ordinal)
		{
			object value = inner.GetValue(ordinal);
			bool time = string.Equals(inner.GetDataTypeName(ordinal), "TIME", StringComparison.OrdinalIgnoreCase);
			return time && value is DateTime ? (object)((DateTime)value).TimeOfDay : value;
		}

		public override int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++) values[i] = GetValue(i);
			return count;
		}

		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
		public override int Depth { get { return inner.Depth; } }
		public override int FieldCount { get { return inner.FieldCount; } }
		public override bool HasRows { get { return inner.HasRows; } }
		public override bool IsClosed { get { return inner.IsClosed; } }
		public override int RecordsAffected { get { return inner.RecordsAffected; } }
		public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
		public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
		public override long GetBytes(int ordinal, long offset, byte[] buffer, int index, int length) { return inner.GetBytes(ordinal, offset, buffer, index, length); }
		public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
		public override long GetChars(int ordinal, long offset, char[] buffer, int index, int length) { return inner.GetChars(ordinal, offset, buffer, index, length); }
		public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
		public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
		public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
		public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
		public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
		public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
		public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
		public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
		public override string GetName(int ordinal) { return inner.GetName(ordinal); }
		public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
		public override string GetString(int ordinal) { return inner.GetString(ordinal); }
		public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
		public override bool NextResult() { return inner.NextResult(); }
		public override bool Read() { return inner.Read(); }
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
		public override void Close() { inner.Close(); }
	}
}
