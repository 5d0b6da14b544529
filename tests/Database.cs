using System;
using System.IO;
using Project1.Models;
using SqlServerStandIn;

namespace Project1.Tests
{
	// Base of the tests that need a database: a new stand-in file with src/UserDataBase.sql
	// applied for each test, deleted after it.
	public abstract class Database : IDisposable
	{
		public static readonly string Schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserDataBase.sql"));

		readonly string file = Path.GetTempFileName();

		protected Database()
		{
			using (var db = Open())
			{
				db.ExecuteCommand(Schema);
			}
		}

		public DataClasses2DataContext Open()
		{
			return new DataClasses2DataContext(new StandInConnection("Data Source=" + file));
		}

		public void Dispose()
		{
			File.Delete(file);
		}
	}
}
