/*
 * Files complaints in one context and reads them back in a fresh one, so each value comes from the
 * database file and not from a context's identity cache. The tests cover time-of-day columns,
 * nullable date columns and the answer, visit and delete steps.
 */
using System;
using System.Linq;
using Project1.Models;
using Xunit;

namespace Project1.Tests
{
	public class ComplaintFormTests : Database
	{
		[Fact]
		public void FiledComplaintReadsBackInAnotherContext()
		{
			var form = new ComplaintForm { Name = "Asad", Cnic = "35202-1234567-1", LineNo = "04235761234", IncidentDate = new DateTime(2026, 11, 3), IncidentTime = new TimeSpan(21, 45, 10) };
			using (var db = Open())
			{
				db.ComplaintForms.InsertOnSubmit(form);
				db.SubmitChanges();
			}
			// The generated key is still on the object after its context has been disposed.
			Assert.NotEqual(0, form.Id);
			using (var db = Open())
			{
				var read = db.ComplaintForms.Single(c => c.Id == form.Id);
				Assert.Equal("Asad", read.Name);
				Assert.Equal("35202-1234567-1", read.Cnic);
				Assert.Equal("04235761234", read.LineNo);
				Assert.Equal(new DateTime(2026, 11, 3), read.IncidentDate);
				// The seconds survive because the reader turns the stored TIME value back into a
				// TimeSpan.
				Assert.Equal(new TimeSpan(21, 45, 10), read.IncidentTime);
				// A date that was never set reads back as null.
				Assert.Null(read.VisitDate);
			}
		}

		[Fact]
		public void ComplaintIsFoundAnsweredAndRemoved()
		{
			using (var db = Open())
			{
				// One form has no incident date and the other has no incident time, so both
				// columns must accept null.
				db.ComplaintForms.InsertOnSubmit(new ComplaintForm { Name = "Bilal", Cnic = "1", IncidentTime = new TimeSpan(8, 0, 0) });
				db.ComplaintForms.InsertOnSubmit(new ComplaintForm { Name = "Sana", Cnic = "2", IncidentDate = new DateTime(2026, 10, 1) });
				db.SubmitChanges();
			}
			using (var db = Open())
			{
				var form = db.ComplaintForms.Where(c => c.Cnic == "2").FirstOrDefault();
				form.Ans = "Inquiry opened";
				form.VisitDetails = "Visited the site";
				form.VisitDate = new DateTime(2026, 10, 5);
				form.VisitTime = new TimeSpan(14, 30, 0);
				db.SubmitChanges();
				db.ComplaintForms.DeleteOnSubmit(db.ComplaintForms.First(c => c.Name == "Bilal"));
				db.SubmitChanges();
			}
			using (var db = Open())
			{
				// Single throws unless exactly one row is left, which shows that the delete
				// removed the other form and kept the answered one.
				var form = db.ComplaintForms.Single();
				Assert.Equal("Sana", form.Name);
				Assert.Equal("Inquiry opened", form.Ans);
				Assert.Equal("Visited the site", form.VisitDetails);
				Assert.Equal(new DateTime(2026, 10, 5), form.VisitDate);
				Assert.Equal(new TimeSpan(14, 30, 0), form.VisitTime);
				Assert.Null(db.ComplaintForms.FirstOrDefault(c => c.Name == "Bilal"));
			}
		}
	}
}
