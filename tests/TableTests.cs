/*
 * Tests insert, query, update and delete for each table, using a new context for every step, so
 * each assertion reads what actually reached the database file. The base class gives every test an
 * empty database.
 */
using System;
using System.Data.Common;
using System.Linq;
using Project1.Models;
using Xunit;

namespace Project1.Tests
{
	public class TableTests : Database
	{
		[Fact]
		public void UsersEnterFirsAndOkFirsAreAddedFoundChangedAndRemoved()
		{
			using (var db = Open())
			{
				db.Users.InsertOnSubmit(new User { Name = "admin", Password = "secret" });
				db.EnterFirs.InsertOnSubmit(new EnterFir { Name = "Ali", FName = "Raza", Details = "Theft" });
				db.OkFirs.InsertOnSubmit(new OkFir { Name = "Hina", FName = "Khan", Details = "Fraud" });
				db.SubmitChanges();
			}
			using (var db = Open())
			{
				db.Users.Single(u => u.Name == "admin").Password = "changed";
				db.EnterFirs.Single(f => f.FName == "Raza").Details = "Robbery";
				db.OkFirs.Single(f => f.Name == "Hina").Details = "Approved";
				db.SubmitChanges();
			}
			using (var db = Open())
			{
				var user = db.Users.Single();
				var entered = db.EnterFirs.Single();
				var approved = db.OkFirs.Single();
				Assert.Equal(new[] { "changed", "Robbery", "Approved" }, new[] { user.Password, entered.Details, approved.Details });
				// Each test starts on a new file, so the first generated key in every table is 1.
				Assert.Equal(new[] { 1, 1, 1 }, new[] { user.Id, entered.Id, approved.Id });
				db.Users.DeleteOnSubmit(user);
				db.EnterFirs.DeleteOnSubmit(entered);
				db.OkFirs.DeleteOnSubmit(approved);
				db.SubmitChanges();
			}
			using (var db = Open())
			{
				Assert.Equal(0, db.Users.Count() + db.EnterFirs.Count() + db.OkFirs.Count());
			}
		}

		[Fact]
		public void CriminalRecordGetsGeneratedIdAndIsFoundChangedAndRemoved()
		{
			// The 42 set here is not stored. The database generates the key, and SubmitChanges
			// writes 1 back over it, as the assertion after the insert shows.
			var record = new Criminal2 { CriminalId = 42, Name = "Javed", FName = "Iqbal", CommittedCrime = "Robbery", WantedIn = "Lahore" };
			using (var db = Open())
			{
				db.GetTable<Criminal2>().InsertOnSubmit(record);
				db.SubmitChanges();
			}
			Assert.Equal(1, record.CriminalId);
			using (var db = Open())
			{
				db.GetTable<Criminal2>().First(c => c.CommittedCrime == "Robbery").WantedIn = "Karachi";
				db.SubmitChanges();
			}
			using (var db = Open())
			{
				var found = db.GetTable<Criminal2>().Single(c => c.CriminalId == 1);
				Assert.Equal("Karachi", found.WantedIn);
				db.GetTable<Criminal2>().DeleteOnSubmit(found);
				db.SubmitChanges();
				Assert.False(db.GetTable<Criminal2>().Any());
			}
		}

		[Fact]
		public void CriminalRecordWithoutNameIsRefusedAndNothingIsStored()
		{
			using (var db = Open())
			{
				db.GetTable<Criminal2>().InsertOnSubmit(new Criminal2 { Name = "Javed", FName = "Iqbal", CommittedCrime = "Theft", WantedIn = "Multan" });
				db.GetTable<Criminal2>().InsertOnSubmit(new Criminal2 { FName = "Iqbal", CommittedCrime = "Theft", WantedIn = "Multan" });
				// Both inserts go in one SubmitChanges, and the nameless second one throws. The
				// whole submit is rolled back, so the valid first record is not kept either, and
				// the count below is 0.
				Assert.ThrowsAny<DbException>(() => db.SubmitChanges());
			}
			using (var db = Open())
			{
				Assert.Equal(0, db.GetTable<Criminal2>().Count());
			}
		}

		[Fact]
		public void MonthlyCountsTotalWithoutNullsAndShowMissingMonths()
		{
			using (var db = Open())
			{
				db.GetTable<MuslimTown>().InsertAllOnSubmit(new[] {
					new MuslimTown { month = 1, bike = 3, cars = 2 },
					new MuslimTown { month = 2, bike = null, cars = 5 },
					new MuslimTown { month = 3, bike = 4, cars = null } });
				db.SubmitChanges();
			}
			using (var db = Open())
			{
				var months = db.GetTable<MuslimTown>();
				// SUM skips the null for month 2: 3 + 4 = 7.
				Assert.Equal(7, months.Sum(m => m.bike));
				// No row has a murders figure, and the sum of nothing but nulls comes back as
				// null, not 0.
				Assert.Null(months.Sum(m => m.murders));
				Assert.Equal(new int?[] { 2 }, months.Where(m => m.bike == null).Select(m => m.month).ToArray());
				months.Single(m => m.month == 3).cars = 1;
				db.SubmitChanges();
			}
			using (var db = Open())
			{
				// After month 3 is changed from null to 1, the total is 2 + 5 + 1 = 8.
				Assert.Equal(8, db.GetTable<MuslimTown>().Sum(m => m.cars));
			}
		}
	}
}
