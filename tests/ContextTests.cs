/*
 * Checks the ways a DataClasses2DataContext gets its connection. The default constructor uses the
 * configured SQL Server string, and a given string is kept word for word. A connection the caller
 * has opened serves queries and is still open after the context is disposed.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Project1.Models;
using SqlServerStandIn;
using Xunit;

namespace Project1.Tests
{
	public class ContextTests
	{
		[Fact]
		public void DefaultConstructorUsesConfiguredConnectionString()
		{
			using (var db = new DataClasses2DataContext())
			{
				var builder = new SqlConnectionStringBuilder(db.Connection.ConnectionString);
				Assert.Equal("UserDataBase", builder.InitialCatalog);
				Assert.Equal(".", builder.DataSource);
				Assert.True(builder.IntegratedSecurity);
			}
		}

		[Fact]
		public void ContextTakesAConnectionStringOrAnOpenConnectionThatStaysOpen()
		{
			using (var db = new DataClasses2DataContext("Data Source=.;Initial Catalog=UserDataBase"))
			{
				Assert.Equal("Data Source=.;Initial Catalog=UserDataBase", db.Connection.ConnectionString);
			}
			// A :memory: database lives only while its connection is open, so the connection is
			// opened first and the schema is applied through it.
			using (var connection = new StandInConnection("Data Source=:memory:"))
			{
				connection.Open();
				using (var db = new DataClasses2DataContext(connection))
				{
					db.ExecuteCommand(Database.Schema);
					db.Users.InsertOnSubmit(new User { Name = "admin" });
					db.SubmitChanges();
					Assert.Equal("admin", db.Users.Single().Name);
				}
				Assert.Equal(ConnectionState.Open, connection.State);
			}
		}
	}
}
