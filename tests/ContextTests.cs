using System.Data.SqlClient;
using Project1.Models;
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
	}
}
