/*
 * Checks the change notification of the mapped entity classes. Through reflection, every column
 * property of the six table classes must raise PropertyChanging and then PropertyChanged once when
 * it gets a new value, and nothing when it is set again to an equal value. A second test shows
 * that an equal string assignment gives the context no update to submit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Linq;
using Project1.Models;
using Xunit;

namespace Project1.Tests
{
	public class ChangeTrackingTests : Database
	{
		[Fact]
		public void EveryMappedColumnRaisesChangeEventsOnlyForANewValue()
		{
			var types = typeof(DataClasses2DataContext).Assembly.GetTypes().Where(t => t.IsDefined(typeof(TableAttribute), false)).ToList();
			// Adding or removing a mapped table class changes this count and fails the test.
			Assert.Equal(6, types.Count);
			foreach (var property in types.SelectMany(t => t.GetProperties()).Where(p => p.IsDefined(typeof(ColumnAttribute), false)))
			{
				var entity = (INotifyPropertyChanged)Activator.CreateInstance(property.DeclaringType);
				var events = new List<string>();
				((INotifyPropertyChanging)entity).PropertyChanging += (sender, e) => events.Add("changing");
				entity.PropertyChanged += (sender, e) => events.Add(e.PropertyName);
				property.SetValue(entity, Sample(property.PropertyType));
				// The second value is equal to the first, so only the first assignment may raise
				// the pair of events.
				property.SetValue(entity, Sample(property.PropertyType));
				Assert.Equal(new[] { "changing", property.Name }, events);
			}
		}

		[Fact]
		public void EqualAssignmentSubmitsNoUpdate()
		{
			using (var db = Open())
			{
				db.Users.InsertOnSubmit(new User { Name = "admin", Password = "secret" });
				db.SubmitChanges();
				var user = db.Users.Single();
				// A new string instance that is equal in value still counts as no change, which
				// shows that the comparison is by value and not by reference.
				user.Name = new string("admin".ToCharArray());
				Assert.Empty(db.GetChangeSet().Updates);
				user.Password = "changed";
				Assert.Single(db.GetChangeSet().Updates);
			}
		}

		// A fresh value of the property's type, equal to the one before it.
		static object Sample(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(string)) return new string('x', 1);
			if (type == typeof(DateTime)) return new DateTime(2026, 1, 1);
			if (type == typeof(TimeSpan)) return TimeSpan.FromHours(1);
			// Any other column type gets a boxed int, so a mapped column of another type would
			// make SetValue throw.
			return 1;
		}
	}
}
