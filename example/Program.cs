// One pass over the data layer's jobs, on the SQL Server stand-in in stubs/.
// Usage: dotnet run --project example -- <database file>
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using Project1.Models;
using SqlServerStandIn;

namespace Project1.Example
{
	/// <summary>
	/// Main opens the database file named by args[0] through the SQLite-backed connection. It then
	/// takes each kind of record through insert, change and delete, calling SubmitChanges after
	/// each step so that every change reaches the file before the next one.
	/// </summary>
	static class Program
	{
		static void Main(string[] args)
		{
			// A missing file or an empty one counts as new, and only then is the schema applied. A
			// file that already has data is reused as it is, so rows left by earlier runs are
			// counted in the totals printed below.
			bool isNew = !File.Exists(args[0]) || new FileInfo(args[0]).Length == 0;
			using (var db = new DataClasses2DataContext(new StandInConnection("Data Source=" + args[0])))
			{
				if (isNew)
				{
					// The schema script is read from the program's own output folder and sent as
					// one command. The connection rewrites its IDENTITY and (MAX) parts before
					// SQLite runs it.
					db.ExecuteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserDataBase.sql")));
					Console.WriteLine("Tables created in " + args[0]);
				}

				var form = new ComplaintForm { Name = "Asad", Cnic = "35202-1234567-1", LineNo = "04235761234", IncidentDate = new DateTime(2026, 11, 3), IncidentTime = new TimeSpan(21, 45, 0) };
				db.ComplaintForms.InsertOnSubmit(form);
				// SubmitChanges reads the generated key back into form.Id, which the query below
				// then uses to find the row.
				db.SubmitChanges();
				Console.WriteLine("Complaint filed: id {0}, CNIC {1}, line {2}, incident {3:yyyy-MM-dd} {4}", form.Id, form.Cnic, form.LineNo, form.IncidentDate, form.IncidentTime);
				// The row is read in the same context, so the context's identity cache hands back
				// the same object as form. The edits below are tracked on that object, and one
				// UPDATE is sent at the next SubmitChanges.
				var found = db.ComplaintForms.Where(c => c.Id == form.Id).FirstOrDefault();
				found.Ans = "Inquiry opened";
				found.VisitDetails = "Visited the site";
				found.VisitDate = new DateTime(2026, 11, 5);
				found.VisitTime = new TimeSpan(10, 0, 0);
				db.SubmitChanges();
				Console.WriteLine("Complaint {0} answered: {1}; visit: {2}, {3:yyyy-MM-dd} {4}", found.Id, found.Ans, found.VisitDetails, found.VisitDate, found.VisitTime);
				db.ComplaintForms.DeleteOnSubmit(found);
				db.SubmitChanges();
				Console.WriteLine("Complaint {0} removed; complaints left: {1}", found.Id, db.ComplaintForms.Count());

				var user = new User { Name = "admin", Password = "secret" };
				db.Users.InsertOnSubmit(user);
				db.SubmitChanges();
				// Single throws unless exactly one row has this Id. It returns the tracked object,
				// so user itself now holds "changed" and the next line prints it.
				db.Users.Single(u => u.Id == user.Id).Password = "changed";
				db.SubmitChanges();
				Console.WriteLine("User {0} added: {1}, password changed to {2}", user.Id, user.Name, user.Password);
				db.Users.DeleteOnSubmit(user);
				db.SubmitChanges();
				Console.WriteLine("User {0} removed; users left: {1}", user.Id, db.Users.Count());

				var entered = new EnterFir { Name = "Ali", FName = "Raza", Details = "Theft" };
				db.EnterFirs.InsertOnSubmit(entered);
				db.SubmitChanges();
				db.EnterFirs.Single(f => f.Id == entered.Id).Details = "Theft of a motorbike";
				db.SubmitChanges();
				Console.WriteLine("FIR {0} entered for {1}: {2}", entered.Id, entered.Name, entered.Details);
				// Approval copies the three fields into a new OkFir and deletes the EnterFir. Both
				// go in one SubmitChanges, which LINQ to SQL runs as one transaction, so either
				// both are stored or neither is.
				var approved = new OkFir { Name = entered.Name, FName = entered.FName, Details = entered.Details };
				db.OkFirs.InsertOnSubmit(approved);
				db.EnterFirs.DeleteOnSubmit(entered);
				db.SubmitChanges();
				Console.WriteLine("FIR approved as {0}; entered FIRs left: {1}", approved.Id, db.EnterFirs.Count());
				// The += reads the stored details and appends to them, so "Theft of a motorbike"
				// becomes "Theft of a motorbike (closed)".
				db.OkFirs.Single(f => f.Id == approved.Id).Details += " (closed)";
				db.SubmitChanges();
				Console.WriteLine("Approved FIR {0}: {1}", approved.Id, approved.Details);
				db.OkFirs.DeleteOnSubmit(approved);
				db.SubmitChanges();
				Console.WriteLine("Approved FIR {0} removed; approved FIRs left: {1}", approved.Id, db.OkFirs.Count());

				var criminals = db.GetTable<Criminal2>();
				var criminal = new Criminal2 { Name = "Javed", FName = "Iqbal", CommittedCrime = "Robbery", WantedIn = "Lahore" };
				criminals.InsertOnSubmit(criminal);
				db.SubmitChanges();
				criminals.First(c => c.CriminalId == criminal.CriminalId).WantedIn = "Karachi";
				db.SubmitChanges();
				Console.WriteLine("Criminal {0} added: {1}, {2}, wanted in {3}", criminal.CriminalId, criminal.Name, criminal.CommittedCrime, criminal.WantedIn);
				criminals.DeleteOnSubmit(criminal);
				db.SubmitChanges();
				Console.WriteLine("Criminal {0} removed; records left: {1}", criminal.CriminalId, criminals.Count());
				// This record has no Name, and SubmitChanges throws a DbException for it.
				var nameless = new Criminal2 { FName = "Iqbal", CommittedCrime = "Theft", WantedIn = "Multan" };
				criminals.InsertOnSubmit(nameless);
				try
				{
					db.SubmitChanges();
				}
				catch (DbException e)
				{
					// Deleting the record that failed takes it out of the pending changes, so a
					// later SubmitChanges on this context does not try to insert it again.
					criminals.DeleteOnSubmit(nameless);
					Console.WriteLine("Record with no name refused: " + e.Message.Split('\n')[0].Trim());
				}

				var months = db.GetTable<MuslimTown>();
				months.InsertAllOnSubmit(new[] {
					new MuslimTown { month = 1, bike = 3, murders = 1 },
					new MuslimTown { month = 2, bike = null, murders = 2 },
					new MuslimTown { month = 3, bike = 4, murders = null } });
				db.SubmitChanges();
				// The bike sum is computed by SQL SUM, which skips nulls: 3 + 4 = 7 on a new file.
				// Month 3 is listed as having no murder figure. MuslimTown rows are never deleted
				// here, so each rerun on the same file adds three more rows to both results.
				Console.WriteLine("Bikes stolen over the months: {0}; months with no murder figure: {1}", months.Sum(m => m.bike), string.Join(", ", months.Where(m => m.murders == null).Select(m => m.month)));
				months.First(m => m.month == 2).bike = 6;
				db.SubmitChanges();
				// With month 2 set to 6, a new file gives 3 + 6 + 4 = 13.
				Console.WriteLine("Month 2 given a bike figure; bikes stolen now: {0}", months.Sum(m => m.bike));
			}
		}
	}
}
